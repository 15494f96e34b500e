// Stand-in for the Google Play Games plugin's GooglePlayGames.PlayGamesPlatform.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Setting: whether a sign-in succeeds (the player accepts and the service answers).
        public static bool SignInSucceeds = true;

        static PlayGamesPlatform instance;

        // Record: the best score reported to each leaderboard id in this session.
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        bool authenticated;

        static PlayGamesPlatform()
        {
            Engine.OnReset += () => instance = null;
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform: Activate");
            Social.Active = Instance;
        }

        /// <summary>
        /// Answers at once, calling the callback before returning; the plugin answers only after
        /// its sign-in flow ends.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            authenticated = SignInSucceeds;
            Debug.Log("PlayGamesPlatform: Authenticate" + (silent ? " (silent)" : "") + " -> " + (authenticated ? "signed in" : "failed"));
            if (callback != null)
                callback(authenticated);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform: SignOut");
            authenticated = false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!Scores.TryGetValue(board, out best) || score > best)
                    Scores[board] = score;
            }
            Debug.Log("PlayGamesPlatform: ReportScore " + score + " to '" + board + "' -> " + (ok ? "sent" : "refused"));
            if (callback != null)
                callback(ok);
        }

        /// <summary>
        /// Only logs here; the plugin opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform: ShowLeaderboardUI (all leaderboards)" + (authenticated ? "" : " refused: not signed in"));
        }

        public void ShowLeaderboardUI(string board)
        {
            Debug.Log("PlayGamesPlatform: ShowLeaderboardUI '" + board + "'" + (authenticated ? "" : " refused: not signed in"));
        }
    }
}
