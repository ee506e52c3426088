/*
 * Routes ad requests between Unity Advertisements and the AdmobAds singleton, and skips the call
 * or reports no ad whenever MConstants.isAmazon is true. One instance registers itself in Awake,
 * initializes Unity Ads and shows a banner in Start, then persists across scene loads. Static
 * flags isUnLockLevel and isRevive, set by callers before a rewarded video, choose which reward
 * both result handlers grant. Static counters count and menuCount decide which network an
 * interstitial is taken from.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {


    public static int adsCounter = 0;
    public static AdsManager instance;

    public static string INTERSTITIAL_ID = "ca-app-pub-0000000000000000/0000000000";
	public static string BANNER_ID = "ca-app-pub-0000000000000000/1111111111";
    public static string Native_ID = "ca-app-pub-0000000000000000/2222222222";
    public static string Zone_ID = "rewardedVideo";

    [SerializeField]
	bool testMode;

	[SerializeField]
	string androidGameId = string.Empty;

	[SerializeField]
	string iosGameId = string.Empty;
    /// <summary>
    /// Parity picks the network in ShowPlacementAd and isGamePlayAdReadyToShow: even tries Unity
    /// Ads first, odd uses AdmobAds only; starting at 2 makes the first call even.
    /// </summary>
    public static int count = 2;
    /// <summary>
    /// Read only in isMenuAdReadyToShow, where the AdmobAds fallback counts only when the value is
    /// divisible by 3, so at its starting value of 2 that fallback is off.
    /// </summary>
    public static int menuCount = 2;
    public static bool isShowMenuAd;
   

	/// <summary>
	/// Checked before isRevive in both result handlers, so if both flags are set the level unlock
	/// is granted and no revive happens.
	/// </summary>
	public static bool isUnLockLevel;
    public static bool isRevive;

    void Awake()
    {
        // The most recent Awake wins, so a second AdsManager in a later scene replaces this
        // reference.
        instance = this;
    }

    void Start () {
        if (!MConstants.isAmazon)
        {
            string gameId = androidGameId;
            // The isInitialized guard keeps a later Start from initializing Unity Ads a second
            // time.
            if (Advertisement.isSupported && !Advertisement.isInitialized) {
                Advertisement.Initialize (gameId, testMode);
            }
            ShowBanner();
        }      
        // Runs even when MConstants.isAmazon is set, so the object persists in every case.
        DontDestroyOnLoad (this);
	}
    public void ShowBanner()
    {
        if (!MConstants.isAmazon)
        {
            AdmobAds.instance.ShowBanner();
        }
    }

    public void RemoveBanner()
    {
        if (!MConstants.isAmazon)
        {
            AdmobAds.instance.HideBanner();
        }
    }
    public void RequestInterstitial()
    {
        if (!MConstants.isAmazon)
        {
            if (!AdmobAds.instance.IsInterstitialAvailable())
                AdmobAds.instance.RequestInterstitial();
        }
    }
    
	public void ShowRewardedAdd()
    {
        if (!MConstants.isAmazon)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            if (Advertisement.IsReady(Zone_ID))
            {
                Advertisement.Show(Zone_ID, options);
            }
            else
            {
                // No video is ready, so a popup is shown instead; HandleShowResult never runs, so
                // a revive flow gets no GameOverByNoRevive from this path.
                MainMenuManager.Instance.showSubMenu(SubMenuNames.NO_VIDEO_POPUP);
            }
        }
    }
    public bool isAdReady()
    {
        if (MConstants.isAmazon)
        {
            return false;
        }
        return Advertisement.IsReady(Zone_ID);
    }
    /// <summary>
    /// Finished grants one reward by priority: unlock, then revive, else the congrats popup.
    /// Skipped grants nothing and, unlike Failed, does not end a pending revive.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        if (!MConstants.isAmazon)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    if (isUnLockLevel)
                    {
                        LevelSelectionMenuManager.Instance.UnlockLevel();
                    }
                    else if (isRevive)
                    {
                        HudMenuManager.instance.Revive();
                    }
                    else
                    {
                        MainMenuManager.Instance.showSubMenu(SubMenuNames.CONGRATS_POPUP);
                    }
                    break;
                case ShowResult.Skipped:
                    Debug.LogWarning("Video was skipped.");

                    break;
                case ShowResult.Failed:
                    if (isRevive)
                    {
                        HudMenuManager.instance.GameOverByNoRevive();
                    }
                    Debug.LogError("Video failed to show.");
                    break;
            }
        }
    }
    /// <summary>
    /// Uses the same reward priority as HandleShowResult for the AdmobAds rewarded path; a false
    /// result only matters for revive, which then ends the game.
    /// </summary>
    public void admobRewardedAdCallBack(bool isSucces)
    {
        if (!MConstants.isAmazon)
        {
            if (isSucces)
            {
                if (isUnLockLevel)
                {
                    LevelSelectionMenuManager.Instance.UnlockLevel();
                }
                else if (isRevive)
                {
                    HudMenuManager.instance.Revive();
                }
                else
                {
                    MainMenuManager.Instance.showSubMenu(SubMenuNames.CONGRATS_POPUP);
                }
            }
            else if (isRevive)
            {
               HudMenuManager.instance.GameOverByNoRevive();
            }
        }
    }
    public void ShowPlacementAd()
    {
        if (!MConstants.isAmazon)
        {
            // Example: count 2 shows Unity Ads if ready, else AdmobAds; count becomes 3, so the
            // next call goes straight to AdmobAds.
            if (count % 2 == 0)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else
                {
                    showAdmob();
                }
            }
            else
            {
                showAdmob();
            }
            // Incremented even when neither network had an ad, so the alternation follows calls
            // rather than impressions.
            count++;
        }
        
    }
    public void ShowUnityAds()
    {
        if (!MConstants.isAmazon)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }
    public void ShowVideosAd()
    {
        if (!MConstants.isAmazon)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }

    
    public bool isAdReadyToUnlockLevel()
    {
        return false;
    }
    public bool isGamePlayAdReadyToShow()
    {
        if (MConstants.isAmazon)
        {
            return false;
        }
        bool isad = false;
        // Mirrors the choice ShowPlacementAd would make for the current count, without changing
        // count.
        if (count % 2 == 0)
        {
            if (Advertisement.IsReady())
            {
                isad =true;
            }
            else if (AdmobAds.instance.IsInterstitialAvailable())
            {
                isad = true;
            }
        }
        else
        {
            if (AdmobAds.instance.IsInterstitialAvailable())
            {
                isad =true;
            }
        }
        return isad;
    }
    public void showChartBoostInterstial()
    {
        if (!MConstants.isAmazon)
        {
            // On a fresh profile the first call only records isNotFirstTime and saves, so no ad is
            // shown on the first run.
            if (PlayerDataController.Instance.playerData.isNotFirstTime)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else
                {
                    AdmobAds.instance.ShowInterstitial();
                }
            }
            else
            {
                PlayerDataController.Instance.playerData.isNotFirstTime = true;
                PlayerDataController.Instance.Save();
            }
        }
        
    }
    public bool isMenuAdReadyToShow()
    {
        if (MConstants.isAmazon)
        {
            return false;
        }
        bool isad = false;
        // This readiness check also writes and saves isNotFirstTime on the first call, so calling
        // it uses up the first-run skip.
        if (PlayerDataController.Instance.playerData.isNotFirstTime)
        {
            // A ready Unity Ads video is enough; AdmobAds only counts when menuCount % 3 == 0.
            if (Advertisement.IsReady())
            {
                isad = true;
            }
            else if (menuCount % 3 == 0)
            {
                if (AdmobAds.instance.IsInterstitialAvailable())
                {
                    isad = true;
                }
            }
        }
        else
        {
            PlayerDataController.Instance.playerData.isNotFirstTime = true;
            PlayerDataController.Instance.Save();
        }
        return isad;
    }
    /// <summary>
    /// Shows the AdmobAds interstitial only if one is loaded; otherwise nothing is shown or
    /// requested here.
    /// </summary>
    void showAdmob()
    {
        if (!MConstants.isAmazon)
        {
            if (AdmobAds.instance.IsInterstitialAvailable())
            {
                AdmobAds.instance.ShowInterstitial();
            }
        }
       
    }
}
