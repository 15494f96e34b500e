/*
 * Posts score messages to the Facebook wall and opens a friend-invite request dialog, reporting
 * each outcome back to the caller through stored actions. Both WallFeed overloads hand the dialog
 * to FB.Feed with Callback, which runs the stored wall-feed action only for a response with no
 * error whose text contains "id". AppRequestAsFriendSelector builds its options from the
 * FriendSelector fields and answers through AppRequestCallback, which passes on the number of
 * recipients listed in the response. Each action field holds only the latest caller's action, so a
 * new call replaces one that has not been answered yet.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Facebook;
using System.Text.RegularExpressions;
using JsonFx.Json;

public class FacebookHandler
{
    const string FACEBOOK_WALL_FEED_URL = "http://game.example/challenges/";
    const string FACEBOOK_WALL_FEED_IMAGE_URL = "http://studio.example/wp-content/uploads/2015/08/BMchallengesIcon-320.png";

    /// <summary>
    /// Set by AppRequestAsFriendSelector and called from AppRequestCallback with the number of
    /// invited recipients.
    /// </summary>
    private Action<int> _onFriendRequestDone;
    /// <summary>
    /// Set by every WallFeed call, and set to null when no action is passed, so only the most
    /// recent post can trigger it.
    /// </summary>
    private Action _onWallFeedDone;

    private string FriendSelectorTitle = "Bungee Mummy: Challenges";
    private string FriendSelectorMessage = "Check out Bungee Mummy: Challenges!";
    /// <summary>
    /// Parsed into the filters list in AppRequestAsFriendSelector; a string that fails to parse
    /// makes that method throw before the dialog opens.
    /// </summary>
    private string FriendSelectorFilters = "[\"app_users\"]";
    private string FriendSelectorData = "{}";
    /// <summary>
    /// Empty means no exclusions; otherwise the string is split on commas, so "a,b" is sent as two
    /// ids.
    /// </summary>
    private string FriendSelectorExcludeIds = String.Empty;
    /// <summary>
    /// Empty leaves the recipient limit unset; a value that is not a number is logged and also
    /// leaves it unset.
    /// </summary>
    private string FriendSelectorMax = String.Empty;

    /// <summary>
    /// Each template takes the score as {0} and the spaced level name as {1}.
    /// </summary>
    private string[] _facebookMessages = new string[]
    {
        "I just got {0} points in {1}. Good luck beating that!",
        "Say “highscore” again. I dare you. I double dare you. I got {0} points in {1}!",
        "Right now, YOUR competition is training, and winning! I got {0} points in {1}!",
        "Can you handle the Challenge? I got {0} points in {1}.",
        "Think you can beat me? I got {0} points in {1}.",
        "Bow down to the King of your town. {0} points in {1}!",
        "This crown belongs to me. The true King of {1}. {0} points.",
        "You are no match for me and my {0} points in {1}!",
        "All hail me! The new king of {1} with {0} points.",
        "Some records aren't meant to be broken... I just got {0} points in {1}!",
        "Feast on this score of {0} points in {1}! Are you hungry enough to beat me?"
    };

    public bool IsLockedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public void PostRandomFacebookMessage(int finalScore, LevelName level)
    {
        // Random.Range with integer bounds excludes the upper bound, so any index from 0 to Length
        // - 1 can be picked.
        string selectedMessage = _facebookMessages[UnityEngine.Random.Range(0, _facebookMessages.Length)];
        // The regex puts a space before each capital letter that does not start a word, so a level
        // named DesertTemple shows as Desert Temple. No success action is passed, which clears any
        // earlier wall-feed action.
        WallFeed(String.Format(selectedMessage, finalScore, Regex.Replace(level.ToString(), "(\\B[A-Z])", " $1")), FACEBOOK_WALL_FEED_IMAGE_URL);
    }

    /// <summary>
    /// Uses fixed link and caption text; the picture falls back to the default image only when the
    /// argument is omitted, not when an empty string is passed.
    /// </summary>
    public void WallFeed(string feedDescription, string feedPicture = FACEBOOK_WALL_FEED_IMAGE_URL, Action onSuccess = null)
    {
        _onWallFeedDone = onSuccess;

        Dictionary<string, string[]> feedProperties = null;
        FB.Feed(
            placeId: string.Empty,
            link: "game.example/challenges/",
            linkName: FriendSelectorTitle,
            linkCaption: "game.example/challenges/",
            linkDescription: feedDescription,
            picture: feedPicture,
            mediaSource: string.Empty,
            actionName: string.Empty,
            actionLink: string.Empty,
            reference: string.Empty,
            properties: feedProperties,
            callback: Callback);
    }

    /// <summary>
    /// Unlike the shorter overload, a null or empty link or picture is replaced with the default,
    /// while title, caption and description are passed on as given.
    /// </summary>
    public void WallFeed(string feedURL, string feedTitleName, string feedCaption, string feedDescription, string feedPicture, Action onSuccess)
    {
        _onWallFeedDone = onSuccess;

        Dictionary<string, string[]> feedProperties = null;

        if(string.IsNullOrEmpty(feedURL))
        {
            feedURL = FACEBOOK_WALL_FEED_URL;
        }

        if(string.IsNullOrEmpty(feedPicture))
        {
            feedPicture = FACEBOOK_WALL_FEED_IMAGE_URL;
        }

        FB.Feed(
            placeId: string.Empty,
            link: feedURL,
            linkName: feedTitleName,
            linkCaption: feedCaption,
            linkDescription: feedDescription,
            picture: feedPicture,
            mediaSource: string.Empty,
            actionName: string.Empty,
            actionLink: string.Empty,
            reference: string.Empty,
            properties: feedProperties,
            callback: Callback);
    }

    public void AppRequestAsFriendSelector(Action<int> friendInvites)
    {
        _onFriendRequestDone = friendInvites;

        int? maxRecipients = null;
        // A parse failure is logged and maxRecipients stays null, so the dialog opens with no
        // limit.
        if(FriendSelectorMax != String.Empty)
        {
            try
            {
                maxRecipients = int.Parse(FriendSelectorMax);
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }

        string[] excludeIds = (FriendSelectorExcludeIds == String.Empty) ? null : FriendSelectorExcludeIds.Split(',');
        List<object> filters = null;

        if(!String.IsNullOrEmpty(FriendSelectorFilters))
        {
            try
            {
                filters = Facebook.MiniJSON.Json.Deserialize(FriendSelectorFilters) as List<object>;
            }
            catch
            {
                // Any parse error is turned into a plain exception, so FB.AppRequest is not
                // reached.
                throw new Exception("JSON Parse error");
            }
        }

        FB.AppRequest(
            message: FriendSelectorMessage,
            filters: filters,
            excludeIds: excludeIds,
            maxRecipients: maxRecipients,
            data: FriendSelectorData,
            title: FriendSelectorTitle,
            callback: AppRequestCallback
        );
    }

    /// <summary>
    /// Serves both WallFeed overloads; an error, a texture or an empty response is only logged and
    /// the wall-feed action does not run.
    /// </summary>
    void Callback(FBResult result)
    {
        if(!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError(string.Format("Error Response: {0}", result.Error));
        }
        else if(!string.IsNullOrEmpty(result.Text))
        {
            Debug.Log(string.Format("Success Response: {0}", result.Text));

            //Check if had post
            if(result.Text.Contains("id") && _onWallFeedDone != null)
            {
                _onWallFeedDone();
            }
        }
        else if(result.Texture != null)
        {
            Debug.Log(string.Format("Success Response: texture {0}", result.Texture));
        }
        else
        {
            Debug.Log(string.Format("Empty Response"));
        }
    }

    /// <summary>
    /// Only a response with no error and non-empty text reaches the invite action; every other case
    /// is just logged.
    /// </summary>
    void AppRequestCallback(FBResult result)
    {
        if(!String.IsNullOrEmpty(result.Error))
        {
            Debug.LogError(String.Format("Error Response: {0}", result.Error));
        }
        else if(!String.IsNullOrEmpty(result.Text))
        {
            Debug.Log(String.Format("Success Response: {0}", result.Text));

            JsonReader reader = new JsonReader(result.Text);
            // JsonFx fills AppRequestInvites by matching the response's request and to members by
            // name.
            AppRequestInvites invites = reader.Deserialize<AppRequestInvites>();

            int invitesCount = invites.to.Count; // number of selected friends

            if(_onFriendRequestDone != null)
            {
                _onFriendRequestDone(invitesCount);
            }
        }
        else if(result.Texture != null)
        {
            Debug.Log(String.Format("Success Response: texture {0}", result.Texture));
        }
        else
        {
            Debug.Log(String.Format("Empty Response"));
        }
    }

    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// Response shape for an app request; the to list holds one entry per selected friend, and its
    /// count is what the caller receives.
    /// </summary>
    private class AppRequestInvites
    {
        public String request { get; set; }
        public List<String> to { get; set; }
    }
}
