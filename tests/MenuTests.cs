using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests
{
    static PlayerDataSerializeable Data => PlayerDataController.Instance.playerData;
    static AdsManager Ads => AdsManager.instance;
    /// <summary>
    /// Casts the enum to an index into subMenus, so the SubMenuNames order must match the order of
    /// that list.
    /// </summary>
    static GameObject Popup(SubMenuNames name) => MainMenuManager.Instance.subMenus[(int)name];
    /// <summary>
    /// Parses PlayerPrefs on every access, so it always reflects the most recent Save rather than
    /// the live object.
    /// </summary>
    static PlayerDataSerializeable Saved => JsonUtility.FromJson<PlayerDataSerializeable>(PlayerPrefs.GetString("PlayerData"));

    /// <summary>Starts the session in the game scene, then goes to the menu scene, as Escape would.</summary>
    static void StartMenu()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Engine.LoadScene(Scenes.Menu);
        // Advancing a tenth of a second lets the menu scene's startup code run before the caller
        // asserts anything.
        Game.Run(0.1f);
    }

    /// <summary>A new app session: a clean engine, the saved preferences kept.</summary>
    static void Relaunch()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(Scenes.Menu);
        Game.Run(0.1f);
    }

    [Fact]
    public void SavedProgressComesBackOnANewStart()
    {
        StartMenu();
        // Only one PlayerDataController exists after the game scene and then the menu scene, so
        // loading a new scene does not duplicate it.
        Assert.Single(Object.FindObjectsOfType(typeof(PlayerDataController)));
        // These are the defaults of a new profile: 100 gold, rank 1, level 1, car 1 locked and
        // environment 1 priced at 3000.
        Assert.Equal(100, Data.PlayerGold);
        Assert.Equal(1, Data.Rank);
        Assert.Equal(1, Data.LastUnlockedLevel);
        Assert.True(Data.CarsList[1].isLocked);
        Assert.Equal(3000, Data.envioronmentList[1].UnlockPrice);

        Data.PlayerGold = 750;
        Data.LastUnlockedLevel = 4;
        Data.isRateUSDone = true;
        Data.CarsList[1].isLocked = false;
        // The changes must be saved before Relaunch, because the relaunch keeps only what
        // PlayerPrefs holds.
        PlayerDataController.Instance.Save();
        Relaunch();
        Assert.Equal(750, Data.PlayerGold);
        Assert.Equal(4, Data.LastUnlockedLevel);
        Assert.True(Data.isRateUSDone);
        Assert.False(Data.CarsList[1].isLocked);
        // The reload keeps the environment list at three entries.
        Assert.Equal(3, Data.envioronmentList.Count);
    }

    [Fact]
    public void TheBannerShowsAtStartAndAmazonTurnsEveryAdOff()
    {
        StartMenu();
        Assert.True(AdmobAds.instance.bannerShown);

        // With isAmazon set, RemoveBanner leaves the banner up, as the next assert shows. Hiding
        // the banner only happens when the menu is loaded afresh.
        MConstants.isAmazon = true;
        Ads.RemoveBanner();
        Assert.True(AdmobAds.instance.bannerShown);
        // Every network is made ready with a winning result, so any ad that appears below would
        // have to come through the Amazon check.
        AdmobAds.instance = new AdmobAds { interstitialReady = true };
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        Engine.LoadScene(Scenes.Menu);
        Game.Run(0.1f);
        Assert.False(AdmobAds.instance.bannerShown);
        Ads.ShowBanner();
        Ads.ShowPlacementAd();
        Ads.ShowUnityAds();
        Ads.ShowVideosAd();
        Ads.showChartBoostInterstial();
        Ads.RequestInterstitial();
        Ads.ShowRewardedAdd();
        Ads.admobRewardedAdCallBack(true);
        Assert.False(Ads.isAdReady() || Ads.isGamePlayAdReadyToShow() || Ads.isMenuAdReadyToShow());
        Assert.False(AdmobAds.instance.bannerShown);
        // Count is 2 here, so under Amazon the placement call did not add to it. By contrast, the
        // overworld test reaches 6 after four calls.
        Assert.Equal(2, AdsManager.count);
        Assert.Equal(0, Advertisement.shown);
        Assert.Equal(0, AdmobAds.instance.interstitialsShown + AdmobAds.instance.interstitialRequests);
        // The menu-ad readiness check runs under Amazon too, and it did not mark the first visit,
        // which it otherwise does.
        Assert.False(Data.isNotFirstTime);
        Assert.False(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf || Popup(SubMenuNames.NO_VIDEO_POPUP).activeSelf);
    }

    [Fact]
    public void AGameOverPlaysThePlacementAd()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Advertisement.ready = true;
        HudMenuManager.instance.gameOverMenu.SetActive(true);
        // The placeholder panel is visible right away, and about a second later the Unity ad plays
        // and the result panel shows.
        Assert.True(GameObject.Find("AdPlaceholderPanel"));
        Game.Run(1.1f);
        Assert.Equal(1, Advertisement.shown);
        // After the start, the game-over placement call raises the count from 2 to 3.
        Assert.Equal(3, AdsManager.count);
        Assert.True(GameObject.Find("ResultPanel"));
    }

    [Fact]
    public void ThePlacementAdAlternatesAndCountsEveryCall()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Advertisement.ready = AdmobAds.instance.interstitialReady = true;
        Ads.ShowPlacementAd();
        // Each tuple is (Unity Ads shown, AdMob interstitials shown). With both networks ready,
        // the first call goes to Unity and the second to AdMob.
        Assert.Equal((1, 0), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
        Assert.True(Ads.isGamePlayAdReadyToShow());
        Ads.ShowPlacementAd();
        Assert.Equal((1, 1), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
        Advertisement.ready = false;
        Assert.True(Ads.isGamePlayAdReadyToShow());
        Ads.ShowPlacementAd();
        // With Unity not ready, the third call goes to AdMob, so the AdMob total becomes 2.
        Assert.Equal((1, 2), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
        Advertisement.ready = true;
        AdmobAds.instance.interstitialReady = false;
        Assert.False(Ads.isGamePlayAdReadyToShow());
        Ads.ShowPlacementAd();
        // The fourth call shows nothing, even though Unity is ready, which matches the false
        // readiness asserted just above.
        Assert.Equal((1, 2), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
        // Every call counted, including the one that showed nothing: 2 + 4 = 6.
        Assert.Equal(6, AdsManager.count);
        Assert.True(Ads.isGamePlayAdReadyToShow());
        // Asking about readiness does not advance the count.
        Assert.Equal(6, AdsManager.count);
    }

    [Fact]
    public void TheMenuAdWaitsForTheSecondVisit()
    {
        StartMenu();
        Advertisement.ready = AdmobAds.instance.interstitialReady = true;
        // The first check returns false and, as the next assert shows, writes isNotFirstTime to
        // the saved profile.
        Assert.False(Ads.isMenuAdReadyToShow());
        Assert.True(Saved.isNotFirstTime);
        Assert.True(Ads.isMenuAdReadyToShow());
        // The session has opened the menu twice (start, then StartMenu): the fourth visit.
        Advertisement.ready = false;
        Assert.False(Ads.isMenuAdReadyToShow());
        Engine.LoadScene(Scenes.Menu);
        Engine.LoadScene(Scenes.Menu);
        // With Unity still not ready, two more menu loads turn readiness back to true, so the
        // result depends on the visit count as well as on the networks.
        Assert.True(Ads.isMenuAdReadyToShow());
    }

    [Fact]
    public void TheMenuInterstitialOnlyMarksTheFirstVisit()
    {
        StartMenu();
        Advertisement.ready = AdmobAds.instance.interstitialReady = true;
        // The first call shows nothing and only marks the first visit as saved.
        Ads.showChartBoostInterstial();
        Assert.Equal(0, Advertisement.shown + AdmobAds.instance.interstitialsShown);
        Assert.True(Saved.isNotFirstTime);
        Ads.showChartBoostInterstial();
        Assert.Equal((1, 0), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
        Advertisement.ready = false;
        Ads.showChartBoostInterstial();
        // With Unity not ready, the next call falls back to an AdMob interstitial.
        Assert.Equal((1, 1), (Advertisement.shown, AdmobAds.instance.interstitialsShown));
    }

    [Fact]
    public void ARewardedAdUnlocksThenRevivesThenCongratulates()
    {
        StartMenu();
        Ads.ShowRewardedAdd();
        // When no video is ready, the call opens the no-video popup instead.
        Assert.True(Popup(SubMenuNames.NO_VIDEO_POPUP).activeSelf);
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Skipped;
        Ads.ShowRewardedAdd();
        Advertisement.result = ShowResult.Failed;
        Ads.ShowRewardedAdd();
        Ads.admobRewardedAdCallBack(false);
        Assert.False(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf);
        // A skipped or failed Unity result and an unsuccessful AdMob callback give no reward, so
        // the level stays at 1.
        Assert.Equal(1, Data.LastUnlockedLevel);

        AdsManager.isUnLockLevel = AdsManager.isRevive = true;
        Advertisement.result = ShowResult.Finished;
        Ads.ShowRewardedAdd();
        Ads.admobRewardedAdCallBack(true);
        // With both flags set, the finished Unity ad and the successful AdMob callback each unlock
        // a level: 1 + 2 = 3. Neither of them opens the congratulations popup.
        Assert.Equal(3, Data.LastUnlockedLevel);
        Assert.False(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf);
        AdsManager.isUnLockLevel = AdsManager.isRevive = false;
        Ads.ShowRewardedAdd();
        Assert.True(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf);
        Popup(SubMenuNames.CONGRATS_POPUP).SetActive(false);
        Ads.admobRewardedAdCallBack(true);
        // Once the flags are cleared, both a finished Unity ad and a successful AdMob callback
        // open the congratulations popup.
        Assert.True(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf);
    }

    [Fact]
    public void TheAdMobCallbackEndsTheRunWhenARevivesFailsAndTheNextAdIsTheMenus()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Advertisement.ready = true;
        // A negative argument to doDamage lowers health, so -200 kills the player.
        HudMenuManager.instance.doDamage(-200);
        // A failed AdMob callback during a revive ends the run by opening the open-world game-over
        // menu.
        Ads.admobRewardedAdCallBack(false);
        Assert.True(HudMenuManager.instance.openWorldGameOverMenu.activeSelf);

        Engine.LoadScene(Scenes.Menu);
        Game.Run(0.1f);
        Advertisement.result = ShowResult.Finished;
        Ads.ShowRewardedAdd();
        // The revive state does not carry over to the menu: the next rewarded ad there gives the
        // plain congratulations reward.
        Assert.True(Popup(SubMenuNames.CONGRATS_POPUP).activeSelf);
    }

    [Fact]
    public void VideoCallsPlayWhenReadyAndAnInterstitialIsRequestedOnlyWhenNoneIsLoaded()
    {
        StartMenu();
        Ads.ShowUnityAds();
        Ads.ShowVideosAd();
        Ads.RequestInterstitial();
        // Tuple is (Unity ads shown, interstitial requests). With nothing ready, neither video
        // call plays, and one interstitial request is sent.
        Assert.Equal((0, 1), (Advertisement.shown, AdmobAds.instance.interstitialRequests));
        Advertisement.ready = AdmobAds.instance.interstitialReady = true;
        Ads.ShowUnityAds();
        Ads.ShowVideosAd();
        Ads.RequestInterstitial();
        // Once both networks are ready, each video call plays one Unity ad, and no new request
        // goes out because an interstitial is already loaded.
        Assert.Equal((2, 1), (Advertisement.shown, AdmobAds.instance.interstitialRequests));
    }

    [Fact]
    public void LevelButtonsShowWhatIsOpenAndUnlockingOpensTheNext()
    {
        StartMenu();
        var buttons = LevelSelectionMenuManager.Instance.levelButtons;
        Assert.True(buttons[0].currentImage.activeSelf && buttons[0].levelButton.enabled);
        Assert.Equal("1", buttons[0].levelNoText.text);
        Assert.True(buttons[1].lockImage.activeSelf);
        // A locked level shows only its lock image: the button is disabled and the free-lock image
        // is hidden.
        Assert.False(buttons[1].levelButton.enabled || buttons[1].freeLockedImage.activeSelf);

        LevelSelectionMenuManager.Instance.UnlockLevel();
        // UnlockLevel persists the new highest level straight away.
        Assert.Equal(2, Saved.LastUnlockedLevel);
        Assert.True(buttons[1].levelButton.enabled);
        Assert.False(buttons[1].lockImage.activeSelf || buttons[1].currentImage.activeSelf);
        Assert.True(buttons[2].lockImage.activeSelf);

        // The level numbers start at 1, so level 2 maps to button index 1.
        Data.currentSelectLevel = 2;
        var menu = LevelSelectionMenuManager.Instance.gameObject;
        menu.SetActive(false);
        // Turning the menu off and on again makes it rebuild the button states from the current
        // selection.
        menu.SetActive(true);
        Assert.True(buttons[1].currentImage.activeSelf);
        Assert.False(buttons[0].currentImage.activeSelf);
    }

    [Fact]
    public void OutOfCashShowsTheShortfallForTheCarOrTheEnvironment()
    {
        StartMenu();
        OutOfCashMenu menu = null;
        // Scans the direct children of the main menu and keeps the first OutOfCashMenu found.
        foreach (Transform t in MainMenuManager.Instance.transform) menu = menu ?? t.GetComponent<OutOfCashMenu>();
        Data.CurrentSelectedVehicle = 3;
        OutOfCashMenu.isCarBuy = true;
        // The texts are filled when the menu is enabled, so the flag must be set before
        // activation. Here the 100 gold leaves a shortfall of 5900 for vehicle 3.
        menu.gameObject.SetActive(true);
        Assert.Equal(("100", "5900"), (menu.totalCoins.text, menu.requiredCoins.text));
        menu.gameObject.SetActive(false);
        OutOfCashMenu.isCarBuy = false;
        menu.gameObject.SetActive(true);
        // With isCarBuy cleared, the same menu shows the environment shortfall of 1400.
        Assert.Equal("1400", menu.requiredCoins.text);
    }

    [Fact]
    public void RankUpShowsTheRewardAndClaimingSavesIt()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Data.xpoints = 400;
        // Opening the game-over menu with 400 XP brings up the rank-up menu, offering 50 coins for
        // rank 2.
        HudMenuManager.instance.gameOverMenu.SetActive(true);
        var menu = Object.FindObjectOfType<LevelUpMenuManager>();
        Assert.Equal(("50", "2"), (menu.requiredCoins.text, menu.rankText.text));
        int gold = Data.PlayerGold;
        menu.giveReward();
        // giveReward saves both the coins and the new rank to PlayerPrefs.
        Assert.Equal((gold + 50, 2), (Saved.PlayerGold, Saved.Rank));
    }

    [Fact]
    public void EscapeGoesToTheMenuWhoseBackObjectFlagsIt()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        MainMenuManager.isMainMenu = false;
        Game.Press(KeyCode.Escape);
        // Escape in the game loads the menu scene, and that scene sets isMainMenu again.
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Assert.True(MainMenuManager.isMainMenu);
        var menu = MainMenuManager.Instance;
        MainMenuManager.isMainMenu = false;
        Game.Press(KeyCode.Escape);
        // Escape in the menu, with the flag cleared, reloads the menu, giving a new
        // MainMenuManager instance.
        Assert.NotSame(menu, MainMenuManager.Instance);
        Assert.True(MainMenuManager.isMainMenu);

        MainMenuManager.Instance.showSubMenu(SubMenuNames.CONGRATS_POPUP);
        Assert.True(GameObject.Find("CongratsPopup"));
    }

    [Fact]
    public void TheModeIndicatorHidesItselfInModeOne()
    {
        StartMenu();
        // The indicator is hidden in the default mode and appears once CurrentMode is 2 and the
        // menu has been reloaded.
        Assert.False(GameObject.Find("ModeIndicator"));
        Data.CurrentMode = 2;
        Engine.LoadScene(Scenes.Menu);
        Game.Run(0.1f);
        Assert.True(GameObject.Find("ModeIndicator"));
    }
}
