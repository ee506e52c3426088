/*
 * Holds game-wide static settings and flags: the current level, survival level and open-world
 * mission numbers, time scale, level count, environment scene names, store page links and the
 * active game mode. Because the members are static, every script reads and writes the same values
 * without needing a component instance.
 */
using UnityEngine;

public class MConstants : MonoBehaviour {
    public static int   CurrentLevelNumber = 2;
	public static int   CurrentSurvivalLevelNumber = 1;
    public static int   CurrentOpenWorldMission = 11;
    public static float GAME_TIME_SCALE    = 0.8f;
    public static int   MAX_LEVELS         = 10;
    public static string Env_1 = "Openworld_V1";
    public static string Env_2 = "Openworld_V1";
    public static string Env_3 = "Openworld_V1";
    public static string RATE_US_URL       ="https://play.google.com/store/apps/details?id=com.example.city.gangster.mafia.crime.game";
    public static string MORE_GAMES_URL    ="https://play.google.com/store/apps/developer?id=Example+Studio";
    public static string AMAZON_MORE_GAMES_URL    ="https://www.amazon.com/s/ref=bl_dp_s_web_0?ie=UTF8&search-alias=aps&field-brandtextbin=ExampleStudio&node=2350149011";
    public static string AMAZON_RATE_US = "https://www.amazon.com/gp/mas/dl/android?p=com.example.city.gangster.mafia.crime.game";

    public enum GAME_MODES{
		FREE,
		LEVEL , 
        OPENWORLD,
		SURVIVAL,
		CAR_TOUNAMENT
	}
	/// <summary>
	/// Defaults to LEVEL until another script assigns a mode.
	/// </summary>
	public static GAME_MODES CurrentGameMode = GAME_MODES.LEVEL;
	/// <summary>
	/// Static bools start false until set elsewhere.
	/// </summary>
	public static bool isPlayerWin , isGameOver , isMissionStart , isAmazon, carChaseMissionStart;

}
