/*
 * Tests drive the tutorial state machine, the object pool, the spawners and several small scene
 * components through the Game driver. Each test calls Game.Start with a mode and level, then feeds
 * input axes or calls UI methods directly, and advances game time with Game.Run before checking
 * state, object activity and positions. Pairs of checks around a short Game.Run bracket a timing
 * threshold from both sides, so changing a delay in the scene breaks the matching assertion.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using State = TutorialManager.TUTORIAL_STATE;

public class SceneHelperTests
{
    /// <summary>
    /// Returns every EnemyScript in the scene, in the order FindObjectsOfType gives them; the
    /// spawner test uses it to count gangsters before and after a spawn.
    /// </summary>
    static EnemyScript[] Gangsters() => (EnemyScript[])Object.FindObjectsOfType(typeof(EnemyScript));

    // ---- the tutorial ----

    [Fact]
    public void TheTutorialRunsFromTheWeaponStepToTheMissionMenu()
    {
        // Only LEVEL mode level 1 starts the tutorial. It opens on the weapon step with the skip
        // button shown and the minimap and aim button hidden.
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        var t = TutorialManager.instance;
        var ui = PlayerUIController.Instance;
        Assert.True(t.skipButton.activeSelf && t.WeaponTutorialText.activeSelf);
        Assert.False(t.minimap.activeSelf || ui.AimButton.activeSelf);

        // The weapon button alone moves CHANGE_WEAPON on to CAMERA_TUTORIAL. That step shows the
        // aim button and hides the weapon button.
        ui.ChangeWeapon();
        Game.Run(0.3f);
        Assert.Equal(State.CAMERA_TUTORIAL, t.currentTutorialState);
        Assert.True(t.cameraTutorialText.activeSelf && ui.AimButton.activeSelf);
        Assert.False(t.WeaponTutorialText.activeSelf || ui.WeaponButton.gameObject.activeSelf);

        // About a second of looking passes the camera step; TheCameraStepAddsUpLookTime pins the
        // threshold between 0.6 s and 1.1 s.
        Input.SetAxis("Mouse X", 1);
        Game.Run(1.1f);
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(State.FIRE_TUTORIAL, t.currentTutorialState);
        Assert.False(t.cameraTutorialText.activeSelf || ui.Crouch.activeSelf);

        // Fire is released after 0.9 s and the state still reads FIRE; 0.2 s later it reads
        // HEALTH, so the step ends between 0.9 and 1.1 s of game time with no fire input still
        // held.
        Input.SetAxis("Fire", 1);
        Game.Run(0.9f);
        Input.SetAxis("Fire", 0);
        Assert.Equal(State.FIRE_TUTORIAL, t.currentTutorialState);
        Game.Run(0.2f);
        Assert.Equal(State.HEALTH_TUTORIAL, t.currentTutorialState);
        Assert.True(t.HealthTutorialText.activeSelf && ui.Crouch.activeSelf);

        // The health and map steps advance on their own after 3 s each, with no input.
        Game.Run(3);
        Assert.Equal(State.MAP_TUTORIAL, t.currentTutorialState);
        Assert.True(t.minimap.activeSelf && t.mapTutorialText.activeSelf);
        Game.Run(3);
        Assert.Equal(State.JOYSTIC_TUTORIAL, t.currentTutorialState);
        Assert.False(t.mapTutorialText.activeSelf || ui.Jump.activeSelf);

        // From JOYSTIC_TUTORIAL only HideTutorial advances. The first call shows the ride text and
        // Jump. The second ends at DONE, shows Run and opens the mission menu.
        t.HideTutorial();
        Assert.True(t.rideTutorialText.activeSelf && ui.Jump.activeSelf);
        Assert.False(t.joysticTutorialText.activeSelf || ui.Run.activeSelf);
        t.HideTutorial();
        Assert.Equal(State.DONE, t.currentTutorialState);
        Assert.False(t.rideTutorialText.activeSelf || t.skipButton.activeSelf);
        Assert.True(ui.Run.activeSelf && HudMenuManager.instance.missionMenu.activeSelf);
    }

    [Fact]
    public void TheCameraStepAddsUpLookTime()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        var t = TutorialManager.instance;
        // The state is set directly to start at the camera step. The trace is 0.6 s looking right,
        // 1 s idle, then 0.5 s looking left, which finishes the step. Idle time neither resets nor
        // counts, the left axis counts as looking, and the 1.1 s total is enough.
        t.currentTutorialState = State.CAMERA_TUTORIAL;
        Input.SetAxis("Mouse X", 1);
        Game.Run(0.6f);
        Input.SetAxis("Mouse X", 0);
        Game.Run(1);
        Assert.Equal(State.CAMERA_TUTORIAL, t.currentTutorialState);
        Input.SetAxis("Mouse X", -1);
        Game.Run(0.5f);
        Assert.Equal(State.FIRE_TUTORIAL, t.currentTutorialState);
    }

    [Fact]
    public void TheZoomStepsFollowTheScopeButtonAndTheSlider()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        var t = TutorialManager.instance;
        var ui = PlayerUIController.Instance;
        // ToggleScope advances ZOOM_CONTROL to ZOOM_CONTROL1 at once. After a slider change the
        // step holds at 0.4 s and reaches FIRE_TUTORIAL by 0.6 s.
        t.currentTutorialState = State.ZOOM_CONTROL;
        ui.ToggleScope();
        Assert.Equal(State.ZOOM_CONTROL1, t.currentTutorialState);
        Assert.True(t.zoomTutorialText1.activeSelf);

        ui.mainSlider.value = 0.5f;
        Game.Run(0.4f);
        Assert.Equal(State.ZOOM_CONTROL1, t.currentTutorialState);
        Game.Run(0.2f);
        Assert.Equal(State.FIRE_TUTORIAL, t.currentTutorialState);
        Assert.False(t.zoomTutorialText1.activeSelf);
        Assert.True(t.fireTutorialText.activeSelf);
    }

    [Fact]
    public void SkipHidesTheTutorialDropsAimAndOpensTheMissionMenu()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        var t = TutorialManager.instance;
        // Aim mode is turned on first so the test can show that skipping clears isAimPRessed.
        PlayerUIController.Instance.SetAimMode();
        Assert.True(Game.Player.isAimPRessed);

        t.SkipTutorial();
        Assert.Equal(State.DONE, t.currentTutorialState);
        Assert.False(t.WeaponTutorialText.activeSelf || t.skipButton.activeSelf || Game.Player.isAimPRessed);
        // Skipping activates every object in SkipTutorialBtToH, along with the minimap and the
        // mission menu.
        Assert.True(t.SkipTutorialBtToH.All(b => b.activeSelf));
        Assert.True(t.minimap.activeSelf);
        Assert.True(HudMenuManager.instance.missionMenu.activeSelf);
    }

    [Fact]
    public void NoTutorialStartsOnOtherLevelsOrInTheOpenWorld()
    {
        // On level 2 nothing of the tutorial shows, and HideTutorial leaves the state at
        // CHANGE_WEAPON.
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        var t = TutorialManager.instance;
        Assert.False(t.skipButton.activeSelf || t.WeaponTutorialText.activeSelf);
        t.HideTutorial();
        Assert.Equal(State.CHANGE_WEAPON, t.currentTutorialState);
        Assert.False(t.cameraTutorialText.activeSelf);

        // Open world with level 1 starts no tutorial either. The weapon button and HideTutorial
        // leave the state alone, and the minimap and aim button are shown from the start.
        Game.Start(MConstants.GAME_MODES.OPENWORLD, 1);
        t = TutorialManager.instance;
        PlayerUIController.Instance.ChangeWeapon();
        Game.Run(0.3f);
        t.HideTutorial();
        Assert.Equal(State.CHANGE_WEAPON, t.currentTutorialState);
        Assert.True(t.minimap.activeSelf && PlayerUIController.Instance.AimButton.activeSelf);
        Assert.False(t.skipButton.activeSelf || t.WeaponTutorialText.activeSelf);
    }

    // ---- the object pool ----

    [Fact]
    public void ThePoolHandsOutItsOldestCopyAndTakesItBackAfterItsTime()
    {
        // In the open world, pool slot 0 (Explosion) holds two copies, slot 1 holds
        // defaultBufferAmount copies, and the ObjectPool container has 5 children.
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var pool = ObjectPool.instance;
        var container = GameObject.Find("ObjectPool").transform;
        Assert.Equal(2, pool.pooledObjects[0].Count);
        Assert.Equal(pool.defaultBufferAmount, pool.pooledObjects[1].Count);
        Assert.Equal(5, container.childCount);

        // GetObjectForType2 hands out the copy at index 0, activates it, detaches it from the
        // container and places it at the given point.
        var oldest = pool.pooledObjects[0][0];
        var explosion = pool.GetObjectForType2("Explosion", true, new Vector3(1, 2, 3));
        Assert.Same(oldest, explosion);
        Assert.True(explosion.activeSelf);
        Assert.Null(explosion.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), explosion.transform.position);

        // The explosion stays out for between 1.9 and 2.1 s. It then comes back inactive, parented
        // to the container again and appended to the list, giving [untouched copy, returned copy].
        Game.Run(1.9f);
        Assert.True(explosion.activeSelf);
        Game.Run(0.2f);
        Assert.False(explosion.activeSelf);
        Assert.Same(container, explosion.transform.parent);
        Assert.Equal(new[] { pool.objectPrefabs[0].name, explosion.name }, pool.pooledObjects[0].Select(g => g.name));
    }

    [Fact]
    public void AnEmptiedPoolGivesANewCopyOrNothingAndUnknownNamesGetNothing()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Run(1.5f);
        var pool = ObjectPool.instance;
        var at = Game.Player.transform;
        // Two takes empty slot 0. A third take with true returns null. With false it makes a new
        // active copy, but only for a known name: "Rocket" still gives null.
        var first = pool.GetObjectForType("Explosion", true);
        var second = pool.GetObjectForType("Explosion", true, at);
        Assert.NotSame(first, second);
        Assert.Equal(at.position, second.transform.position);
        Assert.Equal(at.rotation, second.transform.rotation);
        Assert.Null(pool.GetObjectForType("Explosion", true));
        var fresh = pool.GetObjectForType("Explosion", false);
        Assert.True(fresh != null && fresh != first && fresh != second && fresh.activeSelf);
        Assert.Null(pool.GetObjectForType("Rocket", false));

        // An impact hides after its time without going back; pooling it by name puts it back last.
        var impact = pool.GetObjectForType("Impact", true);
        // The impact goes inactive within 1.1 s, yet slot 1's list stays at 2 until PoolObject
        // appends it at the end.
        Game.Run(1.1f);
        Assert.False(impact.activeSelf);
        Assert.Equal(2, pool.pooledObjects[1].Count);
        pool.PoolObject(impact);
        Assert.Same(impact, pool.pooledObjects[1].Last());
    }

    // ---- the spawners ----

    [Fact]
    public void CreatorsSpawnACopyAUnitAboveTheirMarkerAndHide()
    {
        // On level 2 no CoinCreator can be found, and the coin copy stands at (40, 1, 40).
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Assert.Null(GameObject.Find("CoinCreator"));
        Assert.Equal(new Vector3(40, 1, 40), GameObject.Find("Coin(Clone)").transform.position);

        // Mission 1's GangsterCreator starts inactive. The two gangsters already present share its
        // saicWayPoints, are mission gangsters and are in ATTACK.
        var mission = LevelsManager.instance.missioninfoList[1];
        var spawn = mission.GetComponentsInChildren<GangsterCreator>(true)[0];
        Assert.False(spawn.gameObject.activeSelf);
        Assert.Equal(2, Gangsters().Length);
        Assert.True(Gangsters().All(g => g.saicWayPoints == spawn.saicWayPoints && g.isMissionsGangster && g.enemyState == EnemyScript.ENEMY_STATE.ATTACK));

        spawn.isContainPackage = true;
        // Activating the creator spawns one gangster a unit above it, copies isContainPackage onto
        // it and deactivates the creator again. This is why it can be reactivated to spawn again.
        spawn.gameObject.SetActive(true);
        var gangster = Gangsters().Last();
        Assert.Equal(3, Gangsters().Length);
        Assert.Equal(spawn.transform.position + Vector3.up, gangster.transform.position);
        Assert.True(gangster.isContainPackage);
        Assert.False(spawn.gameObject.activeSelf);

        // What is no gangster is spawned as it is.
        spawn.ObjectToCreat = GameObject.Find("HealthKit");
        // A non-gangster object is placed a unit above the creator too, and the gangster count
        // stays at 3.
        spawn.gameObject.SetActive(true);
        Assert.Equal(spawn.transform.position + Vector3.up, GameObject.Find("HealthKit(Clone)").transform.position);
        Assert.Equal(3, Gangsters().Length);
    }

    // ---- the scene helpers ----

    [Fact]
    public void BrakeLightsFollowTheBrakeAndTheCameraCullsLayerTenNear()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var lights = GameObject.Find("MissionCar").GetComponent<LightsController>().Lights;
        // Braking input lights nothing until the player rides the car. Releasing the brake turns
        // all lights off again.
        Input.SetAxis("Vertical", -1);
        Game.Run(0.1f);
        Assert.DoesNotContain(lights, l => l.activeSelf);
        Program.Ride("MissionCar");
        Game.Run(0.1f);
        Assert.True(lights.All(l => l.activeSelf));
        Input.SetAxis("Vertical", 0);
        Game.Run(0.1f);
        Assert.DoesNotContain(lights, l => l.activeSelf);

        // The main camera culls layer 10 at a distance of 15.
        Assert.Equal(15, Camera.main.layerCullDistances[10]);
    }

    [Fact]
    public void ARotatorSwingsAndALookerTurnsDampedTowardItsTarget()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var sign = GameObject.Find("Sign").transform;
        float min = 0, max = 0;
        for (int i = 0; i < 100; i++)
        {
            Game.Run(Scenes.Frame);
            // Angles above 180 are mapped down by 360 so the swing reads as signed, for example
            // 330 becomes -30. Over 100 frames both ends must come within half a degree of ±30.
            float z = sign.localEulerAngles.z > 180 ? sign.localEulerAngles.z - 360 : sign.localEulerAngles.z;
            (min, max) = (Math.Min(min, z), Math.Max(max, z));
        }
        Assert.InRange(max, 29.5f, 30.01f);
        Assert.InRange(min, -30.01f, -29.5f);

        var looker = GameObject.Find("WatchingCamera").transform;
        // The looker starts aimed at the player within 1°. After the player jumps to (-10, 0,
        // -10), one frame leaves it 30 to 90° off, so the turn is damped rather than instant, and
        // 2 s close the gap again.
        float Off() => Quaternion.Angle(looker.rotation, Quaternion.LookRotation(Game.Player.transform.position - looker.position));
        Assert.Equal(0, Off(), 1);
        Game.Player.transform.position = new Vector3(-10, 0, -10);
        Game.Run(Scenes.Frame);
        Assert.InRange(Off(), 30, 90);
        Game.Run(2);
        Assert.Equal(0, Off(), 1);
    }

    [Fact]
    public void IkHoldsBothHandsOnTheirTargetsWhileActive()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        // While ikActive holds, both hands sit on their IKPoints targets with position weight 1.
        // Clearing it drops the right-hand weight to 0 by the next frame.
        var ik = Game.Player.GetComponent<IKCustom>();
        Game.Run(Scenes.Frame);
        Assert.Equal(ik.IKPoints.leftHand.position, ik.animator.GetIKPosition(AvatarIKGoal.LeftHand));
        Assert.Equal(ik.IKPoints.rightHand.position, ik.animator.GetIKPosition(AvatarIKGoal.RightHand));
        Assert.Equal(1, ik.animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        Assert.Equal(1, ik.animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        ik.ikActive = false;
        Game.Run(Scenes.Frame);
        Assert.Equal(0, ik.animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
    }

    [Fact]
    public void ATypewriterRetypesItsTextWithItsSound()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var writer = GameObject.Find("StoryText").GetComponent<UITextTypeWriter>();
        var text = writer.GetComponent<Text>();
        // The text is already partly typed with the sound playing. It grows within 0.1 s, and by
        // 4.1 s it is complete and the sound has stopped.
        int typed = text.text.Length;
        Assert.True(writer.typeWriterSound.isPlaying);
        Game.Run(0.1f);
        Assert.True(text.text.Length > typed);
        Game.Run(4);
        Assert.Equal("The city belongs to the gangs. Take it back, one street at a time.", text.text);
        Assert.False(writer.typeWriterSound.isPlaying);

        // Disabling and re-enabling restarts the typing from the first character.
        writer.gameObject.SetActive(false);
        writer.gameObject.SetActive(true);
        Assert.Equal("T", text.text);
    }

    [Fact]
    public void AStartMarkerHidesOnThePlayersColliderOnly()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var marker = GameObject.Find("StartMarker");
        var own = GameObject.Find("PlayerCollider");
        // With PlayerCollider disabled, standing on the marker leaves it shown; only that
        // collider's touch hides it.
        own.SetActive(false);
        Game.Player.transform.position = marker.transform.position;
        Game.Run(0.1f);
        Assert.True(marker.activeSelf);
        own.SetActive(true);
        Game.Run(0.1f);
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void HitParticlesGoBySurfaceTagAndTheMissionControllerLogsTheResult()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var p = TPSA_HitParticle.Instance;
        // Several tags share a particle, for example Body and Enemy or Metal and Vehicle. An
        // unlisted tag such as Untagged gives null.
        var table = new[] { ("Concrete", p.ConcreteParticle), ("Body", p.BodyParticle), ("Enemy", p.BodyParticle), ("Water", p.WaterParticle),
            ("Wet", p.WaterParticle), ("Box", p.BoxParticle), ("Carpet", p.BoxParticle), ("Metal", p.MetalParticle), ("Vehicle", p.MetalParticle),
            ("Wood", p.WoodParticle), ("Untagged", null) };
        foreach (var (tag, particle) in table) Assert.Same(particle, p.SelectHitParticle(tag));

        var missions = GameObject.Find("MissionController").GetComponent<MissionController>();
        // Win and Lose write to Console.Out. It is swapped for a StringWriter and restored in
        // finally, so a failure still leaves the console in place for later tests.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { missions.Win(); missions.Lose(); }
        finally { Console.SetOut(console); }
        Assert.Equal("YouWin" + Environment.NewLine + "You Lose" + Environment.NewLine, log.ToString());
    }
}
