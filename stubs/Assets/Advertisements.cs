// Stand-in for the video-ad service's SDK (UnityEngine.Advertisements). There is no ad service here:
// no ad is ready and nothing is shown, unless a test's own call sets `ready` (and `result`, how a
// shown ad ends).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready;
        public static ShowResult result = ShowResult.Failed;
        public static int shown;

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;
        public static void Show() { if (ready) shown++; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (!ready) return;
            shown++;
            options?.resultCallback?.Invoke(result);
        }
    }
}
