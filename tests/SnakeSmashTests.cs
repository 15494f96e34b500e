// SnakeSmash (W01C01, issue 6): the jobs as a player plays them, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameAnalyticsSDK;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SnakeSmashTests : GameTest
    {
        private Challenge01 level;
        private SpawnpointManager spawns;

        /// <summary>Loads W01C01 (tutorial already seen) and presses Start once it shows.</summary>
        private void StartLevel()
        {
            Host.Start("W01C01");
            PlayerPrefs.SetInt("SnakeSmashPlayed", 1);
            Run(1.5f);
            Assert.True(Host.Click("Start"));
            level = UnityEngine.Object.FindObjectOfType<Challenge01>();
            spawns = UnityEngine.Object.FindObjectOfType<SpawnpointManager>();
            Run(0.02f);
        }

        private static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

        private static void TapObject(string name) { Vector3 p = Host.ScreenOf(name); Host.Tap(p.x, p.y); }

        private static void DragPhero(float dx, float dy) { Vector3 p = Host.ScreenOf("Phero"); Host.Drag(p.x, p.y, p.x + dx, p.y + dy); }

        private static void Until(Func<bool> done, float seconds)
        {
            for (float end = Time.realtimeSinceStartup + seconds; !done() && Time.realtimeSinceStartup < end; ) Host.Frame();
            Assert.True(done());
        }

        /// <summary>Bands on both poles, then a pull left and up: the shot flies into the right-hand well.</summary>
        private static void FlingIntoRightWell()
        {
            TapObject("Pole1");
            Run(0.5f);
            TapObject("Pole2");
            Run(1f);
            DragPhero(-150f, 30f);
            Run(1.5f);
        }

        private static IEnumerable<GameObject> Creatures()
        {
            return UnityEngine.Object.FindObjectsOfType<Collider>().Select(c => c.gameObject)
                .Where(g => g.layer == LayerMask.NameToLayer("Enemies") && g.activeInHierarchy);
        }

        [Fact]
        public void StartCountsDownFromFifteenSpawnsAfterASecondAndEndsAtZero()
        {
            StartLevel();
            Assert.Equal("00:15", Text("Countdown"));
            Assert.All(UnityEngine.Object.FindObjectsOfType<GravityWell>(), w => Assert.True(w.IsActivated));
            Assert.Empty(Creatures());
            Run(1.03f);
            Assert.Equal("00:14", Text("Countdown"));
            Assert.NotEmpty(Creatures());

            Run(10.9f);
            Assert.Equal("00:04", Text("Countdown"));
            Assert.False(level._tick.isPlaying);
            Run(0.3f);
            Assert.Equal("00:03", Text("Countdown"));
            Assert.True(level._tick.isPlaying);
            Color flash = GameObject.Find("Countdown").GetComponent<Text>().canvasRenderer.GetColor();
            Assert.True(flash.r > 0.9f && flash.g < 0.7f && flash.b < 0.7f, "countdown flashes red: " + flash);
            Run(3f);
            Assert.True(GameObject.Find("GameOver") != null, "game over at 00:00");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
