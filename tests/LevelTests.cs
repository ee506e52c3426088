/*
 * Exercises the level flow end to end: Game.Start opens a mode and level, Game.Run advances
 * simulated time, and each test reads state off the HUD singleton, the game-over menu component on
 * it, the saved player data and the current level's mission. Tests feed in damage, mission events,
 * timer values and ad results, then check which menus show, their texts, the rewards and unlocks
 * banked in player data and what reaches PlayerPrefs. Many results appear after a delay, so tests
 * run just under and just over it to pin the timing. Shared static state such as MConstants,
 * Advertisement.ready and Advertisement.result is set directly before the call under test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
    static HudMenuManager Hud => HudMenuManager.instance;
    static GameOverMenuManager Over => Hud.gameOverMenu.GetComponent<GameOverMenuManager>();
    static PlayerDataSerializeable Data => PlayerDataController.Instance.playerData;
    /// <summary>
    /// Indexed by CurrentLevelNumber - 1, so level 1 is element 0; it follows the current level
    /// after a reload.
    /// </summary>
    static MissionInfo Mission => LevelsManager.instance.missioninfoList[MConstants.CurrentLevelNumber - 1];

    /// <summary>
    /// The amount is added to health, so -101 takes any health of at most 100 below zero; 1.1 s
    /// passes the one-second delay before the game-over menu appears.
    /// </summary>
    static void Lose()
    {
        Hud.doDamage(-101);
        Game.Run(1.1f);
    }

    /// <summary>
    /// The 0.1 s run lets the reload finish before checking the level number, the mission and that
    /// the game-over menu is hidden again.
    /// </summary>
    static void Reloaded(int level)
    {
        Game.Run(0.1f);
        Assert.Equal(level, MConstants.CurrentLevelNumber);
        Assert.True(Mission.gameObject.activeSelf);
        Assert.False(Hud.gameOverMenu.activeSelf);
    }

    [Fact]
    public void HudHealthFillsHealsOnceFromAKitAndBelowZeroLosesTheLevel()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 4);
        Assert.Equal(8, HudMenuManager.Damage);
        // From 100, -40 leaves 60, so the bar fill is 60 / 100 = 0.6.
        Hud.doDamage(-40);
        Assert.Equal(0.6f, Hud.PlayerHealth.fillAmount, 3);

        var kit = GameObject.Find("HealthKit");
        // Reaching the kit takes health from 60 to 85 and hides the kit, so it cannot heal a
        // second time.
        Game.Walk("HealthKit");
        Assert.Equal(85, Hud.currentHealth);
        Assert.False(kit.activeSelf);

        // 85 - 85 leaves exactly 0, which does not lose; only going below zero does.
        Hud.doDamage(-85);
        Game.Run(1.1f);
        Assert.False(Hud.gameOverMenu.activeSelf);
        Lose();
        Assert.True(Over.loseImage.activeSelf);
        Assert.False(Over.winImage.activeSelf);
        Assert.Equal("YOU DIED", Hud.LevelfailText.text);

        Game.Start(MConstants.GAME_MODES.SURVIVAL);
        Lose();
        Assert.True(Hud.gameOverMenu.activeSelf);
    }

    [Fact]
    public void BelowZeroInTheOpenWorldShowsItsGameOverAndRestoresHealth()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        // In open world the failure shows at once, with no run, and health is reset to 100 while
        // the level game-over image stays off.
        Hud.doDamage(-101);
        Assert.True(Hud.openWorldGameOverMenu.activeSelf);
        Assert.Equal("YOU DIED", Hud.MissionfailText.text);
        Assert.Equal(100, Hud.currentHealth);
        Assert.False(Over.loseImage.activeSelf);
    }

    [Fact]
    public void TheLevelsMissionShowsAndKillingItsGangstersWinsASecondLater()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Assert.True(Mission.gameObject.activeSelf);
        Assert.True(Hud.missionText[0].gameObject.activeSelf);
        // The mission line is "Level N: " followed by the mission type's name.
        Assert.Equal("Level 2: GANGSTER_KILL", Hud.missionText[0].text);
        Assert.True(Hud.missionMenu.activeSelf);
        Hud.StartGame();
        Assert.False(Hud.missionMenu.activeSelf);

        foreach (EnemyScript g in Object.FindObjectsOfType(typeof(EnemyScript)))
            g.ReceiveDamage(new TPSA_Damage { Damage = 100 });
        // The win appears between 0.9 s and 1.1 s after the last gangster dies.
        Game.Run(0.9f);
        Assert.False(Hud.gameOverMenu.activeSelf);
        Game.Run(0.2f);
        Assert.True(Hud.gameOverMenu.activeSelf);
        Assert.True(Over.winImage.activeSelf);
    }

    [Fact]
    public void AttackingGangstersHurtThePlayerInReachAtTheirPaceUntilTheLevelIsLost()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        // Two hits have landed by the end of Start and two more within the next 2 s while the
        // player is at the origin.
        Assert.Equal(100 - 2 * HudMenuManager.Damage, Hud.currentHealth);
        Game.Run(2);
        Assert.Equal(100 - 4 * HudMenuManager.Damage, Hud.currentHealth);
        // At 20 units away no hit lands in 4 s, so health stays at 4 hits.
        Game.Player.transform.position = new Vector3(0, 0, -20);
        Game.Run(4);
        Assert.Equal(100 - 4 * HudMenuManager.Damage, Hud.currentHealth);

        Game.Player.transform.position = Vector3.zero;
        // Back in reach, 10.5 s more do not lose yet; by 11.5 s the level is lost after 16 hits in
        // all.
        Game.Run(10.5f);
        Assert.False(Hud.gameOverMenu.activeSelf);
        Game.Run(1);
        Assert.True(Over.loseImage.activeSelf);
        Assert.Equal(100 - 16 * HudMenuManager.Damage, Hud.currentHealth);
    }

    [Fact]
    public void AMeetMissionWinsOnlyOnAMeetingButOtherCallsCount()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 4);
        // A meet-up alone does not win, nor do a checkpoint and a kill after it; the next meet-up
        // does.
        Mission.MeetUpOccured();
        Assert.False(MConstants.isGameOver);
        Mission.CheckPointCollected();
        Mission.GangsterKills();
        Assert.False(MConstants.isGameOver);
        Mission.MeetUpOccured();
        Assert.True(MConstants.isPlayerWin && MConstants.isGameOver);
    }

    [Fact]
    public void PoliceKillsOpenTheSafeZoneAndShowTheSubmissionForFiveSeconds()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 5);
        // The first kill call does nothing visible; the second opens the safe zone and the
        // submission without ending the level.
        Mission.GangsterKills();
        Assert.False(Mission.safeZone.activeSelf);
        Mission.GangsterKills();
        Assert.True(Mission.safeZone.activeSelf);
        Assert.Equal("Reach the safe zone", Hud.subMissionText[0].text);
        Assert.False(MConstants.isGameOver);
        // The submission stays up at 4.9 s and is gone by 5.1 s.
        Game.Run(4.9f);
        Assert.True(Hud.subMissionMenu.activeSelf);
        Game.Run(0.2f);
        Assert.False(Hud.subMissionMenu.activeSelf);
    }

    [Fact]
    public void ATimedMissionShowsTheTimerAndRunningOutLoses()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 6);
        var timer = Timerscript.instance;
        Assert.True(LevelsManager.instance.timeToActivate.activeSelf);
        Assert.True(timer.enabled);
        // 59 seconds show as "0:59", minutes then two-digit seconds.
        Assert.Equal(59, timer.time, 0);
        Assert.Equal("0:59", timer.timerText.text);
        // From 0.5 s left, 1.6 s is enough to run out and pass the one-second delay before the
        // menu.
        timer.time = 0.5f;
        Game.Run(1.6f);
        Assert.True(Over.loseImage.activeSelf);
        Assert.Equal("TIME IS OVER", Hud.LevelfailText.text);
        Assert.False(timer.enabled);
    }

    [Fact]
    public void CollectingLevelOnesPointsWinsBanksTheRewardsUnlocksTheNextLevelAndSaves()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        // Level 1 opens with no mission menu; two checkpoint calls win it.
        Assert.False(Hud.missionMenu.activeSelf);
        Mission.CheckPointCollected();
        Assert.False(MConstants.isGameOver);
        Mission.CheckPointCollected();
        Game.Run(1.1f);
        Assert.True(Over.GameOverMenu.activeSelf);
        Assert.False(Over.ViewAdvertisment.activeSelf);
        Assert.InRange(Data.PlayerGold, 200, 249);
        Assert.InRange(Data.PlayerCash, 600, 1099);
        Assert.InRange(Data.xpoints, 200, 299);
        // Each reward text equals the new balance less 100, so both balances start at 100 in this
        // run.
        Assert.Equal((Data.PlayerGold - 100).ToString(), Over.goldReward.text);
        Assert.Equal((Data.PlayerCash - 100).ToString(), Over.cashReawrd.text);
        Assert.Equal(2, Data.LastUnlockedLevel);
        Assert.False(Over.RateUsUI.activeSelf);
        Assert.False(Over.levelUpMenu.activeSelf);
        // The data saved under "PlayerData" must match the balances and the unlock held in memory.
        var saved = JsonUtility.FromJson<PlayerDataSerializeable>(PlayerPrefs.GetString("PlayerData"));
        Assert.Equal((Data.PlayerGold, Data.PlayerCash, Data.xpoints, 2), (saved.PlayerGold, saved.PlayerCash, saved.xpoints, saved.LastUnlockedLevel));
    }

    [Fact]
    public void ALossOrAReplayUnlocksNothingAndALossPaysLessGold()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        Lose();
        // A loss pays 140 to 159 gold against 200 to 249 for a win, with the same cash range, and
        // unlocks nothing.
        Assert.InRange(Data.PlayerGold, 140, 159);
        Assert.InRange(Data.PlayerCash, 600, 1099);
        Assert.Equal(1, Data.LastUnlockedLevel);

        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        // With level 2 already unlocked, winning level 1 is a replay: the unlock stays 2 but gold
        // is still paid as a win.
        Data.LastUnlockedLevel = Data.currentSelectLevel = 2;
        Mission.CheckPointCollected();
        Mission.CheckPointCollected();
        Game.Run(1.1f);
        Assert.Equal(2, Data.LastUnlockedLevel);
        Assert.InRange(Data.PlayerGold, 200, 249);
    }

    [Fact]
    public void RateUsShowsAtEveryThirdLevelUntilRated()
    {
        // Run once unrated and once rated: winning level 2 moves the selection to 3, and the
        // rate-us panel shows only when not yet rated.
        foreach (bool rated in new[] { false, true })
        {
            Game.Start(MConstants.GAME_MODES.LEVEL, 2);
            Data.LastUnlockedLevel = Data.currentSelectLevel = 2;
            Data.isRateUSDone = rated;
            Mission.GangsterKills();
            Mission.GangsterKills();
            Game.Run(1.1f);
            Assert.Equal(3, Data.currentSelectLevel);
            Assert.Equal(!rated, Over.RateUsUI.activeSelf);
        }
    }

    [Fact]
    public void AReadyGameplayAdShowsItsPlaceholderThenPlaysASecondLater()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        // With an interstitial ready, the loss shows the ad placeholder in place of the menu; one
        // second later they swap and one ad counts as shown.
        AdmobAds.instance.interstitialReady = true;
        Lose();
        Assert.True(Over.ViewAdvertisment.activeSelf);
        Assert.False(Over.GameOverMenu.activeSelf);
        Game.Run(1);
        Assert.False(Over.ViewAdvertisment.activeSelf);
        Assert.True(Over.GameOverMenu.activeSelf);
        Assert.Equal(1, AdmobAds.instance.interstitialsShown);
    }

    [Fact]
    public void RetryReloadsTheLevelNoFurtherThanTheLastAndStartsTheTimer()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        Lose();
        Timerscript.instance.startTheTimer = false;
        // Level 12 is set before Retry; the reload lands on MAX_LEVELS, and Retry turns the timer
        // start flag back on.
        MConstants.CurrentLevelNumber = 12;
        Over.Retry();
        Assert.True(Hud.loading.activeSelf);
        Assert.True(Timerscript.instance.startTheTimer);
        Reloaded(MConstants.MAX_LEVELS);
    }

    [Fact]
    public void NextAdvancesUpToTheLastUnlockedLevel()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        // From level 2 with 3 unlocked, Next goes to 3; from 3 it stays at 3.
        Data.LastUnlockedLevel = 3;
        Lose();
        Over.NextLevel();
        Reloaded(3);
        Lose();
        Over.NextLevel();
        Reloaded(3);

        // At level 15 with 16 unlocked, Next shows the mission-cleared panel and loads nothing.
        MConstants.CurrentLevelNumber = 15;
        Data.LastUnlockedLevel = 16;
        Over.NextLevel();
        Assert.True(Over.missionClearedUI.activeSelf);
        Assert.False(Hud.loading.activeSelf);

        // In survival, Next goes from 4 to 5, but from 5 to 3.
        MConstants.CurrentGameMode = MConstants.GAME_MODES.SURVIVAL;
        MConstants.CurrentSurvivalLevelNumber = 4;
        Over.NextLevel();
        Assert.Equal(5, MConstants.CurrentSurvivalLevelNumber);
        Over.NextLevel();
        Assert.Equal(3, MConstants.CurrentSurvivalLevelNumber);
    }

    [Fact]
    public void SkippingCosts500GoldAndUnlocksOnlyFromTheHighestLevel()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        Lose();
        int gold = Data.PlayerGold;
        // Skipping from level 1 charges 500 gold, unlocks level 2, saves that unlock and reloads
        // level 2.
        Over.skipButtonClick();
        Assert.True(Over.SkipUI.activeSelf);
        Over.skipLevelYesClick();
        Assert.False(Over.SkipUI.activeSelf);
        Assert.Equal(gold - 500, Data.PlayerGold);
        Assert.Equal(2, Data.LastUnlockedLevel);
        Assert.Equal(2, JsonUtility.FromJson<PlayerDataSerializeable>(PlayerPrefs.GetString("PlayerData")).LastUnlockedLevel);
        Reloaded(2);

        // A second skip from level 1 charges 500 again but, as level 1 is not the highest
        // unlocked, leaves the unlock at 2.
        MConstants.CurrentLevelNumber = 1;
        Over.skipLevelYesClick();
        Assert.Equal(2, Data.LastUnlockedLevel);
        Assert.Equal(gold - 1000, Data.PlayerGold);
    }

    [Fact]
    public void ContinueGoesToTheGarageAndMoreGamesOpensItsAddress()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        Lose();
        Over.missionClearedUI.SetActive(true);
        // MoreGames writes "OpenURL" and the address to the console; Console.Out is swapped to
        // capture it and restored in finally so later output is not lost.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { Over.MoreGames(); } finally { Console.SetOut(console); }
        Assert.Contains("OpenURL " + MConstants.MORE_GAMES_URL, log.ToString());
        Assert.False(Over.missionClearedUI.activeSelf);

        // Continue sets the garage flag, and one scene frame later the menu scene is loaded with
        // its manager in place.
        Over.Continue();
        Assert.True(MainMenuManager.isGoToGrage);
        Game.Run(Scenes.Frame);
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Assert.NotNull(MainMenuManager.Instance);
    }

    [Fact]
    public void FloatToTimeFormatsEachFormatAndAnswersErrorForAnother()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        var over = Over;
        // 125.25 s is 2 min 5.25 s; minute formats give "2:05" plus the fraction digits,
        // seconds-only formats give "05" with ':' before the fraction, and "0.0", not among the
        // handled formats, gives "error".
        string[] formats = { "00.0", "#0.0", "00.00", "00.000", "#00.000", "#0:00", "#00:00", "0:00.0", "#0:00.0", "0:00.00", "#0:00.00", "0:00.000", "#0:00.000", "0.0" };
        string[] expected = { "05:2", "5:2", "05:25", "05:250", "05:250", "2:05", "02:05", "2:05.2", "2:05.2", "2:05.25", "2:05.25", "2:05.250", "2:05.250", "error" };
        for (int i = 0; i < formats.Length; i++)
            Assert.Equal(expected[i], over.FloatToTime(125.25f, formats[i]));
    }

    [Fact]
    public void AFinishedRewardedAdRevivesAndAFailedOneEndsTheRun()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        // With a rewarded ad ready, going below zero opens the revive menu and no game-over menu
        // follows after 1.1 s.
        Advertisement.ready = true;
        Hud.doDamage(-101);
        Assert.True(Hud.reviveMenu.activeSelf);
        Game.Run(1.1f);
        Assert.False(Hud.gameOverMenu.activeSelf);

        // A finished ad restores full health and the game time scale; with no ad ready afterwards,
        // 2 s more still do not end the run.
        Advertisement.result = ShowResult.Finished;
        AdsManager.instance.ShowRewardedAdd();
        Assert.Equal(100, Hud.currentHealth);
        Assert.Equal(1, Hud.PlayerHealth.fillAmount);
        Assert.Equal(MConstants.GAME_TIME_SCALE, Time.timeScale);
        Assert.False(MConstants.isGameOver);
        Advertisement.ready = false;
        Game.Run(2);
        Assert.False(MConstants.isGameOver);

        Advertisement.ready = true;

        Hud.doDamage(-101);
        // A failed ad ends the run at once with the lose image.
        Advertisement.result = ShowResult.Failed;
        AdsManager.instance.ShowRewardedAdd();
        Assert.True(Hud.gameOverMenu.activeSelf);
        Assert.True(Over.loseImage.activeSelf);
    }

    [Fact]
    public void AReviveAfterTheTimeRanOutPutsTheTimerBack()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 6);
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        Timerscript.instance.time = 0.5f;
        // Running out of time with an ad ready opens the revive menu and stops the timer; the
        // finished ad sets 60 s and restarts it.
        Game.Run(0.6f);
        Assert.True(Hud.reviveMenu.activeSelf);
        Assert.False(Timerscript.instance.enabled);
        AdsManager.instance.ShowRewardedAdd();
        Assert.Equal(60, Timerscript.instance.time);
        Assert.True(Timerscript.instance.enabled && !Timerscript.instance.timeIsOver);
    }

    [Fact]
    public void HudMessagesShowAndHideOnTime()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 3);
        // Position text reads "n/6 Pos"; updatePos replaces n.
        Assert.Equal("1/6 Pos", Hud.posText[0].text);
        Hud.updatePos(3);
        Assert.Equal("3/6 Pos", Hud.posText[0].text);
        Hud.WrongWay();
        Assert.True(Hud.wrongWay.activeSelf);
        Hud.RightWay();
        Assert.False(Hud.wrongWay.activeSelf);

        // The message stays while the lap notice shows; the lap notice lasts about 2 s (up at 1.9,
        // gone at 2.1) and the message about 5 s (up at 4.9, gone at 5.1).
        Hud.showMessage("Find the van");
        Hud.LapComplete();
        Assert.Equal("Find the van", Hud.subMissionText[0].text);
        Game.Run(1.9f);
        Assert.True(Hud.LapCompleteGo.activeSelf);
        Game.Run(0.2f);
        Assert.False(Hud.LapCompleteGo.activeSelf);
        Game.Run(2.8f);
        Assert.True(Hud.subMissionMenu.activeSelf);
        Game.Run(0.2f);
        Assert.False(Hud.subMissionMenu.activeSelf);
    }
}
