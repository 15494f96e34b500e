// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ISocialPlatform (Unity 4.6).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            Engine.OnReset += () => active = null;
        }

        // Until a platform is activated, a local one that has no leaderboards answers.
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        class LocalPlatform : ISocialPlatform
        {
            public void ReportScore(long score, string board, Action<bool> callback)
            {
                Debug.Log("Social (local): ReportScore " + score + " to '" + board + "' refused: no platform active");
                if (callback != null)
                    callback(false);
            }

            public void ShowLeaderboardUI()
            {
                Debug.Log("Social (local): ShowLeaderboardUI refused: no platform active");
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only two members. Unity's ISocialPlatform also declares localUser, LoadScores,
    /// ReportProgress, the achievement calls and more.
    /// </summary>
    public interface ISocialPlatform
    {
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}
