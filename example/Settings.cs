// Settings for the stand-ins, from options or environment variables (GAME_SIGNIN, GAME_FACEBOOK,
// GAME_FRIENDS, GAME_ADS, GAME_DATA_PATH, GAME_OFFLINE, GAME_DEBUG, GAME_SEED).
using System;
using System.Collections.Generic;
using Facebook;
using GooglePlayGames;
using SponsorPay;
using UnityEngine;

namespace Example
{
    public static class Settings
    {
        /// <summary>
        /// Reads each GAME_ variable once, in the order listed, and applies only those set to a
        /// non-empty value; an unset or empty variable leaves its setting as it was.
        /// </summary>
        public static void FromEnvironment()
        {
            foreach (string key in new[] { "signin", "facebook", "friends", "ads", "data", "offline", "debug", "seed" })
            {
                // Every key is upper-cased except "data", which is read from GAME_DATA_PATH, so
                // GAME_DATA is never read.
                string v = Environment.GetEnvironmentVariable("GAME_" + (key == "data" ? "DATA_PATH" : key.ToUpperInvariant()));
                if (!string.IsNullOrEmpty(v)) Apply(key, v);
            }
        }

        public static void Apply(string key, string value)
        {
            // Only these four exact, case-sensitive strings count as true; anything else, such as
            // "Yes" or "0", gives false.
            bool yes = value == "1" || value == "ok" || value == "yes" || value == "true";
            switch (key)
            {
                case "signin": PlayGamesPlatform.SignInSucceeds = yes; break;
                case "facebook": FB.LoginSucceeds = yes; break;
                // Uses the raw value rather than yes, so "a,,b" gives the two recipients a and b.
                case "friends": FB.Recipients = new List<string>(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)); break;
                case "ads": SponsorPayPlugin.AdsAvailable = yes; break;
                case "data": Application.persistentDataPath = value; break;
                // Inverted: offline=1 makes the internet unreachable.
                case "offline": Engine.InternetReachable = !yes; break;
                case "debug": Engine.DebugBuild = yes; break;
                // int.Parse throws on text that is not an integer, such as "abc".
                case "seed": UnityEngine.Random.seed = int.Parse(value); break;
                default: Debug.LogWarning("host: unknown option " + key); break;
            }
        }
    }
}
