/*
 * Tests for open-world missions, driven through the HUD, triggers and timers. A mission starts
 * when the player walks into its activator and confirms in the HUD. The mission then hides every
 * activator, enables its manager and steps through its points as the player walks or drives into
 * them. Each point changes the mission type, shows typed-out text and opens the objects for the
 * next step. The tests check win, death and timeout handling, the reset after a win, and the
 * per-mission weapons and timers. The tests rely on timing: they advance the game by seconds to
 * let delays and typing finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class OpenWorldTests
{
    static HudMenuManager Hud => HudMenuManager.instance;
    static MissionManager Mission => GameController.Instance.missionManager;
    /// <summary>
    /// The objective text is typed out over time, so tests run the game for a while before reading
    /// it.
    /// </summary>
    static string Info => Hud.informationPanel.GetComponent<ObjectiveTextTyper>().textComp.text;
    static string DialogText => Hud.wantToStartMissionDial.GetComponentInChildren<UnityEngine.UI.Text>().text;

    static void StartMission(int number)
    {
        // Walking into the activator opens the start dialog, and StartMission confirms it.
        Game.Walk("MissionActivator" + number);
        Hud.StartMission();
    }

    static void Drive(GameObject car, Vector3 to)
    {
        // The car is teleported instead of driven. A short run then lets the point triggers
        // respond.
        car.transform.position = to;
        Game.Run(0.1f);
    }

    [Fact]
    public void EachModeTurnsOnItsRootSetsTheBannerAndPlacesThePlayer()
    {
        // Each case lists the mode, the level, the only root object expected, and whether the
        // banner is shown. In level mode, level 1 is the only case without a banner.
        var cases = new[]
        {
            (MConstants.GAME_MODES.OPENWORLD, 1, "OpenWorldMode", true), (MConstants.GAME_MODES.FREE, 1, "FreeMode", true),
            (MConstants.GAME_MODES.LEVEL, 1, "LevelsMode", false), (MConstants.GAME_MODES.LEVEL, 2, "LevelsMode", true)
        };
        foreach (var (mode, level, root, banner) in cases)
        {
            Game.Start(mode, level);
            foreach (var name in new[] { "OpenWorldMode", "FreeMode", "LevelsMode" })
                Assert.Equal(name == root, Game.Find(name) != null);
            Assert.Equal(banner, AdmobAds.instance.bannerShown);
            float z = Game.Player.transform.position.z;
            // Outside level mode, the player is placed with its z within 0.05 of ±1. Level mode
            // places the player elsewhere.
            Assert.Equal(mode != MConstants.GAME_MODES.LEVEL, System.Math.Abs(System.Math.Abs(z) - 1) < 0.05f);
        }
    }

    [Fact]
    public void AnActivatorAsksOnceUntilTheMissionIsTurnedDown()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Walk("MissionActivator2");
        Assert.Equal("Steal a car", LevelsManager.instance.missionTitleText.text);
        Assert.True(Hud.wantToStartMissionDial.activeSelf);
        // The dialog shows "Mission N: title", using the title that LevelsManager holds.
        Assert.Equal("Mission 2: Steal a car", DialogText);

        Hud.wantToStartMissionDial.SetActive(false);
        Game.Walk("Mission2Start");
        Game.Walk("MissionActivator2");
        // After the dialog has been shown once, walking back into the activator does not reopen
        // it.
        Assert.False(Hud.wantToStartMissionDial.activeSelf);

        Hud.DontStartMission();
        Game.Walk("Mission2Start");
        Game.Walk("MissionActivator2");
        // DontStartMission re-arms the activator, so the next visit asks again.
        Assert.True(Hud.wantToStartMissionDial.activeSelf);

        // A scene without the analytics service still starts the mission.
        UnityAnalyticsScript.instance = null;
        Hud.StartMission();
        Assert.Null(Game.Find("MissionActivator2"));
        Assert.False(Hud.wantToStartMissionDial.activeSelf);
    }

    [Fact]
    public void StartingATimeMissionHidesThePointsTurnsItOnAndFreesThePlayerTwoSecondsLater()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(2);
        Assert.Null(Game.Find("MissionActivator1"));
        Assert.Null(Game.Find("MissionActivator2"));
        Assert.False(Hud.wantToStartMissionDial.activeSelf);
        Assert.Equal(2, MConstants.CurrentOpenWorldMission);
        Assert.True(Timerscript.instance.enabled);
        // Missions are numbered from 1 and stored from 0, so mission 2 is OpenWorldMissions[1].
        Assert.Same(LevelsManager.instance.OpenWorldMissions[1], Mission);
        Assert.True(Mission.gameObject.activeSelf);
        Assert.Equal(Game.Find("Mission2Start").transform.position, Game.Player.transform.position);
        Assert.True(Game.Player.rb.isKinematic);
        Game.Run(1.8f);
        Assert.True(Game.Player.rb.isKinematic);
        Game.Run(0.3f);
        // The player is teleported to the start point and held kinematic for about two seconds. At
        // 1.8 s it is still held, and by 2.1 s it is free.
        Assert.False(Game.Player.rb.isKinematic);
    }

    [Fact]
    public void MissionOneHidesItsTasksPlantsTheBombAndWinsAfterItsLastPoint()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(1);
        Assert.NotNull(Game.Find("M1BombSite"));
        Assert.Null(Game.Find("M1Meeting"));
        Assert.Null(Game.Find("BombPlantPoint"));
        // Mission 1 hides its later points and does not start the timer until the bomb is planted.
        Assert.False(Timerscript.instance.enabled);
        Game.Run(2);

        Game.Walk("M1BombSite");
        Assert.Equal(MissionManager.MisisonType.PlantBomb, Mission.currentType);
        Game.Walk("BombPlantPoint");
        Assert.Equal("BombPlant", Game.Player.PAnimator.runtimeAnimatorController.name);
        var bomb = Game.Find("BombVan").transform.GetChild(0).gameObject;
        // The plant animation takes about five seconds. At 4.8 s the bomb is still hidden, and by
        // 5.1 s it is shown and the normal animator is back.
        Game.Run(4.8f);
        Assert.False(bomb.activeSelf);
        Game.Run(0.3f);
        Assert.Equal("Locomotion", Game.Player.PAnimator.runtimeAnimatorController.name);
        Assert.True(bomb.activeSelf);
        Assert.True(Timerscript.instance.enabled);
        // Planting starts the timer at 90 seconds, which has dropped slightly by the time of this
        // check.
        Assert.InRange(Timerscript.instance.time, 89, 90);
        Assert.Equal(MissionManager.MisisonType.PointToGo, Mission.currentType);
        Game.Run(1);
        // After the plant, the mission is back to point-to-go, and the objective text has had a
        // second to finish typing.
        Assert.Equal("M1BombSite: go on", Info);

        Game.Walk("M1Meeting");
        Game.Walk("M1Escape");
        // The bomb site, the meeting and the escape are points 1 to 3.
        Assert.Equal(3, Mission.currentPoint);
        Game.Run(2.3f);
        Assert.False(Hud.openWorldGameWinMenu.activeSelf);
        Game.Run(0.2f);
        // The win menu opens between 2.3 s and 2.5 s after the last point.
        Assert.True(Hud.openWorldGameWinMenu.activeSelf);
    }

    [Fact]
    public void DrivingMissionTwoToItsEndWinsAndTheWinResetsTheOpenWorld()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(2);
        Game.Run(2);
        Program.Ride("MissionCar");
        var car = Game.Find("MissionCar");
        var body = car.GetComponent<Rigidbody>();
        Drive(car, Game.Find("M2Car").transform.position);
        Assert.Equal(MissionManager.MisisonType.PickupOnCar, Mission.currentType);

        Vector3 pickup = Game.Find("M2Pickup").transform.position;
        // While the car is AI-driven, reaching the pickup does not advance the mission.
        car.GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.AI;
        Drive(car, pickup);
        Assert.Equal(MissionManager.MisisonType.PickupOnCar, Mission.currentType);
        car.GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.Player;
        // Moving 10 units away and back makes the player-driven car arrive at the pickup again,
        // which then advances the mission.
        Drive(car, pickup + new Vector3(0, 0, -10));
        Drive(car, pickup);
        Assert.Equal(MissionManager.MisisonType.PointToGo, Mission.currentType);
        Assert.True(body.isKinematic);
        Game.Run(2.8f);
        Assert.True(body.isKinematic);
        Game.Run(0.3f);
        // After the pickup, the car is held kinematic for about three seconds.
        Assert.False(body.isKinematic);

        Hud.doDamage(-30);
        EnemyScript.gangsterKillCount = 2;
        // This sets up state for the win reset to clear: lowered health, a gangster kill count and
        // a live DestroyEnemy object.
        var gangster = new GameObject("Gangster").AddComponent<DestroyEnemy>();
        var data = PlayerDataController.Instance.playerData;
        int done = data.MissionCompleteCount;
        Drive(car, Game.Find("M2Drop").transform.position);
        Game.Run(2.5f);
        // The win opens both the game-over menu and the open-world win menu.
        Assert.True(Hud.gameOverMenu.activeSelf);
        Assert.True(Hud.openWorldGameWinMenu.activeSelf);
        Assert.Null(Game.Find("MissionActivator2"));
        Assert.NotNull(Game.Find("MissionActivator1"));
        Assert.False(Mission.gameObject.activeSelf);
        Assert.False(Timerscript.instance.enabled);
        Assert.Equal(100, Hud.currentHealth);
        Assert.Equal(0, EnemyScript.gangsterKillCount);
        Assert.True(gangster == null);
        // The reset removes mission 2's activator, brings back mission 1's, turns off the mission
        // and its timer, restores 100 health, zeroes the kill count, destroys the enemy object and
        // adds one completed mission.
        Assert.Equal(done + 1, data.MissionCompleteCount);

        Hud.gameOverMenu.GetComponent<GameOverMenuManager>().NextMissionOk();
        Assert.False(Hud.gameOverMenu.activeSelf);
        Assert.False(Hud.openWorldGameWinMenu.activeSelf);
    }

    [Fact]
    public void OnFootAGetACarPointOnlyShowsItsMessageAndStaysForTheCar()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(2);
        Game.Run(2);
        Game.Walk("M2Car");
        Assert.Equal(MissionManager.MisisonType.GetACar, Mission.currentType);
        // On foot, the car point only shows its message and does not open the pickup.
        Assert.Null(Game.Find("M2Pickup"));
        Game.Run(1);
        Assert.Equal("M2Car reached", Info);

        Game.Walk("Mission2Start");
        Program.Ride("MissionCar");
        // With an empty OpenObjects array, the point opens nothing, and reaching it by car still
        // moves the mission to the pickup step.
        Game.Find("M2Car").GetComponent<MissionCheckPoint>().OpenObjects = new GameObject[0];
        Drive(Game.Find("MissionCar"), Game.Find("M2Car").transform.position);
        Assert.Equal(MissionManager.MisisonType.PickupOnCar, Mission.currentType);
        // The car point is removed only once the player reaches it in a car.
        Assert.Null(Game.Find("M2Car"));
    }

    [Fact]
    public void DyingInAMissionLosesItAndRetryRewindsItToTheFirstPoint()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(1);
        Game.Run(2);
        Game.Walk("M1BombSite");
        Game.Walk("BombPlantPoint");
        Game.Run(5.1f);
        // The bomb plant has finished, since the meeting point is open.
        Assert.NotNull(Game.Find("M1Meeting"));

        Game.Player.Health = 0;
        // Health is set to 0 first, so a hit of 1 is enough to kill.
        Game.Player.ReceiveDamage(new TPSA_Damage { Damage = 1, ray = new Ray(Vector3.zero, Vector3.forward) });
        Assert.Equal("YOU DIED", Hud.MissionfailText.text);
        Assert.True(Hud.openWorldGameOverMenu.activeSelf);
        Assert.NotNull(Game.Find("MissionActivator1"));
        Assert.False(Mission.gameObject.activeSelf);
        // Death shows "YOU DIED", opens the game-over menu, brings back the activator, and stops
        // the mission and its timer.
        Assert.False(Timerscript.instance.enabled);

        Hud.gameOverMenu.GetComponent<GameOverMenuManager>().Retry();
        Assert.False(Hud.gameOverMenu.activeSelf);
        Assert.Equal(0, Mission.currentPoint);
        // Retry rewinds the mission to point 0 and reopens the start dialog at once, so the
        // activator stays hidden.
        Assert.True(Hud.wantToStartMissionDial.activeSelf);
        Assert.Equal("Mission 1: Bomb the van", DialogText);
        Assert.Null(Game.Find("MissionActivator1"));
        Hud.StartMission();
        Assert.NotNull(Game.Find("M1BombSite"));
        // Starting again shows only the first point.
        Assert.Null(Game.Find("M1Meeting"));
    }

    [Fact]
    public void TheCourseMarkerStepsThroughItsCheckpointsAndTheLastOneWins()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(1);
        var course = Game.Find("MissionCheckpoints").GetComponent<MissionCheckpointController>();
        var marker = course.checkpointToMove;
        // The marker starts at checkpoint 0 and moves to the next one on each CheckpointCheck,
        // playing the course sound.
        Assert.Equal(course.checkpoints[0].transform.position, marker.transform.position);
        course.CheckpointCheck();
        Assert.Equal(course.checkpoints[1].transform.position, marker.transform.position);
        Assert.True(course.GetComponent<AudioSource>().isPlaying);
        course.CheckpointCheck();
        Assert.Equal(course.checkpoints[2].transform.position, marker.transform.position);
        Assert.False(Hud.openWorldGameWinMenu.activeSelf);
        course.CheckpointCheck();
        Assert.False(marker.activeSelf);
        // The third check goes past the last checkpoint: the marker is hidden and the mission is
        // won.
        Assert.True(Hud.openWorldGameWinMenu.activeSelf);
    }

    [Fact]
    public void TheTimerCountsDownGivesTheTimeBackOnReviveAndEndsTheRunAtZero()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(2);
        var timer = Timerscript.instance;
        Game.Run(1);
        Assert.InRange(timer.time, 118.9f, 119.1f);
        // Mission 2 runs for 120 s. After one second, 119 s is shown as "1:59", with the remaining
        // seconds truncated.
        Assert.Equal("1:59", timer.timerText.text);
        timer.startTheTimer = false;
        Game.Run(1);
        // While startTheTimer is false, the time does not move.
        Assert.InRange(timer.time, 118.9f, 119.1f);
        timer.startTheTimer = true;

        timer.time = 0.5f;
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        Game.Run(1);
        // When time runs out and a rewarded ad is ready, the revive menu opens instead of the
        // game-over menu.
        Assert.True(Hud.reviveMenu.activeSelf);
        Assert.False(Hud.gameOverMenu.activeSelf);
        AdsManager.instance.ShowRewardedAdd();
        // A finished rewarded ad restores the full 120 s and keeps the timer running.
        Assert.Equal(120, timer.time);
        Assert.True(timer.enabled);

        Advertisement.ready = false;
        timer.time = 0.5f;
        Game.Run(1);
        Assert.Equal("0:00", timer.timerText.text);
        // With no ad ready, time running out shows "0:00" and "TIME IS OVER", and ends the run.
        Assert.Equal("TIME IS OVER", Hud.MissionfailText.text);
        Assert.True(Hud.openWorldGameOverMenu.activeSelf);

        // A retry, after the time ran out or after a death, counts from the full time again.
        for (int run = 0; run < 2; run++)
        {
            Hud.gameOverMenu.GetComponent<GameOverMenuManager>().Retry();
            Hud.StartMission();
            Game.Run(10);
            // The countdown follows scaled game time. With a time scale of 1, ten seconds leave
            // 110 ± 0.1.
            Assert.InRange(timer.time, 119.9f - 10 * Time.timeScale, 120.1f - 10 * Time.timeScale);
            // A damage value of -101 takes the player from 100 health to death, which is what
            // gives the second pass its death case.
            Hud.doDamage(-101);
            Assert.Equal("YOU DIED", Hud.MissionfailText.text);
        }
    }

    [Fact]
    public void InMissionElevenClosingTheInfoPanelAfterTheChasePointReleasesTheAICar()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(11);
        var aiCar = Game.Find("AICar").GetComponent<Rigidbody>();
        Game.Run(2);
        Game.Walk("M11Street");
        Game.Walk("M11Chase");
        Assert.Equal(MissionManager.MisisonType.ChaseCar, Mission.currentType);
        // Reaching the chase point removes it, while the AI car stays kinematic.
        Assert.True(Game.Find("M11Chase") == null && aiCar.isKinematic);
        Hud.CloseInfoPanel();
        Assert.False(Hud.informationPanel.activeSelf);
        // Closing the info panel is what releases the AI car and flags the chase as started.
        Assert.False(aiCar.isKinematic);
        Assert.True(MConstants.carChaseMissionStart);
    }

    [Fact]
    public void MissionsEightAndFifteenStartWithTheSniperAndTheAK47AndWinAtTheirLastStep()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        StartMission(8);
        Assert.Equal("Sniper", Game.Weapons.CurrentSelectedWeapon.Name);
        // Starting mission 8 selects the sniper and sets the weapon button to its icon.
        Assert.Equal("SniperIcon", PlayerUIController.Instance.WeaponButton.sprite.name);
        Game.Run(2);
        Game.Walk("M8Friend");
        Assert.Equal(MissionManager.MisisonType.PickBriefcase, Mission.currentType);
        Game.Walk("M8Briefcase");
        Game.Run(2.5f);
        // The briefcase is mission 8's last step, and the win menu follows within 2.5 s.
        Assert.True(Hud.openWorldGameWinMenu.activeSelf);

        // NextMissionOk clears the win before the next mission starts.
        Hud.gameOverMenu.GetComponent<GameOverMenuManager>().NextMissionOk();
        StartMission(15);
        Assert.Equal("AK47", Game.Weapons.CurrentSelectedWeapon.Name);
        Assert.Equal("AK47Icon", PlayerUIController.Instance.WeaponButton.sprite.name);
    }
}
