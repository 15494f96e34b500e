using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	public SpriteRenderer _logo;

	private bool authenticationComplete;
	private bool willAttemptAuthentication;
	
	void Start()
	{
		// Allow the Appsflyer game start tracking event to fire again
		// as the player has started a new game (Appsflyer currently has a bug that tracks the "launch app" event
		// if the game was started and then moved into the background
		PlayerPrefs.SetInt("AF_WILL_TRIGGER_GAMESTARTED", 1);
		
		// If the user is checking this game version for the first time, they might not be signed in to a platform
		// yet - we will then attempt to sign them in now
		if (PlayerPrefs.GetInt("LogIntoPlatform") == 1 || Application.internetReachability == NetworkReachability.NotReachable)
		{
			willAttemptAuthentication = false;
		}
		else
		{
			willAttemptAuthentication = true;
		}
			
		StartCoroutine(ShowSplashScreen());
		
		// Start new game.
		GA.Game_Started();
	}
	
	private IEnumerator ShowSplashScreen()
	{
		if(willAttemptAuthentication)
			Platform.Authenticate(ProcessAuthentication, true);
			
		// Waits 1 s, then fades the logo's alpha from 1 to 0 over 2 s; at 0.5 s into the fade the
		// alpha is 0.75.
		yield return new WaitForSeconds(1);
		
		float timeCounter = 0f;
		float timeDuration = 2.0f;
		while (timeCounter < timeDuration)
		{
			timeCounter += Time.deltaTime;
			_logo.color = new Color(1,1,1,1 - (timeCounter / timeDuration));
			yield return new WaitForEndOfFrame();
		}
	
		// Sign-in may still be pending here, so the next level waits for the callback.
		if (willAttemptAuthentication)
		{
			Device.ShowActivityIndicator();
			StartCoroutine(StartGame());
		}
		else
		{
			LoadLevel();
		}
	}

    
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("User authenticated successfully");
        }
        else
        {
            Debug.Log("User failed to authenticate");
        }
        // The flag lets StartGame continue whether sign-in succeeded or failed.
        authenticationComplete = true;

        if (!Platform.IsSignedIn)
        {
            // A player left signed out is not asked again on later launches.
            PlayerPrefs.SetInt("LogIntoPlatform", 1);
        }
    }

	private IEnumerator StartGame()
	{
		while (!authenticationComplete)
		{
			yield return new WaitForSeconds(0.25f);
		}
		Device.HideActivityIndicator();
		LoadLevel();
	}
	
	private void LoadLevel()
	{
		// Loads the next scene in build order.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
