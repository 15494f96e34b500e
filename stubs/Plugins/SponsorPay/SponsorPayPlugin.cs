// Stand-in for the SponsorPay Unity plugin: SponsorPayPlugin, its event delegates and SPLogLevel.
using UnityEngine;

namespace SponsorPay
{
    public delegate void NativeExceptionReceivedHandler(string message);
    public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
    public delegate void BrandEngageRequestErrorReceivedHandler(string message);
    public delegate void BrandEngageResultHandler(string message);
    public delegate void InterstitialRequestResponseReceivedHandler(bool adsAvailable);
    public delegate void InterstitialRequestErrorReceivedHandler(string message);
    public delegate void InterstitialStatusCloseHandler(string closeReason);
    public delegate void InterstitialStatusErrorHandler(string message);

    public enum SPLogLevel
    {
        Verbose,
        Off
    }

    // Answers every request at once through its events, as the native SDK would later.
    public class SponsorPayPlugin
    {
        // Setting: whether the ad network has a rewarded video and an interstitial to show.
        public static bool AdsAvailable = false;

        public event NativeExceptionReceivedHandler OnNativeExceptionReceived;
        public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
        public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
        public event BrandEngageResultHandler OnBrandEngageResultReceived;
        public event InterstitialRequestResponseReceivedHandler OnInterstitialRequestResponseReceived;
        public event InterstitialRequestErrorReceivedHandler OnInterstitialRequestErrorReceived;
        public event InterstitialStatusCloseHandler OnInterstitialStatusCloseReceived;
        public event InterstitialStatusErrorHandler OnInterstitialStatusErrorReceived;

        bool started, videoReady, interstitialReady;

        /// <summary>
        /// Only logs; the plugin passes this setting on to the native SDK.
        /// </summary>
        public void EnableLogging(bool shouldEnableLogging)
        {
            Debug.Log("SponsorPay: EnableLogging " + shouldEnableLogging);
        }

        public void SetLogLevel(SPLogLevel logLevel)
        {
            Debug.Log("SponsorPay: SetLogLevel " + logLevel);
        }

        /// <summary>
        /// securityToken is not used here, while the plugin hands it to the native SDK.
        /// </summary>
        public void Start(string appId, string userId, string securityToken)
        {
            Debug.Log("SponsorPay: Start app " + appId + " user " + userId);
            started = true;
        }

        /// <summary>
        /// The currency, queryVCS and placement arguments are ignored here; the plugin passes them
        /// on with the native request.
        /// </summary>
        public void RequestBrandEngageOffers(string currencyName, string currencyId, bool queryVCS, string placementId, string rewardedVideoPlacementId)
        {
            string error = RequestError();
            Debug.Log("SponsorPay: RequestBrandEngageOffers -> " + (error ?? (AdsAvailable ? "offers available" : "no offers")));
            if (error != null)
            {
                if (started && OnBrandEngageRequestErrorReceived != null)
                    OnBrandEngageRequestErrorReceived(error);
                return;
            }
            videoReady = AdsAvailable;
            if (OnBrandEngageRequestResponseReceived != null)
                OnBrandEngageRequestResponseReceived(videoReady);
        }

        // The video plays to its end, unless no offer was received.
        public void StartBrandEngage()
        {
            string result = videoReady ? "CLOSE_FINISHED" : "ERROR";
            videoReady = false;
            Debug.Log("SponsorPay: StartBrandEngage -> " + result);
            if (OnBrandEngageResultReceived != null)
                OnBrandEngageResultReceived(result);
        }

        public void RequestInterstitialAds()
        {
            string error = RequestError();
            Debug.Log("SponsorPay: RequestInterstitialAds -> " + (error ?? (AdsAvailable ? "ad available" : "no ad")));
            if (error != null)
            {
                if (started && OnInterstitialRequestErrorReceived != null)
                    OnInterstitialRequestErrorReceived(error);
                return;
            }
            interstitialReady = AdsAvailable;
            if (OnInterstitialRequestResponseReceived != null)
                OnInterstitialRequestResponseReceived(interstitialReady);
        }

        // A request before Start makes the native SDK throw; without a network the request fails.
        string RequestError()
        {
            if (!started)
            {
                if (OnNativeExceptionReceived != null)
                    OnNativeExceptionReceived("The SDK must be started before a request");
                return "SDK not started";
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return "No network connection";
            return null;
        }

        // The ad is shown and the player closes it, unless no ad was received.
        public void ShowInterstitialAd()
        {
            bool shown = interstitialReady;
            interstitialReady = false;
            Debug.Log("SponsorPay: ShowInterstitialAd -> " + (shown ? "shown, closed by the player" : "error: no ad"));
            if (shown)
            {
                if (OnInterstitialStatusCloseReceived != null)
                    OnInterstitialStatusCloseReceived("USER_CLOSED_AD");
            }
            else if (OnInterstitialStatusErrorReceived != null)
                OnInterstitialStatusErrorReceived("No interstitial ad to show");
        }
    }
}
