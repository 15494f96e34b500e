/*
 * Draws two debug buttons that request an interstitial ad or a rewarded video from the advert
 * manager, counting presses and logging each request and the result of its callback.
 */
using UnityEngine;

public class TestAdvertsWelvetia : MonoBehaviour {

	/// <summary>
	/// The counters only number the log lines, so each request can be matched to its callback.
	/// </summary>
	int interstitialAdCounter = 0;
	int rewardedVideoCounter = 0;


	protected void OnGUI () {

		// Buttons are 200 by 100 at x 10, y 150 and y 300.
		if ( GUI.Button( new Rect( 10, 150, 200, 100 ), "SPShowInterstitialAd" ) )
		{
			interstitialAdCounter++;
			Debug.Log("---------- ---------- SPShowInterstitialAd >>>>> " + interstitialAdCounter + " <<<<< ---------- ----------");


			GameManager.Instance.AdvertManager.SPShowInterstitialAd(OnDoneInterstitial);
		}
		if ( GUI.Button( new Rect( 10, 300, 200, 100 ), "SPShowRewardedVideo" ) )
		{
			rewardedVideoCounter++;
			Debug.Log("---------- ---------- SPShowRewardedVideo >>>>> " + rewardedVideoCounter + " <<<<< ---------- ----------");


			GameManager.Instance.AdvertManager.SPShowRewardedVideo(OnDoneRewardedVideo);
		}
	} // OnGUI

	void OnDoneInterstitial(bool completedSuccessfully, string info)
	{
		Debug.Log("OnDoneInterstitial: " + completedSuccessfully + " ... " + "Info: " + info);
	}

	void OnDoneRewardedVideo(bool completedSuccessfully, string info)
	{
		Debug.Log("OnDoneRewardedVideo: " + completedSuccessfully + " ... " + "Info: " + info);
	}
}
