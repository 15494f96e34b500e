/*
 * Wraps the SponsorPay plugin to show rewarded videos and interstitial ads, and reports each
 * outcome through a callback the caller supplies. Init starts a coroutine that waits for the
 * plugin, starts it with a per-device user id and subscribes the result handlers. Showing an ad
 * stores the callback and sends a request. The plugin's events then either show the ad or call the
 * callback with false and a reason. The show methods need Init to have finished, because the
 * plugin field stays null until then.
 */
using System;
using System.Collections;
using SponsorPay;
using UnityEngine;

public class AdvertManager : MonoBehaviour
{
	private const string APP_ID = "YOUR_APP_ID";
	private const string SECURITY_TOKEN = "YOUR_SECURITY_TOKEN"; // SecurityToken for app
	
	/// <summary>
	/// There is one pending callback per ad type, so a new request replaces the previous one and
	/// overlapping requests report only to the latest caller.
	/// </summary>
	private Action<bool, string> _OnRewardedVideosAdDone;
	private Action<bool, string> _OnInterstitialAdDone;

	private SponsorPayPlugin _sponsorPayPlugin;

	// Rewardable Videos:
	private string _placementId = "1";

	// Sponsor Pay:
	private string userId = "test_user_id_1";
	private string _currencyName = "Elixir Of Life";
	private string _currencyId = "elixir_of_life";
		
	public void Init()
	{
		Debug.Log("AdvertManager.Init() -- Started");
		StartCoroutine(InitCoroutine());
	}

	private IEnumerator InitCoroutine()
	{
		// The plugin instance may not exist yet, so it is polled every 0.25 seconds until it does.
		while (_sponsorPayPlugin == null)
		{
			_sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

			yield return new WaitForSeconds(0.25f);
		}

		_sponsorPayPlugin.EnableLogging(true);

		if (Debug.isDebugBuild)
		{
			_sponsorPayPlugin.SetLogLevel(SPLogLevel.Verbose);
		}
		else
		{
			_sponsorPayPlugin.SetLogLevel(SPLogLevel.Off);

		}

		// The plugin is started with the stored id, so the same device keeps one id across
		// launches.
		userId = GetOrSetRandomId();
		_sponsorPayPlugin.Start(APP_ID, userId, SECURITY_TOKEN);

		_sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;

		_sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		_sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
		_sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;

		_sponsorPayPlugin.OnInterstitialRequestResponseReceived += OnSPInterstitialResponseReceived;
		_sponsorPayPlugin.OnInterstitialRequestErrorReceived += OnSPInterstitialErrorReceived;
		_sponsorPayPlugin.OnInterstitialStatusCloseReceived += OnSPInterstitialStatusCloseReceived;
		_sponsorPayPlugin.OnInterstitialStatusErrorReceived += OnSPInterstitialStatusErrorReceived;

		Debug.Log("AdvertManager.Init() -- Ready!");
	}

	private string GetOrSetRandomId()
	{
		if (PlayerPrefs.HasKey("UserID"))
		{
			return PlayerPrefs.GetString("UserID");
		}

		string characters = string.Empty;

		// Builds 32 characters, each from Random.Range(97, 123), whose integer upper bound is
		// exclusive, giving lowercase a to z.
		for(;characters.Length < 32;)
		{
			characters += (char)UnityEngine.Random.Range(97, 123);
		}
		
		// Saved so that later calls return this id instead of making a new one.
		PlayerPrefs.SetString("UserID", characters);

		return characters;
	}

	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.Log(string.Format("OnNativeExceptionReceivedFromSDK Message: {0}", message));
	}
			
	#region RewardableVideos
	
	#region Rewardable Videos:
		
	public void SPShowRewardedVideo(Action<bool, string> onDone)
	{
		_OnRewardedVideosAdDone = onDone;
		_sponsorPayPlugin.RequestBrandEngageOffers(null, _currencyName, false, _currencyId, _placementId);
	}

	private void OnSPBrandEngageResponseReceived(bool offersAvailable)
	{				
		if (offersAvailable)
		{
			Debug.Log("Rewarded Videos: Offers available!");
			_sponsorPayPlugin.StartBrandEngage();
		}
		else
		{
			Debug.Log("Rewarded Videos: Video NOT available!");
			// With no offer the video never starts, so the caller is told false here.
			_OnRewardedVideosAdDone(false, "Rewarded Videos: Video NOT available!");
		}
	}

	public void OnSPBrandEngageErrorReceived(string message)
	{
		Debug.Log("Rewarded Videos: Error receiving Video. Message: " + message);
		_OnRewardedVideosAdDone(false, "Rewarded Videos: Error receiving Video. Message: " + message);
	}
	
	public void OnMBEResultReceived(string message)
	{
		Debug.Log("Rewarded Videos: OnMBEResultReceived Message: " + message);
		
		// Counted as shown for every result message, including aborts and errors.
		GA.Adverts_RewardedVideo_Shown();

		// Only a finished video earns true. An abort or error gives false, and any other message
		// calls no callback.
		if (message == "CLOSE_FINISHED")
		{
			_OnRewardedVideosAdDone(true, message);
		}
		else if (message == "CLOSE_ABORTED" || message == "ERROR")
		{
			_OnRewardedVideosAdDone(false, message);
		}
	}
	
	#endregion
	
	#endregion
	
	#region Interstitial Ads
	
	public void SPShowInterstitialAd (Action<bool, string> onDone)
	{
		_OnInterstitialAdDone = onDone;
		_sponsorPayPlugin.RequestInterstitialAds ();
	}

	public void OnSPInterstitialResponseReceived (bool adsAvailable)
	{
		if (adsAvailable)
		{
			Debug.Log("Interstitial Ad: Ad available. Showing Ad.");
			_sponsorPayPlugin.ShowInterstitialAd ();
		}
		else
		{
			Debug.Log("Interstitial Ad: Ad NOT available!");
			_OnInterstitialAdDone (false, "Interstitial Ad: Ad NOT available!");
		}
	}

	public void OnSPInterstitialErrorReceived (string message)
	{
		Debug.Log("Interstitial Ad: Error receiving Ad. Message: " + message);
		_OnInterstitialAdDone(false, "Interstitial Ad: Error receiving Ad. Message: " + message);
	}

	public void OnSPInterstitialStatusCloseReceived (string closeReason)
	{
		Debug.Log("Interstitial Ads: Ad Closed. Reason: " + closeReason);
		// A close counts as success whatever reason is given.
		_OnInterstitialAdDone(true, "Interstitial Ads: Ad Closed. Reason: " + closeReason);
	}

	public void OnSPInterstitialStatusErrorReceived (string message)
	{
		Debug.Log("Interstitial Ad: Error showing the Ad. Message: " + message);
		_OnInterstitialAdDone(false, "Interstitial Ad: Error showing the Ad. Message: " + message);
	}
	
	#endregion
}
