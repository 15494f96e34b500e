// Base for the tests: a fresh world per test, with a fresh data folder and the stand-ins' default settings.
using System;
using System.IO;
using Example;
using Facebook;
using GooglePlayGames;
using SponsorPay;
using UnityEngine;

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            PlayGamesPlatform.SignInSucceeds = true;
            FB.LoginSucceeds = true;
            FB.Recipients.Clear();
            SponsorPayPlugin.AdsAvailable = false;
            Engine.InternetReachable = true;
            Engine.DebugBuild = false;
            UnityEngine.Random.seed = 1;
            // A fresh launch: the settings store singleton is made again for the new data folder.
            typeof(DataManager).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Starts the game at a scene (null: the loading scene) and runs the given seconds.</summary>
        protected static void Start(string scene, float seconds = 0.1f)
        {
            Host.Start(scene);
            Host.Run(seconds);
        }

        protected static void Run(float seconds) { Host.Run(seconds); }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
