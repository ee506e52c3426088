using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes for a test, from a clean engine and the statics a new app session has.
/// </summary>
static class Game
{
    public static void Start(MConstants.GAME_MODES mode, int level = 1)
    {
        PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Advertisement.ready = false;
        Advertisement.result = ShowResult.Failed;
        Advertisement.shown = 0;
        AdmobAds.instance = new AdmobAds();
        MConstants.isPlayerWin = MConstants.isGameOver = MConstants.isAmazon = MConstants.carChaseMissionStart = false;
        EnemyScript.gangsterKillCount = 0;
        AdsManager.count = 2;
        AdsManager.menuCount = 2;
        AdsManager.isRevive = AdsManager.isUnLockLevel = false;
        MainMenuManager.isGoToGrage = false;
        TPSA_PlayerCamera.hSpeedZoomValue = 1;
        Scenes.Register();
        Scenes.Start(mode, level);
    }

    public static void Run(float seconds) => Engine.Run(seconds, Scenes.Frame);

    public static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(Scenes.Frame);
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>Moves the player onto a named object, as walking there would, and lets the physics see it.</summary>
    public static void Walk(string name)
    {
        Player.transform.position = Find(name).transform.position;
        Run(0.1f);
    }
    public static TPSA_PlayerController Player => AIContoller.manager.playerContoller;
    public static TPSA_WeaponController Weapons => Player.PWController;
}
