/// <summary>
/// Holds constants shared across the game: tag, layer and shader names, PlayerPrefs and settings
/// keys, leaderboard identifiers, the version text shown by VersionDisplay, and a few fixed numbers
/// such as the player collider radius and the slingshot stretch limit. Tag and layer strings must
/// match names defined in the Unity project, since Unity looks these up by name.
/// AF_WILL_TRIGGER_GAMESTARTED is the PlayerPrefs flag that AF reads and clears to decide whether a
/// launch is reported.
/// </summary>
public class Constants
{
	public const string TAG_PLAYER = "Player";
	public const string TAG_GRAVITY_WELL = "GravityWell";
	public const string TAG_LEVEL_AREAS = "LevelAreas";
	public const string TAG_EXIT_BRIDGE = "ExitBridge";
	public const string TAG_TELEPORTER = "Teleporter";

	public const string EDITOR_DIALOG_TITLE = "Steampunk Wizards";

	public const float PHERO_COLLIDER_RADIUS = 1f;
	
	public const string GAME_VERSION = "v1.2.2";
	
	// Leaderboards:
	public const string SNAKESMASH_LEADERBOARD = "YOUR_SNAKESMASH_LEADERBOARD_ID";
	public const string BUNGEEBLAST_LEADERBOARD = "YOUR_BUNGEEBLAST_LEADERBOARD_ID";
	public const string CRATEESCAPE_LEADERBOARD = "YOUR_CRATEESCAPE_LEADERBOARD_ID";
	public const string WHEELOFMISFORTUNE_LEADERBOARD = "YOUR_WHEELOFMISFORTUNE_LEADERBOARD_ID";
	
		// AppsFlyer keys
	public const string AF_WILL_TRIGGER_GAMESTARTED = "AF_WILL_TRIGGER_GAMESTARTED";
	
	// PlayerPrefs
	public const string PP_LogIntoPlatform = "LogIntoPlatform";
	public const string PP_Sound = "Sound";
	public const string PP_LastLevel = "LastLevel";

	// Shader Name
	public const string SHADER_DIFFUSE = "Diffuse";

	// Layer Names
	public const string LAYER_BANDAGES = "Bandages";
	public const string LAYER_BANDAGE_IGNORE_ALL = "BandageIgnoreAll";
	public const string LAYER_POLES = "Poles";
	public const string LAYER_PICKUP_OBJECTS = "PickUpObjects";
	public const string LAYER_ENEMIES = "Enemies";
	public const string LAYER_PLAYER = "Player";
	public const string LAYER_TRAPS = "Traps";

	// Powerups
	public const float POWERUP_SLINGSHOT_STRETCH_LIMIT_NORMAL = 14f;

	// Misc
	public const string PASSWORD_HASH = "YOUR_PASSWORD_HASH";

	// Settings
	public const string SETTING_MUSIC_VOLUME = "MusicVolume";
	public const string SETTING_SOUNDS_VOLUME = "SoundsVolume";
}
