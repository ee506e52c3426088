// Stand-in for the AdMob ad plug-in. There is no ad service here: the banner is only marked shown or
// hidden, and no interstitial is available unless a test's own call sets `interstitialReady`.
public class AdmobAds
{
    public static AdmobAds instance = new AdmobAds();
    public bool bannerShown;
    public bool interstitialReady;
    public int interstitialsShown, interstitialRequests;

    public void ShowBanner() => bannerShown = true;
    public void HideBanner() => bannerShown = false;
    public bool IsInterstitialAvailable() => interstitialReady;
    public void RequestInterstitial() => interstitialRequests++;
    public void ShowInterstitial()
    {
        if (interstitialReady) interstitialsShown++;
    }
}
