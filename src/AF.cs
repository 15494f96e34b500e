/*
 * Counts game launches and per-level plays in PlayerPrefs and reports them as AppsFlyer events at
 * fixed milestones. GameStarted runs only while a PlayerPrefs flag reads 1, and it clears that
 * flag, so each setting of the flag yields one counted launch. LevelStarted first maps the level
 * to its counter key. Both share IncrementPlayerPref, which reads, bumps and stores a counter.
 */
using UnityEngine;

public static class AF
{
	private const string GAME_STARTED = "GameStarted";
	private const string LEVEL_KEY_SNAKE_SMASH = "TotalPlaysSnakeSmash";
	private const string LEVEL_KEY_CRATE_ESCAPE = "TotalPlaysCrateEscape";
	private const string LEVEL_KEY_BUNGEE_BLAST = "TotalPlaysBungeeBlast";
	private const string LEVEL_KEY_WHEEL_OF_MISFORTUNE = "TotalPlaysWheelOfMisfortune";
	private const string TOTAL_GAME_LAUNCHES = "TotalGameLaunches";

	public static void GameStarted()
	{
		if (PlayerPrefs.GetInt(Constants.AF_WILL_TRIGGER_GAMESTARTED) == 1)
		{
			PlayerPrefs.SetInt(Constants.AF_WILL_TRIGGER_GAMESTARTED, 0);

			AppsFlyer.trackEvent(GAME_STARTED, "1");

			var games = TOTAL_GAME_LAUNCHES;
			int numGamesLaunched = IncrementPlayerPref(games);

			// Fires once, on the fifth counted launch; later launches keep counting without an
			// event.
			if (numGamesLaunched == 5)
			{
				AppsFlyer.trackEvent(games, numGamesLaunched.ToString());
			}

			Debug.Log("AF Game_Started ----- GameStarted");
			Debug.Log("AF Game_Started ----- TotalGameLaunches = " + numGamesLaunched.ToString());
		}
	}

	public static void LevelStarted(LevelName level)
	{
		string playerPrefKey = GetLevelPlayerPrefKey(level);
		int timesPlayed = IncrementPlayerPref(playerPrefKey);
		
		// Only the third play of a level is reported. For LevelName.None the key is empty, the
		// count comes back as -1 and nothing is sent.
		if (timesPlayed == 3)
		{
			AppsFlyer.trackEvent(playerPrefKey, timesPlayed.ToString());
		}
		
		Debug.Log("AF Level_Started ----- " + playerPrefKey + " = " + timesPlayed.ToString());
	}

	private static int IncrementPlayerPref(string playerPrefKey)
	{
		int timesPlayed = 0;

		// An empty key comes from an unmapped level, and returning -1 keeps it from writing a
		// nameless pref.
		if (playerPrefKey == string.Empty)
		{
			return -1;
		}

		if (PlayerPrefs.HasKey(playerPrefKey))
		{
			timesPlayed = PlayerPrefs.GetInt(playerPrefKey);
		}
		else
		{
			timesPlayed = 0;
		}

		timesPlayed++;
		PlayerPrefs.SetInt(playerPrefKey, timesPlayed);

		return timesPlayed;
	}

	private static string GetLevelPlayerPrefKey(LevelName level)
	{
		switch (level)
		{
			case LevelName.SnakeSmash:
				return LEVEL_KEY_SNAKE_SMASH;

			case LevelName.CrateEscape:
				return LEVEL_KEY_CRATE_ESCAPE;

			case LevelName.BungeeBlast:
				return LEVEL_KEY_BUNGEE_BLAST;

			case LevelName.WheelOfMisfortune:
				return LEVEL_KEY_WHEEL_OF_MISFORTUNE;

			case LevelName.None:
				return string.Empty;

			default:
				return string.Empty;
		}
	}
}
