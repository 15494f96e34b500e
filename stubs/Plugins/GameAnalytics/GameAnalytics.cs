// Stand-in for the GameAnalytics SDK for Unity: GameAnalytics, GA_Progression and GA_Debug.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Record: each event sent, in order, as "design <id>", "design <id> <value>",
        // "progression <status>:<p1>:<p2>" or "error <severity> <message>".
        public static readonly List<string> Events = new List<string>();

        static GameAnalytics()
        {
            Engine.OnReset += () => Events.Clear();
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send("design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, string progression02)
        {
            Send("progression " + status.ToString().Substring("GAProgressionStatus".Length) + ":" + progression01 + ":" + progression02);
        }

        internal static void Send(string e)
        {
            Events.Add(e);
            Debug.Log("GameAnalytics: " + e);
        }
    }

    public class GA_Progression
    {
        public enum GAProgressionStatus
        {
            GAProgressionStatusStart = 1,
            GAProgressionStatusComplete = 2
        }
    }

    public static class GA_Debug
    {
        // Like the SDK, plain log messages are not sent; warnings, errors and exceptions become
        // error events. (This is called from the log callback, so it cannot print plain logs.)
        public static void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (type != LogType.Log)
                GameAnalytics.Send("error " + type + " " + logString);
        }
    }
}
