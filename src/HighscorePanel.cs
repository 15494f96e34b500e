using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highscore panel in the end game screen which saves current highscore and displays if a new highscore was made or not
/// </summary>
public class HighscorePanel : MonoBehaviour 
{
	// Audio source for when the new highscore texts are revealed
	public AudioSource _newHighscoreSound;

	// Word !NEW HighScore content
	public Image _imgLeftTrophy;
	public Image _imgRightTrophy;
	public Text _txtBestScore;

	// Runtime playerpref variables
	private string playerPrefsHighscore;
	private bool showNewHighscore;

	/// <summary>
	/// Compare the current game's score with the previous game's score
	/// </summary>
	/// <param name="currentScore">Current game's score</param>
	/// <param name="playerPrefsHighscore">PlayerPref string to check for highscore against</param>
	public void CompareCurrentScoreWithPreviousScore(int currentScore, string playerPrefsHighscore) 
	{
		// The key is stored so ShowPanel reads the same entry. Call this method before ShowPanel.
		this.playerPrefsHighscore = playerPrefsHighscore;
		showNewHighscore = false;
		// A missing key reads as 0, so any positive first score is new. An equal score does not
		// count as a new highscore.
		int previousScore = PlayerPrefs.GetInt (playerPrefsHighscore);
		if (previousScore < currentScore) {
			// New highscore made, show !NEW HighScore text when ShowPanel called
			showNewHighscore = true;
			PlayerPrefs.SetInt (playerPrefsHighscore, currentScore);
		}
	}

	/// <summary>
	/// Show this panel!
	/// </summary>
	public void ShowPanel() 
	{
		// Trophies show only for a new highscore and are hidden otherwise.
		if (showNewHighscore) {
			
			_imgLeftTrophy.gameObject.SetActive (true);
			_imgRightTrophy.gameObject.SetActive (true);
			_txtBestScore.text = "New highscore!";

			_newHighscoreSound.Play();
			return;
		}

		// Else
		_imgLeftTrophy.gameObject.SetActive (false);
		_imgRightTrophy.gameObject.SetActive (false);
		// Shows the stored best, which is unchanged when this game scored lower.
		_txtBestScore.text = string.Format ("Best  score\n{0}", PlayerPrefs.GetInt (playerPrefsHighscore));
	}
}
