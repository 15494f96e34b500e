using UnityEngine;
using GooglePlayGames;

#if UNITY_IPHONE
using UnityEngine.SocialPlatforms;
#endif

public static class Platform {
    public static bool IsSignedIn { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }

    public static void Authenticate(System.Action<bool> callback, bool isSilent)
    {
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(callback, isSilent);
    }

    public static bool SignOut()
    {
        if (IsSignedIn)
        {
            Debug.Log("Signing out");
            ((PlayGamesPlatform)Social.Active).SignOut();
            return true;
        }
        return false;
    }

}
