/*
 * Builds a game scene and a menu scene entirely in code, and registers each builder with Engine
 * under its scene's name. Both builders begin with BuildShared, so each scene gets its own
 * PlayerData with three cars and three environments. BuildGame first makes templates under an
 * inactive Prefabs root. It then builds the world, managers, player, camera, HUD, and the level
 * and open-world missions, and wires the components together by assigning their fields. It ends
 * with ModeSelectionManager, which turns one mode root on. Start drives a run: one menu frame,
 * then the mode and level, then the game scene and a second of steps.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them from the scene files. Textures,
/// sprites, sounds and animations are blank placeholders. Menus start hidden.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The names that Register files the two builders under.
    /// </summary>
    public const string Game = "Openworld_V1", Menu = "UIScene";

    /// <summary>
    /// Hands the builders over as delegates without calling them. Start loads both scenes by name,
    /// so this must be called before Start.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Game, BuildGame);
        Engine.RegisterScene(Menu, BuildMenu);
    }

    /// <summary>Opens the menu scene for a frame (its AdsManager stays, as in the game), sets the mode and
    /// level as the menu would, then loads the game scene and runs its first second, in which the player
    /// lands on the ground.</summary>
    public static void Start(MConstants.GAME_MODES mode, int level)
    {
        // Advances the menu scene by one 1/30 s frame before it is replaced.
        Engine.LoadScene(Menu);
        Engine.Step(Frame);
        // Mode and level are written between the two loads, so they are already set when the game
        // scene's objects are built and start. That includes ModeSelectionManager, which turns on
        // the mode's root.
        MConstants.CurrentGameMode = mode;
        MConstants.CurrentLevelNumber = level;
        Engine.LoadScene(MConstants.Env_1);
        Engine.Run(1, Frame);
    }

    /// <summary>
    /// A thirtieth of a second, about 0.0333. Start uses it as the step length for both Engine.Step
    /// and Engine.Run.
    /// </summary>
    public const float Frame = 1f / 30;

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var g = new GameObject(name);
        // SetParent with false keeps the local transform, so the localPosition set next is
        // measured from the parent. With no parent it is the world position.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        // The object is deactivated only after it is parented and placed. Children of an inactive
        // parent, as under Prefabs, are inactive in the hierarchy even when active is left true.
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Makes a child object and returns its new Text, not the object. Callers reach the object
    /// through .gameObject or .transform.
    /// </summary>
    static Text Label(string name, Transform parent, bool active = true) => Obj(name, parent, active: active).AddComponent<Text>();

    static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        // The center is raised by half the height, so the box's bottom face sits at the object's
        // origin. Example: Ground at y −1 with height 1 gets center −0.5 and spans −1 to 0, so its
        // top is at y 0, where the player and start points stand.
        box.center = new Vector3(0, sy / 2, 0);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Makes an asset with only its name set. The new() constraint limits it to types with a
    /// parameterless constructor; here these are Texture2D, Sprite and RuntimeAnimatorController.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>A private field the scene file holds for a component.</summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static GameObject Effect(string name, Transform prefabs, float life, bool pooled = false)
    {
        var g = Obj(name, prefabs);
        // Each effect gets a SelfDeactivator with the given life in seconds and the pooled flag,
        // both stored as passed. Explosion is the only effect built with pooled true.
        var s = g.AddComponent<SelfDeactivator>();
        s.timeToDecative = life;
        s.isDeactiveByPooling = pooled;
        return g;
    }

    static void BuildShared()
    {
        // Both scene builders call this, so the menu and the game each create their own
        // PlayerData, car and environment entries, and BackController, rather than sharing
        // objects.
        var data = Obj("PlayerData");
        var defaults = data.AddComponent<PlayerData>();
        for (int i = 1; i <= 3; i++)
        {
            var car = Obj("Car" + i, data.transform).AddComponent<DataContainerCar>();
            // Car i gets ID i and price 2000·i, and only car 1 starts unlocked. So car 1 costs
            // 2000 and is open, car 2 costs 4000 and is locked, and car 3 costs 6000 and is
            // locked.
            car.ID = i; car.UnlockPrice = 2000 * i; car.isLocked = i > 1;
            defaults.CarsList.Add(car);
            var env = Obj("Environment" + i, data.transform).AddComponent<PlayerEnvironmentDefaultData>();
            // Environments follow the same rule in steps of 1500: 1500 open, then 3000 and 4500
            // locked.
            env.ID = i; env.UnlockPrice = 1500 * i; env.isLocked = i > 1;
            defaults.envioronmentList.Add(env);
        }
        data.AddComponent<PlayerDataController>();
        Obj("BackController").AddComponent<BackController>();
    }

    // ---- the game scene ----

    static void BuildGame()
    {
        BuildShared();
        // Every template below (gangster, effects, projectiles, ragdoll) is parented here. Later
        // code refers to them through variables, never by searching.
        var prefabs = Obj("Prefabs", active: false).transform;
        // One texture serves as the crosshair, the scope and every weapon's GUI image; only the
        // detected crosshair is separate.
        var texture = Asset<Texture2D>("Texture");
        var detected = Asset<Texture2D>("DetectedCrosshair");
        // Every clip made through Clip lasts 0.5 s. The typing sound is the one clip built
        // directly, at 10 s.
        AudioClip Clip(string n) => new AudioClip { name = n, length = 0.5f };

        // Prefabs, kept under an inactive parent.
        var gangster = Obj("Gangster", prefabs);
        // The gangster template is tagged Body, has a Rigidbody with drag 4 and a capsule raised 1
        // unit. The GangsterCreator spawns in the level missions use it as ObjectToCreat.
        gangster.tag = "Body";
        var gangsterBody = gangster.AddComponent<Rigidbody>();
        gangsterBody.drag = 4;
        var gangsterShape = gangster.AddComponent<CapsuleCollider>();
        gangsterShape.center = new Vector3(0, 1, 0);
        gangster.AddComponent<EnemyScript>();
        gangster.AddComponent<DestroyEnemy>();
        var impact = Effect("Impact", prefabs, 1);
        // At 0.1 s the muzzle flash is the shortest-lived effect. Impact and shell last 1 s, and
        // the explosion 2 s.
        var flash = Effect("MuzzleFlash", prefabs, 0.1f);
        var shell = Effect("Shell", prefabs, 1);
        // Shell is the only effect with a Rigidbody, and it becomes every weapon's Capsule.
        shell.AddComponent<Rigidbody>();
        // Both projectiles share this setup: a kinematic body, a trigger sphere of radius 0.15,
        // and a TPSA_PhysicsFireObject using the Impact template, an Explosion clip, DamageRange 5
        // and CheckLayer 1. They differ only in the gravity flag.
        GameObject Projectile(string name, bool gravity)
        {
            var p = Obj(name, prefabs);
            var body = p.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = gravity;
            var sphere = p.AddComponent<SphereCollider>();
            sphere.radius = 0.15f;
            sphere.isTrigger = true;
            var fire = p.AddComponent<TPSA_PhysicsFireObject>();
            fire.ImpactPrefab = impact;
            fire.ImpactAudio = Clip("Explosion");
            fire.DamageRange = 5;
            fire.CheckLayer = 1;
            return p;
        }
        // The rocket has gravity off and goes to the rocket launcher. The grenade has it on and
        // goes to the grenade weapon.
        var rocket = Projectile("Rocket", false);
        var grenade = Projectile("Grenade", true);
        // The ragdoll gets children named LookAt and WeaponRoot, the same names as the player's
        // own children.
        var ragdoll = Obj("PlayerRagdoll", prefabs);
        Obj("LookAt", ragdoll.transform);
        Obj("WeaponRoot", ragdoll.transform);
        var explosion = Effect("Explosion", prefabs, 2, true);

        var ground = Obj("Ground", null, 0, -1, 0);
        Box(ground, 400, 1, 400, false);
        // The wall is 0.5 deep around z 10, spanning z 9.75 to 10.25. CoverSpot, at the same x and
        // z 9.4, sits 0.35 in front of its near face.
        var wall = Obj("CoverWall", null, -20, 0, 10);
        Box(wall, 4, 3, 0.5f, false);
        Obj("CoverSpot", null, -20, 0, 9.4f);

        // Managers.
        var managers = Obj("GameManagers");
        // All manager components share the GameManagers object. The AI controller and RCC_Demo are
        // kept in variables because they are given the player once it exists.
        managers.AddComponent<GameController>();
        var ai = managers.AddComponent<AIContoller>();
        var rcc = managers.AddComponent<RCC_Demo>();
        managers.AddComponent<UnityAnalyticsScript>();
        var particles = managers.AddComponent<TPSA_HitParticle>();
        // Six hit effects, one per surface, each a 1 s template under Prefabs.
        particles.BodyParticle = Effect("BodyParticle", prefabs, 1);
        particles.MetalParticle = Effect("MetalParticle", prefabs, 1);
        particles.ConcreteParticle = Effect("ConcreteParticle", prefabs, 1);
        particles.WaterParticle = Effect("WaterParticle", prefabs, 1);
        particles.BoxParticle = Effect("BoxParticle", prefabs, 1);
        particles.WoodParticle = Effect("WoodParticle", prefabs, 1);
        var sounds = managers.AddComponent<TPSA_Sounds>();
        // The hit clips match the particle surfaces one to one, plus two ricochet clips.
        sounds.FxAudios = new[] { Clip("Ricochet1"), Clip("Ricochet2") };
        sounds.BodyHit = Clip("BodyHit"); sounds.MetalHit = Clip("MetalHit"); sounds.ConcreteHit = Clip("ConcreteHit");
        sounds.WaterHit = Clip("WaterHit"); sounds.BoxHit = Clip("BoxHit"); sounds.WoodHit = Clip("WoodHit");
        // The pool's prefabs are the Explosion and Impact templates made above.
        var pool = managers.AddComponent<ObjectPool>();
        pool.objectPrefabs = new[] { explosion, impact };
        pool.amountToBuffer = new[] { 2 };

        // The player.
        var locomotion = Asset<RuntimeAnimatorController>("Locomotion")
            .AddState("Hit", 0, 0.5f, "GetHit")
            .AddState("PickObject", 0, 1, "PickDown").AddState("PickObject", 0, 1, "PickMiddle").AddState("PickObject", 0, 1, "PickUp")
            .AddState("Roll", 0, 0.8f, "Roll")
            .AddState("StartCover", 0, 0.3f, "StartCover").AddState("Cover", 0, 1, "InCover")
            .AddState("Jump", 0, 1, "JumpUp").AddState("Jump", 0, 1, "JumpOver").AddState("Jump", 0, 1, "StepUp").AddState("Jump", 0, 1, "JumpWall")
            .AddState("Land", 0, 0.3f, "Land").AddState("Fall", 0, 0.5f, "Fall")
            .AddState("Grenade", 0, 0.8f, "Grenade", "Shoot").AddState("Attack", 0, 0.6f, "Attack")
            .AddState("Heal", 2, 1.5f, "Heal");
        // The player is tagged Player and placed on layer 2; its PlayerCollider child below uses
        // the same layer.
        var player = Obj("Player");
        player.tag = "Player";
        player.layer = 2;
        var body = player.AddComponent<Rigidbody>();
        // The capsule is centered 1 unit up with radius 0.3. The trigger box on PlayerCollider is
        // 0.6 wide to match that diameter, and 2 tall from the feet.
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.3f;
        var animator = player.AddComponent<Animator>();
        // The same Locomotion controller is also given to the weapon controller as
        // locomotionAnimator; bomb planting gets its own BombPlant controller.
        animator.runtimeAnimatorController = locomotion;
        var aim = player.AddComponent<TPSA_AimController>();
        aim.Character = player.transform;
        var arm = player.AddComponent<TPSA_IKArmSolver>();
        var pc = player.AddComponent<TPSA_PlayerController>();
        var wc = player.AddComponent<TPSA_WeaponController>();
        var line = player.AddComponent<LineRenderer>();
        // The LineRenderer starts disabled and is handed to the player controller as
        // PredictionLine.
        line.enabled = false;
        player.AddComponent<PlayerScript>();
        player.AddComponent<DriveVehicle>();
        var melee = player.AddComponent<TPSA_MeleeWeapon>();
        // The melee weapon points back at the same player controller and transform, with hitLayer
        // 1.
        melee.Pc = pc; melee.Player = player.transform; melee.hitLayer = 1;
        // LookAt is at head height 1.6, the same height as the camera placed 3 units behind.
        // WeaponRoot is forward and to the right at chest height, and every weapon object is
        // created under it.
        var lookAt = Obj("LookAt", player.transform, 0, 1.6f, 0);
        var weaponRoot = Obj("WeaponRoot", player.transform, 0.2f, 1.4f, 0.4f);
        var playerCollider = Obj("PlayerCollider", player.transform);
        playerCollider.tag = "PlayerCollider";
        playerCollider.layer = 2;
        Box(playerCollider, 0.6f, 2, 0.6f, true);
        // The hand IK targets sit 0.6 apart on either side, 1.2 up and 0.4 forward, matching
        // WeaponRoot's forward offset.
        var ik = player.AddComponent<IKCustom>();
        ik.animator = animator;
        ik.IKPoints = new IKCustom.IKPointsClass { leftHand = Obj("LeftHandTarget", player.transform, -0.3f, 1.2f, 0.4f).transform, rightHand = Obj("RightHandTarget", player.transform, 0.3f, 1.2f, 0.4f).transform };
        ik.ikActive = true;
        // Builds one weapon object under WeaponRoot along with its config. Grip, muzzle and
        // projectile spawn points sit at 0.2, 0.5 and 0.6 along its forward axis. Every weapon
        // starts with 7 bullets, 2 boxes, power 30 and range 200; only name, id, bullet and fire
        // type, ownership and damage vary.
        TPSA_WeaponConfig Weapon(string name, int id, TPSA_BulletType.Type bullet, TPSA_FireType.Type fire, bool owned, float damage)
        {
            var g = Obj(name, weaponRoot.transform);
            return new TPSA_WeaponConfig
            {
                WeaponId = id, Name = name, BulletType = bullet, FireType = fire, Weapon = g.transform, WeaponGM = g, HasWeapon = owned,
                BulletsLeft = 7, BulletBoxCount = 2, Damage = damage, Power = 30, ShootRange = 200,
                LeftHandIK = Obj(name + "Grip", g.transform, 0, 0, 0.2f).transform, RightHandRotationAdjust = Quaternion.identity,
                MuzzleFlashPosition = Obj(name + "Muzzle", g.transform, 0, 0, 0.5f).transform, MuzzleFlash = flash, Capsule = shell,
                ShootSound = Clip(name + "Shot"), ReloadSound = Clip("Reload"), NoBulletsSound = Clip("Click"), WeaponGUI = texture,
                PhysicsFireObjectPosition = Obj(name + "Spawn", g.transform, 0, 0, 0.6f).transform
            };
        }
        var knife = Weapon("Knife", 1, TPSA_BulletType.Type.None, TPSA_FireType.Type.None, true, 25);
        // Melee rays run from the knife's origin to KnifeTip, 1.2 units ahead.
        knife.MeleeRayStartPoint = knife.Weapon;
        knife.MeleeRayEndPoint = Obj("KnifeTip", knife.Weapon, 0, 0, 1.2f).transform;
        // The rocket launcher starts not owned. The RocketPickup in the city carries its WeaponId,
        // 3.
        var rocketLauncher = Weapon("RocketLauncher", 3, TPSA_BulletType.Type.RocketLauncher, TPSA_FireType.Type.Physics, false, 60);
        rocketLauncher.PhysicsFireObject = rocket;
        var grenades = Weapon("Grenade", 4, TPSA_BulletType.Type.Grenade, TPSA_FireType.Type.Trajectory, true, 60);
        grenades.PhysicsFireObject = grenade;
        // Only the grenade sets ShootTimeout, to 1.
        grenades.ShootTimeout = 1;
        var sniper = Weapon("Sniper", 5, TPSA_BulletType.Type.Sniper, TPSA_FireType.Type.Raycast, true, 80);
        sniper.UseScope = true;
        // The array follows WeaponId, so each weapon sits at index WeaponId − 1: knife 0, pistol
        // 1, rocket launcher 2, grenade 3, sniper 4, AK47 5. The HUD icon array below is built in
        // this order.
        wc.Weapons = new[]
        {
            knife, Weapon("Pistol", 2, TPSA_BulletType.Type.Pistol, TPSA_FireType.Type.Raycast, true, 20), rocketLauncher, grenades, sniper,
            Weapon("AK47", 6, TPSA_BulletType.Type.AK47, TPSA_FireType.Type.Raycast, true, 25)
        };
        wc.PController = pc; wc.WeaponRoot = weaponRoot.transform;
        wc.Crosshair = texture; wc.DetectedCrosshair = detected; wc.ScopeTexture = texture;
        wc.bombPlantAnimator = Asset<RuntimeAnimatorController>("BombPlant");
        wc.locomotionAnimator = locomotion;

        // Tagged MainCamera. TPSA_PlayerCamera follows the player's LookAt child, and its
        // AimTarget sits 15 units straight ahead of the camera.
        var cameraObject = Obj("PlayerCamera", null, 0, 1.6f, -3);
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        var playerCamera = cameraObject.AddComponent<TPSA_PlayerCamera>();
        playerCamera.LookAt = lookAt.transform;
        // A chained assignment puts the one Camera into both MCamera and CameraObject.
        playerCamera.MCamera = playerCamera.CameraObject = camera;
        playerCamera.AimTarget = Obj("AimTarget", cameraObject.transform, 0, 0, 15).transform;
        // One distance per layer: 32 entries, matching Unity's 32 layers, all left at 0.
        cameraObject.AddComponent<LayerCullingDistance>().distances = new float[32];

        // The player controller's fields are filled only after the camera exists, because PCamera
        // needs it.
        pc.PCollider = capsule; pc.AimController = aim; pc.IKArmSolver = arm; pc.PWController = wc; pc.PCamera = playerCamera;
        pc.PAnimator = animator; pc.RagDoll = ragdoll; pc.WalkableLayer = 1; pc.PredictionLine = line; pc.hero = player.transform; pc.rb = body;
        // The AI controller and RCC_Demo on GameManagers get the player here, after it exists.
        ai.playerContoller = pc;
        rcc.playerMain = player;

        // The HUD.
        var hudObject = Obj("HUD");
        // Every HUD element is a child of HUD. Panels that appear later start inactive, while
        // always-shown labels and buttons start active.
        var ht = hudObject.transform;
        var hud = hudObject.AddComponent<HudMenuManager>();
        var ui = hudObject.AddComponent<PlayerUIController>();
        var gui = hudObject.AddComponent<TPSA_PlayerGUI>();
        // Several HudMenuManager fields take arrays; each is filled here with a single Text.
        hud.posText = new[] { Label("PosText", ht) };
        hud.lapText = new[] { Label("LapText", ht) };
        hud.missionText = new[] { Label("MissionText", ht, false) };
        hud.wrongWay = Obj("WrongWay", ht, active: false);
        hud.LapCompleteGo = Obj("LapComplete", ht, active: false);
        hud.controlsMenus = Obj("ControlsMenu", ht);
        hud.BlackCurtain = Obj("BlackCurtain", ht, active: false);
        hud.loading = Obj("LoadingPanel", ht, active: false);
        hud.PlayerHealth = Obj("PlayerHealth", ht).AddComponent<Image>();
        hud.subMissionMenu = Obj("SubMissionPanel", ht, active: false);
        // The submission text lives inside the inactive SubMissionPanel, so it stays inactive in
        // the hierarchy until that panel is turned on.
        hud.subMissionText = new[] { Label("SubMissionText", hud.subMissionMenu.transform) };
        hud.missionMenu = Obj("MissionMenu", ht, active: false);
        hud.pickProgress = Obj("PickProgress", ht, active: false);
        hud.reviveMenu = Obj("ReviveMenu", ht, active: false);
        hud.wantToStartMissionDial = Obj("StartMissionDialog", ht, active: false);
        // This text is kept in a variable because every mission activator below gets it as
        // MissionInfoText.
        var dialogText = Label("MissionInfoText", hud.wantToStartMissionDial.transform);
        hud.informationPanel = Obj("InfoPanel", ht, active: false);
        // InfoText is shared: ObjectiveTextTyper types into it, and every mission checkpoint below
        // gets it as informationText.
        var infoText = Label("InfoText", hud.informationPanel.transform);
        hud.informationPanel.AddComponent<ObjectiveTextTyper>().textComp = infoText;
        var story = Label("StoryText", ht);
        story.text = "The city belongs to the gangs. Take it back, one street at a time.";
        var writer = story.gameObject.AddComponent<UITextTypeWriter>();
        // The typewriter's sound comes from an AudioSource on the story label itself, playing a 10
        // s clip.
        writer.typeWriterSound = story.gameObject.AddComponent<AudioSource>();
        writer.typeWriterSound.clip = new AudioClip { name = "Typing", length = 10 };

        // GameOverMenu starts inactive and also holds the open-world win and game-over menus, so
        // none of them is active in the hierarchy until it is turned on.
        var over = Obj("GameOverMenu", ht, active: false);
        hud.gameOverMenu = over;
        var gom = over.AddComponent<GameOverMenuManager>();
        gom.GameOverMenu = Obj("ResultPanel", over.transform);
        gom.ViewAdvertisment = Obj("AdPlaceholderPanel", over.transform, active: false);
        gom.winImage = Obj("WinImage", over.transform, active: false);
        gom.loseImage = Obj("LoseImage", over.transform, active: false);
        gom.SkipUI = Obj("SkipDialog", over.transform, active: false);
        gom.RateUsUI = Obj("RateUsPopup", over.transform, active: false);
        gom.missionClearedUI = Obj("MissionClearedPanel", over.transform, active: false);
        gom.goldReward = Label("GoldReward", over.transform);
        gom.cashReawrd = Label("CashReward", over.transform);
        gom.gameOverTween = Obj("GameOverTween", over.transform).AddComponent<EasyTween>();
        hud.openWorldGameWinMenu = Obj("OpenWorldWinMenu", over.transform, active: false);
        hud.openWorldGameOverMenu = Obj("OpenWorldGameOverMenu", over.transform, active: false);
        // The mission-fail text sits inside the open-world game-over menu, while the level-fail
        // text sits directly under GameOverMenu.
        hud.MissionfailText = Label("MissionFailText", hud.openWorldGameOverMenu.transform);
        hud.LevelfailText = Label("LevelFailText", over.transform);
        // This LevelUpMenuManager is built the same way as the menu scene's, but sits under the
        // HUD and is linked to the game-over manager.
        var levelUp = Obj("LevelUpMenu", ht, active: false);
        var levelUpMenu = levelUp.AddComponent<LevelUpMenuManager>();
        levelUpMenu.requiredCoins = Label("RewardText", levelUp.transform);
        levelUpMenu.rankText = Label("RankText", levelUp.transform);
        gom.levelUpMenu = levelUp;

        ui.AimButton = Obj("AimButton", ht);
        // ZoomButton starts inactive, and the player controller gets this same object as
        // zoomButton.
        ui.ZoomButton = Obj("ZoomButton", ht, active: false);
        ui.Crouch = Obj("CrouchButton", ht);
        ui.Jump = Obj("JumpButton", ht);
        ui.Run = Obj("RunButton", ht);
        ui.scope = Obj("ScopePanel", ht, active: false);
        ui.WeaponButton = Obj("WeaponButton", ht).AddComponent<Image>();
        // There is one sprite more than there are weapons. With six weapons, indexes 0 to 5 get
        // each weapon's name plus Icon (KnifeIcon through AK47Icon), and index 6 gets
        // NoWeaponIcon.
        ui.weaponsSprite = new Sprite[wc.Weapons.Length + 1];
        for (int i = 0; i < ui.weaponsSprite.Length; i++)
            ui.weaponsSprite[i] = Asset<Sprite>(i < wc.Weapons.Length ? wc.Weapons[i].Name + "Icon" : "NoWeaponIcon");
        ui.mainSlider = Obj("ZoomSlider", ht).AddComponent<Slider>();
        pc.zoomButton = ui.ZoomButton;
        gui.PController = pc;
        gui.Bullets = Label("BulletsText", ht);
        gui.Weapon = Obj("WeaponIcon", ht).AddComponent<RawImage>();
        // GetField with these flags finds public or non-public instance fields of gui's runtime
        // type, but not private ones declared in a base class. A name that finds nothing returns
        // null, and SetValue on it throws NullReferenceException. start and end get red and green.
        SetField(gui, "CircleImage", Obj("HealthRing", ht).AddComponent<Image>());
        SetField(gui, "start", new Color(1, 0, 0));
        SetField(gui, "end", new Color(0, 1, 0));

        // The timer component starts disabled, holding 120, with its Text on the same object.
        // TimerPanel is a separate inactive object, given to LevelsManager and to each level
        // mission as timeToActivate.
        var timerPanel = Obj("TimerPanel", ht, active: false);
        var timer = Obj("Timer", ht);
        var timerScript = timer.AddComponent<Timerscript>();
        timerScript.timerText = timer.AddComponent<Text>();
        timerScript.time = 120;
        timerScript.enabled = false;

        var tutorialObject = Obj("Tutorial", ht);
        var tutorial = tutorialObject.AddComponent<TutorialManager>();
        var tt = tutorialObject.transform;
        // Every tutorial step is an inactive child of Tutorial.
        GameObject Step(string name) => Obj(name, tt, active: false);
        tutorial.joysticTutorialText = Step("JoystickTutorialText");
        tutorial.cameraTutorialText = Step("CameraTutorialText");
        tutorial.WeaponTutorialText = Step("WeaponTutorialText");
        tutorial.aimTutorialText = Step("AimTutorialText");
        tutorial.zoomTutorialText = Step("ZoomTutorialText");
        tutorial.zoomTutorialText1 = Step("ZoomTutorialText1");
        tutorial.fireTutorialText = Step("FireTutorialText");
        tutorial.HealthTutorialText = Step("HealthTutorialText");
        tutorial.mapTutorialText = Step("MapTutorialText");
        tutorial.bulletTutorialText = Step("BulletTutorialText");
        tutorial.rideTutorialText = Step("RideTutorialText");
        tutorial.skipButton = Step("SkipTutorialButton");
        tutorial.rideInCarBtn = Obj("RideInCarButton", ht, active: false);
        tutorial.minimap = Obj("Minimap", ht);
        // Each BtToH array reuses a HUD button built above, not a copy. The skip list holds all
        // five buttons plus the minimap.
        tutorial.WeaponTutorialBtToH = new[] { ui.AimButton };
        tutorial.cameraTutorialBtToH = new[] { ui.WeaponButton.gameObject };
        tutorial.FireTutorialBtToH = new[] { ui.Crouch };
        tutorial.joysticTutorialBtToH = new[] { ui.Jump };
        tutorial.RideTutorialBtToH = new[] { ui.Run };
        tutorial.SkipTutorialBtToH = new[] { ui.AimButton, ui.WeaponButton.gameObject, ui.Crouch, ui.Jump, ui.Run, tutorial.minimap };

        var levels = Obj("LevelsManager");
        var levelsManager = levels.AddComponent<LevelsManager>();
        // LevelsManager has its own root object, but its mission title label is a HUD child.
        levelsManager.missionTitleText = Label("MissionTitleText", ht);
        levelsManager.timer = timer;
        levelsManager.timeToActivate = timerPanel;

        // The three mode roots, and the start points.
        var freeMode = Obj("FreeMode", active: false);
        // All three mode roots start inactive and are handed to ModeSelectionManager at the end.
        // The two start points sit one unit either side of the origin along z.
        var levelsMode = Obj("LevelsMode", active: false);
        var openWorld = Obj("OpenWorldMode", active: false);
        var starts = new[] { Obj("StartPoint1", null, 0, 0, -1), Obj("StartPoint2", null, 0, 0, 1) };

        // Levels: one mission each.
        var path = Obj("GangsterPath", levelsMode.transform).AddComponent<SAICWaypointsContainer>();
        // Mission kinds cycle through this seven-entry list, with level n getting kinds[(n − 1) %
        // 7]. So level 2 is GANGSTER_KILL, level 5 POLICE_KILL, level 7 HELICOPTER, and a level 8
        // would start over at COLLECTION_MISSION.
        var kinds = new[] { MissionInfo.MISSION_TYPE.COLLECTION_MISSION, MissionInfo.MISSION_TYPE.GANGSTER_KILL, MissionInfo.MISSION_TYPE.COLLECTION_MISSION,
            MissionInfo.MISSION_TYPE.MEET_MISSION, MissionInfo.MISSION_TYPE.POLICE_KILL, MissionInfo.MISSION_TYPE.COLLECTION_MISSION, MissionInfo.MISSION_TYPE.HELICOPTER };
        // Runs once per level, from 1 to MAX_LEVELS. Each mission object starts inactive under
        // LevelsMode and is added to missioninfoList in level order.
        for (int level = 1; level <= MConstants.MAX_LEVELS; level++)
        {
            var m = Obj("Level" + level + "Mission", levelsMode.transform, active: false);
            var info = m.AddComponent<MissionInfo>();
            info.missionType = kinds[(level - 1) % kinds.Length];
            // The enum prints as its name, as in "Level 2: GANGSTER_KILL".
            info.missionInfo = "Level " + level + ": " + info.missionType;
            info.submissionInfo = "Reach the safe zone";
            info.TotalPickPoints = 2;
            info.timeToActivate = timerPanel;
            // Only level 6 is timed, at 60 s; with the cycle above it is a COLLECTION_MISSION.
            if (level == 6) { info.isTimedMission = true; info.time = 60; }
            // Only police-kill missions get an inactive SafeZone child.
            if (info.missionType == MissionInfo.MISSION_TYPE.POLICE_KILL) info.safeZone = Obj("SafeZone", m.transform, active: false);
            // Gangster- and police-kill missions get one spawn per pick point, and TotalPickPoints
            // is 2. Spawn g sits at x 3g, z 10 + 2g, so at (0, 0, 10) and (3, 0, 12) relative to
            // the mission.
            if (info.missionType == MissionInfo.MISSION_TYPE.GANGSTER_KILL || info.missionType == MissionInfo.MISSION_TYPE.POLICE_KILL)
                for (int g = 0; g < info.TotalPickPoints; g++)
                {
                    var creator = Obj("GangsterSpawn" + (g + 1), m.transform, 3 * g, 0, 10 + 2 * g).AddComponent<GangsterCreator>();
                    creator.ObjectToCreat = gangster;
                    creator.creatPosTranform = creator.transform;
                    // Every spawn uses the gangster template, its own position, the shared
                    // GangsterPath waypoints and ATTACK as the starting state.
                    creator.saicWayPoints = path;
                    creator.isMissionsGangster = true;
                    creator.enemyState = EnemyScript.ENEMY_STATE.ATTACK;
                }
            levelsManager.missioninfoList.Add(info);
        }

        // Open world: the mission activators, their missions, the cars and a checkpoint course.
        var ow = openWorld.transform;
        // MissionHandler and all open-world missions live under OpenWorldMode, so they stay
        // inactive unless that mode's root is turned on.
        var handler = Obj("MissionHandler", ow).AddComponent<MissionHandler>();
        // Slot i holds mission number i + 1; only numbers 1, 2, 8, 11 and 15 are built with
        // content.
        var missions = new MissionManager[15];
        var activators = new List<GameObject>();
        // A checkpoint is a 3×2×3 trigger under the mission's Tasks object. Each one opens the
        // shared information panel and writes to InfoText, with messages built from its name, such
        // as "M1Meeting: go on" and "M1Meeting reached".
        MissionCheckPoint Point(string name, Transform tasks, MissionManager.MisisonType type, float x, float z)
        {
            var p = Obj(name, tasks, x, 0, z);
            Box(p, 3, 2, 3, true);
            var cp = p.AddComponent<MissionCheckPoint>();
            cp.type = type;
            cp.OpenObjects = new[] { hud.informationPanel };
            cp.informationText = infoText;
            cp.message = name + ": go on";
            cp.messageAfterTrigger = name + " reached";
            return cp;
        }
        // Builds an activator at (x, 0, z) with a 4×2×4 trigger, and a player move point 6 units
        // further along z. Also builds an inactive mission root whose checkpoints follow the order
        // of steps, each at its own (x, 0, z). The mission is stored at index number − 1.
        MissionManager Mission(int number, string title, bool timed, float x, float z, params (string name, MissionManager.MisisonType type, float x, float z)[] steps)
        {
            var activator = Obj("MissionActivator" + number, ow, x, 0, z);
            // Activators are listed in build order (1, 2, 8, 11, 15), so a position in
            // MissionHandler's list is not the mission number; each activator carries its own
            // missionToActivate.
            activators.Add(activator);
            Box(activator, 4, 2, 4, true);
            var ma = activator.AddComponent<MissionActivator>();
            ma.missionToActivate = number; ma.missionTitle = title; ma.isTimeMission = timed;
            ma.messageToShow = "Mission " + number + ": " + title;
            ma.player = player; ma.movePlayerPosition = true; ma.MissionInfoText = dialogText;
            ma.playerToMove = Obj("Mission" + number + "Start", ow, x, 0, z + 6);
            var root = Obj("Mission" + number, ow, active: false);
            var mm = root.AddComponent<MissionManager>();
            // Every mission gets 90 s, whatever its isTimeMission flag.
            mm.missionTime = 90;
            mm.tasks = Obj("Mission" + number + "Tasks", root.transform);
            foreach (var s in steps) mm.checkPoints.Add(Point(s.name, mm.tasks.transform, s.type, s.x, s.z));
            missions[number - 1] = mm;
            return mm;
        }
        var bombMission = Mission(1, "Bomb the van", false, 0, 20,
            ("M1BombSite", MissionManager.MisisonType.PlantBomb, 10, 40),
            ("M1Meeting", MissionManager.MisisonType.PointToGo, 0, 50),
            ("M1Escape", MissionManager.MisisonType.PointToGo, 0, 70));
        // The plant point lies near the first checkpoint (14, 46 against 10, 40) and is tagged
        // BombPlantPoint; that checkpoint lists it in objectsToActivateAfterEnemyKill.
        var plantPoint = Obj("BombPlantPoint", bombMission.tasks.transform, 14, 0, 46);
        plantPoint.tag = "BombPlantPoint";
        Box(plantPoint, 2, 2, 2, true);
        bombMission.checkPoints[0].objectsToActivateAfterEnemyKill = new[] { plantPoint };
        // The van stands a few units from the plant point and holds an inactive BombPlanted child.
        var van = Obj("BombVan", ow, 16, 0, 50);
        Obj("BombPlanted", van.transform, active: false);
        // Of the missions built here, only mission 2 is timed.
        Mission(2, "Steal a car", true, 30, 0,
            ("M2Car", MissionManager.MisisonType.GetACar, 30, 20),
            ("M2Pickup", MissionManager.MisisonType.PickupOnCar, 30, 50),
            ("M2Drop", MissionManager.MisisonType.PointToGo, 30, 80));
        Mission(8, "Meet the sniper", false, 60, 0,
            ("M8Friend", MissionManager.MisisonType.GoToFriend, 60, 30),
            ("M8Briefcase", MissionManager.MisisonType.PickBriefcase, 80, 30));
        Mission(11, "Chase the van", false, 0, -30,
            ("M11Street", MissionManager.MisisonType.PointToGo, -20, -30),
            ("M11Chase", MissionManager.MisisonType.ChaseCar, -40, -20));
        // The chase target is a kinematic body tagged AICar, placed 10 units along x past the
        // M11Chase point.
        var aiCar = Obj("AICar", ow, -50, 0, -20);
        aiCar.tag = "AICar";
        aiCar.AddComponent<Rigidbody>().isKinematic = true;
        Box(aiCar, 2, 1.8f, 4, false);
        Mission(15, "Take the briefcase", false, 60, -30,
            ("M15Briefcase", MissionManager.MisisonType.PickBriefcase, 80, -30),
            ("M15Friend", MissionManager.MisisonType.GoToFriend, 80, -60));
        // Missions this scene does not hold: empty roots, so the list keeps its numbering.
        for (int i = 0; i < missions.Length; i++)
            if (missions[i] == null) missions[i] = Obj("Mission" + (i + 1), ow, active: false).AddComponent<MissionManager>();
        // LevelsManager gets all fifteen missions, indexed by number − 1; MissionHandler gets only
        // the five activators.
        levelsManager.OpenWorldMissions = missions;
        handler.missionPoints = activators.ToArray();

        // A root object: a GetACar step looks for AIVehicle on the root of the player in it.
        var car = Obj("MissionCar", null, 34, 0, 20);
        // MissionCar is tagged Vehicle and stands 4 units from the M2Car checkpoint (34, 20
        // against 30, 20).
        car.tag = "Vehicle";
        car.AddComponent<Rigidbody>();
        Box(car, 2, 1.8f, 4, false);
        car.AddComponent<AIVehicle>();
        car.AddComponent<CarComponents>();
        car.AddComponent<RCC_CarControllerV3>();
        // The two brake lights sit 2 units behind the car's origin and 1.6 apart.
        car.AddComponent<LightsController>().Lights = new[] { Obj("BrakeLightL", car.transform, -0.8f, 0.8f, -2), Obj("BrakeLightR", car.transform, 0.8f, 0.8f, -2) };

        // A three-point course under OpenWorldMode. The marker that moves between the points is a
        // separate object, and the course's AudioSource holds the Checkpoint clip.
        var course = Obj("MissionCheckpoints", ow);
        var courseController = course.AddComponent<MissionCheckpointController>();
        course.AddComponent<AudioSource>().clip = Clip("Checkpoint");
        courseController.checkpointToMove = Obj("CheckpointMarker", ow);
        courseController.checkpoints = new[] { Obj("CourseA", ow, -30, 0, 0), Obj("CourseB", ow, -30, 0, 30), Obj("CourseC", ow, -60, 0, 30) };

        // Items lying in the city.
        var kit = Obj("HealthKit", null, 6, 0, 0);
        Box(kit, 1, 1, 1, true);
        kit.AddComponent<HealthKit>().healthToIncrease = 25;
        var weaponPickup = Obj("RocketPickup", null, -6, 0, 0);
        Box(weaponPickup, 1.5f, 1, 1.5f, true);
        var pick = weaponPickup.AddComponent<TPSA_PickObject>();
        // WeaponId 3 is the rocket launcher, the one weapon the player starts without.
        pick.type = TPSA_Object.Type.Weapon; pick.WeaponId = 3;
        // Two pistol ammo boxes at z 6 and 12, each with Quantity 2 and picked at the middle
        // position.
        foreach (var (name, z) in new[] { ("PistolAmmo", 6f), ("PistolAmmo2", 12f) })
        {
            var ammo = Obj(name, null, -6, 0, z);
            Box(ammo, 1.5f, 1, 1.5f, true);
            var box = ammo.AddComponent<TPSA_PickObject>();
            box.type = TPSA_Object.Type.BulletBox; box.BulletType = TPSA_BulletType.Type.Pistol; box.Quantity = 2; box.PickPosition = TPSA_PickPosition.Position.Middle;
        }
        var coin = Obj("Coin", null, 6, 0, 6);
        coin.tag = "PickUpItems";
        Box(coin, 1, 1, 1, true);
        // The coin creator copies the live Coin in the scene, not an object under Prefabs, and
        // creates at its own position.
        var coinCreator = Obj("CoinCreator", null, 40, 0, 40).AddComponent<ObjectCreator>();
        coinCreator.ObjectToCreat = coin;
        coinCreator.creatPosTranform = coinCreator.transform;

        // Scene helpers: a swinging sign, a camera that watches the player, a marker at the start.
        var sign = Obj("Sign", null, 0, 5, 0).AddComponent<Rotator>();
        // The Rotator gets angle 30 and period 0.5 through its own fields.
        sign._Angle = 30; sign._Period = 0.5f;
        Obj("WatchingCamera", null, 0, 5, -10).AddComponent<SmoothLookAt>().target = player.transform;
        // Box returns the collider, so .gameObject reaches StartMarker to add StartHider.
        Box(Obj("StartMarker", null, 10, 0, -10), 1, 2, 1, true).gameObject.AddComponent<StartHider>();
        Obj("MissionController").AddComponent<MissionController>();

        // Runs in Awake and turns on the mode's root, so it comes last.
        var modes = Obj("ModeSelection").AddComponent<ModeSelectionManager>();
        // Player spawning is on and uses the two start points built above.
        modes.freeMode = freeMode; modes.levelsMode = levelsMode; modes.openWorldMode = openWorld;
        modes.player = player; modes.playerStartingPoints = starts; modes.spawnPlayer = true;
    }

    // ---- the menu scene ----

    static void BuildMenu()
    {
        // Through BuildShared, the menu scene also builds its own PlayerData and BackController.
        BuildShared();
        // Kept across scene loads (DontDestroyOnLoad); the game scene has none of its own.
        Obj("AdsManager").AddComponent<AdsManager>();
        var menu = Obj("MainMenu").AddComponent<MainMenuManager>();
        // Both popups start inactive as children of MainMenu.
        menu.subMenus = new[] { Obj("NoVideoPopup", menu.transform, active: false), Obj("CongratsPopup", menu.transform, active: false) };
        var back = Obj("BackButton");
        // OnBack's back field points at its own BackButton object.
        back.AddComponent<OnBack>().back = back;
        Obj("ModeIndicator").AddComponent<IndicatorController>();

        var selection = Obj("LevelSelectionMenu").AddComponent<LevelSelectionMenuManager>();
        // Five level buttons with IDs 1 to 5. Each has a Button, a number label and three inactive
        // state images: current, free-locked and lock.
        selection.levelButtons = new LevelUIController[5];
        for (int i = 0; i < selection.levelButtons.Length; i++)
        {
            var button = Obj("LevelButton" + (i + 1), selection.transform);
            var level = button.AddComponent<LevelUIController>();
            level.levelID = i + 1;
            level.levelButton = button.AddComponent<Button>();
            level.levelNoText = Label("Number", button.transform);
            level.currentImage = Obj("Current", button.transform, active: false);
            level.freeLockedImage = Obj("FreeLocked", button.transform, active: false);
            level.lockImage = Obj("Lock", button.transform, active: false);
            selection.levelButtons[i] = level;
        }

        // OutOfCashMenu starts inactive under MainMenu, with labels for total and required coins.
        var cash = Obj("OutOfCashMenu", menu.transform, active: false).AddComponent<OutOfCashMenu>();
        cash.totalCoins = Label("TotalCoins", cash.transform);
        cash.requiredCoins = Label("RequiredCoins", cash.transform);
        // This LevelUpMenu is a root object, not under MainMenu, and is built the same way as the
        // one in the game's HUD.
        var levelUp = Obj("LevelUpMenu", active: false).AddComponent<LevelUpMenuManager>();
        levelUp.requiredCoins = Label("RewardText", levelUp.transform);
        levelUp.rankText = Label("RankText", levelUp.transform);
    }
}
