/*
 * Shows Google Play leaderboards and reports scores through Unity's Social API. OpenLeaderboards
 * saves the requested level in currentLevel and shows the UI if the user is signed in. Otherwise
 * it starts authentication, and ProcessAuthentication reopens the saved level once sign-in
 * succeeds. SubmitScore reports only when the user is already signed in.
 */
using UnityEngine;
using UnityEngine.Events;
using GooglePlayGames;

/// <summary>
/// Simple leaderboard controller for Google Play and game centre.
/// </summary>
public static class LeaderboardController 
{
	/// <summary>
	/// Carries the requested level across the asynchronous sign-in, so the callback can reopen the
	/// same board.
	/// </summary>
	static LevelName currentLevel;

	/// <summary>
	/// Event that gets triggered when the user successfully logs in.
	/// </summary>
	public static UnityAction OnLoggedIn;

	/// <summary>
	/// Event that gets triggered when the plugin fails to load the leaderboards.
	/// </summary>
	public static UnityAction OnFailedToShowLeaderboard;

	/// <summary>
	/// Opens the leaderboards.
	/// </summary>
	public static void OpenLeaderboards(LevelName level = LevelName.None) {

        currentLevel = level;

		if (Platform.IsSignedIn)
		{
			Debug.Log(level.ToString() + " leaderboards retrieved successfully.");

            // LevelName.None opens the general leaderboard list; any other level opens its own
            // board.
            if (currentLevel == LevelName.None)
                Social.ShowLeaderboardUI();
            else
                PlayGamesPlatform.Instance.ShowLeaderboardUI(GetBoard(level));
		}
		else
		{
			Debug.Log("Leaderboards failed to load, because user is not authenticated. Attempting to authenticate.");
			// The callback raises OnLoggedIn and reopens the leaderboards on success; on failure
			// it raises only OnFailedToShowLeaderboard.
			Platform.Authenticate(ProcessAuthentication, false);
		}
	}

	/// <summary>
	/// Attempts to submit a score for a leaderboard.
	/// </summary>
	public static void SubmitScore(LevelName level, int score)
	{
        // A zero score is never reported, whether or not the user is signed in.
        if (score == 0)
            return;
        
        if (Platform.IsSignedIn)
		{		
			ReportScore(level, score, GetBoard(level));
		}
		else
		{
			// No sign-in is attempted here, so the score is dropped.
			Debug.Log(level.ToString() + " score not sent, because the user is not authenticated");
		}
	}

	private static void ProcessAuthentication(bool success) 
	{
		if (success)
		{
			Debug.Log("User authenticated successfully");

			// The events can have no subscribers, so each is null-checked before it is invoked.
			if (OnLoggedIn != null)
				OnLoggedIn();

			OpenLeaderboards(currentLevel);
		}
		else
		{
			Debug.Log("User failed to authenticate");

			if (OnFailedToShowLeaderboard != null)
			{
				Debug.Log("Failed to show leaderboards");
				OnFailedToShowLeaderboard();
			}
		}
	}

    /// <summary>
    /// Returns string.Empty for None and for any level not listed.
    /// </summary>
    static string GetBoard(LevelName level)
    {
        string board = string.Empty;

        switch (level)
        {
            case LevelName.SnakeSmash:
                board = "LEADERBOARD_ID_SNAKE_SMASH";
                break;
            case LevelName.CrateEscape:
                board = "LEADERBOARD_ID_CRATE_ESCAPE";
                break;
            case LevelName.BungeeBlast:
                board = "LEADERBOARD_ID_BUNGEE_BLAST";
                break;
            case LevelName.WheelOfMisfortune:
                board = "LEADERBOARD_ID_WHEEL_OF_MISFORTUNE";
                break;
        }

        return board;
    }

    private static void ReportScore(LevelName level, int score, string board)
	{
		// The result arrives in a callback and is only logged; a failed report is not retried.
		Social.ReportScore(score, board, (bool success) => 
		{
			if (success)
            {
				Debug.Log(level.ToString() + " score updated");
			}
            else
            {
				Debug.Log(level.ToString() + " score not sent");
            }
		});
	}
}
