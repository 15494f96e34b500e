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
        /// <summary>
        /// Set by StartLevel and shared by the assertions of the test that called it.
        /// </summary>
        private Challenge01 level;
        private SpawnpointManager spawns;

        /// <summary>Loads W01C01 (tutorial already seen) and presses Start once it shows.</summary>
        private void StartLevel()
        {
            Host.Start("W01C01");
            PlayerPrefs.SetInt("SnakeSmashPlayed", 1);
            // Click is asserted true, so a Start button that has not appeared after 1.5 seconds
            // fails the test here rather than at a later assertion.
            Run(1.5f);
            Assert.True(Host.Click("Start"));
            level = UnityEngine.Object.FindObjectOfType<Challenge01>();
            spawns = UnityEngine.Object.FindObjectOfType<SpawnpointManager>();
            // A short run lets Start take effect before any test reads the countdown or the
            // spawns.
            Run(0.02f);
        }

        private static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

        private static void TapObject(string name) { Vector3 p = Host.ScreenOf(name); Host.Tap(p.x, p.y); }

        private static void DragPhero(float dx, float dy) { Vector3 p = Host.ScreenOf("Phero"); Host.Drag(p.x, p.y, p.x + dx, p.y + dy); }

        private static void Until(Func<bool> done, float seconds)
        {
            // The limit is wall-clock time (realtimeSinceStartup), not game time, and frames are
            // pumped until done holds or the budget runs out.
            for (float end = Time.realtimeSinceStartup + seconds; !done() && Time.realtimeSinceStartup < end; ) Host.Frame();
            // Checking done once more turns a timeout into a failure.
            Assert.True(done());
        }

        /// <summary>Bands on both poles, then a pull left and up: the shot flies into the right-hand well.</summary>
        private static void FlingIntoRightWell()
        {
            Run(1f);
            TapObject("Pole1");
            Run(0.5f);
            TapObject("Pole2");
            Run(1f);
            DragPhero(-150f, 30f);
            Run(2.5f);
        }

        private static IEnumerable<GameObject> Creatures()
        {
            // An object with several colliders is yielded once per collider, because there is no
            // Distinct.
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
            // After 1.03 seconds the countdown has dropped one second and creatures exist, so
            // spawning begins about one second after Start.
            Run(1.03f);
            Assert.Equal("00:14", Text("Countdown"));
            Assert.NotEmpty(Creatures());

            Run(10.9f);
            Assert.Equal("00:04", Text("Countdown"));
            // At 00:04 the tick is still silent; it starts at 00:03 along with a red flash, so
            // only the last three seconds are marked.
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

        /// <summary>
        /// An obelisk counts as showing when any one of its three creature objects is active.
        /// </summary>
        private static bool Shown(ObeliskSpawnPoint o) { return o._snake.activeSelf || o._scorpion.activeSelf || o._geemy.activeSelf; }

        [Fact]
        public void CreaturesShowAtObelisksAndRiseInWellsThatPullThePlayerToo()
        {
            StartLevel();
            FlingIntoRightWell();
            Rigidbody phero = GameObject.Find("Phero").rigidbody;
            // The shot ends held high in the right-hand well with gravity off, which shows the
            // well, not the throw, is carrying the player.
            Assert.InRange(phero.position.x, 31f, 39f);
            Assert.True(phero.position.y > 25f, "pulled up the well: " + phero.position);
            Assert.False(phero.useGravity);
            // Switching the well off and on leaves the drag it gave; with every layer, trigger colliders stay out.
            GravityWell well = GameObject.Find("Well2").GetComponentInChildren<GravityWell>();
            float drag = phero.drag;
            well.enabled = false;
            well.enabled = true;
            Assert.Equal(drag, phero.drag);
            well._activeOn = -1;
            GameObject sensor = new GameObject("Sensor");
            sensor.AddComponent<SphereCollider>().isTrigger = true;
            sensor.AddComponent<Rigidbody>().isKinematic = true;
            sensor.transform.position = well.transform.position;
            Run(0.1f);
            Assert.DoesNotContain(sensor.rigidbody, well._objectsInGravityWell);

            GravityWellCreature rising = null;
            // The assignment inside the lambda keeps the creature that ended the wait, so the next
            // lines can measure its rise.
            Until(() => (rising = UnityEngine.Object.FindObjectOfType<GravityWellCreature>()) != null, 6f);
            float y = rising.transform.position.y;
            Run(0.2f);
            // More than two units in 0.2 seconds, with gravity off, means the well is lifting it.
            Assert.True(rising.transform.position.y > y + 2f, "a well creature rises");
            Assert.False(rising.rigidbody.useGravity);

            ObeliskSpawnPoint[] obelisks = UnityEngine.Object.FindObjectsOfType<ObeliskSpawnPoint>();
            ObeliskSpawnPoint shown = null;
            // Obelisks already showing are left out, because their visible time would be measured
            // only in part.
            List<ObeliskSpawnPoint> hidden = obelisks.Where(o => !Shown(o)).ToList();
            // When none of the hidden set has appeared, the right side refreshes the list and,
            // never being null, keeps the wait going; an obelisk whose creature has just gone
            // joins the candidates on the next frame.
            Until(() => (shown = hidden.FirstOrDefault(Shown)) != null || (hidden = obelisks.Where(o => !Shown(o)).ToList()) == null, 6f);
            float since = Time.time;
            Until(() => !Shown(shown), 3f);
            // Game time from first sight to disappearance must be 1.8 to 2.45 seconds.
            Assert.InRange(Time.time - since, 1.8f, 2.45f);
            // Right after hiding, the point is not available, so it cannot show again at once.
            Assert.False((bool)Build.Get(shown, "isAvailable"), "the point cools down");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SlingingIntoAnObeliskCreatureScoresIt()
        {
            StartLevel();
            ObeliskSpawnPoint target = GameObject.Find("Obelisk2").GetComponent<ObeliskSpawnPoint>();
            Until(() => Shown(target), 12f);
            // Captured before the hit because every expectation below depends on which creature
            // showed.
            CreatureType type = target._currentCreature;
            TapObject("Pole1");
            Run(0.2f);
            TapObject("Pole2");
            Run(0.3f);
            // A shorter pull, down and to the left, is the shot this test relies on to strike
            // Obelisk2.
            DragPhero(-60f, -100f);
            int score = 0, time = 0;
            // Score and time are read before each frame while the creature shows, so afterwards
            // they hold the last values before the hit; 100 frames cap a miss.
            for (int frames = 0; Shown(target) && frames < 100; frames++) { score = level.GetScore(); time = level._timeRemaining; Host.Frame(); }
            bool enemy = type == CreatureType.Snake || type == CreatureType.Scorpion;
            // A snake is worth +1, a scorpion +3 and any Geemy -5.
            int points = type == CreatureType.Snake ? 1 : type == CreatureType.Scorpion ? 3 : -5;
            Assert.Equal(1, type == CreatureType.Snake ? spawns.snakesStaticHit : type == CreatureType.Scorpion ? spawns.scorpionsStaticHit
                : type == CreatureType.Geemy1 ? spawns.geemy1StaticHit : type == CreatureType.Geemy2 ? spawns.geemy2StaticHit : spawns.geemy3StaticHit);
            // Only enemies change the score, but every hit moves the timer; a Geemy leaves the
            // score as it was and takes 5 seconds off.
            Assert.Equal(score + (enemy ? points : 0), level.GetScore());
            Assert.Equal(time + points, level._timeRemaining);
            // The three-section format writes +3 as "+ 3" and -5 as "- 5", because the negative
            // section shows the absolute value.
            Assert.Equal(points.ToString("+ #;- #;0"), target.GetComponentInChildren<Text>().text);
            Assert.All(target._deathEffects, e => Assert.True(e.isPlaying));
            Assert.True(target._audioSources[0].isPlaying);
            // The second audio source plays only for enemies.
            Assert.Equal(enemy, target._audioSources[1].isPlaying);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EachStageScoreMovesOneStageDropsTheSurplusAndRetunesTheSpawns()
        {
            StartLevel();
            Torch torch = UnityEngine.Object.FindObjectOfType<Torch>();
            Color before = torch._flames.startColor;
            Assert.Equal(0, level._currentStage);
            level.IncreaseScore(3);
            Assert.Equal(0, level._currentStage);
            level.IncreaseScore(7);   // stage score 4 + 7 = 11 crosses 5 once; the surplus is dropped
            Assert.Equal(1, level._currentStage);
            Assert.Equal(0, (int)Build.Get(level, "_stageScore"));
            // Reaching stage 1 retunes the level: six scarabs per stage, obelisk timeouts of 1.7
            // to 2.2 seconds and a spawn gap of at least 0.15 seconds.
            Assert.Equal(6, (int)Build.Get(level, "_scarabsPerStage"));
            ObeliskSpawnPoint obelisk = UnityEngine.Object.FindObjectOfType<ObeliskSpawnPoint>();
            Assert.Equal(1.7f, obelisk._timeout.min);
            Assert.Equal(2.2f, obelisk._timeout.max);
            Assert.Equal(0.15f, spawns._spawnFrequency.min);
            // From a stage score of 0, five points leave stage 1 in place and a sixth moves on to
            // stage 2.
            level.IncreaseScore(5);
            Assert.Equal(1, level._currentStage);
            level.IncreaseScore(1);
            Assert.Equal(2, level._currentStage);
            Run(2.1f);
            // About two seconds after the stage change the torch flame has a new colour, and the
            // well effect takes the same one.
            Assert.NotEqual(before, torch._flames.startColor);
            GravityWellSpawnPoint well = UnityEngine.Object.FindObjectOfType<GravityWellSpawnPoint>();
            Assert.Equal(torch._flames.startColor, ((ParticleSystem)Build.Get(well, "_gravityWellEffect")).startColor);
        }

        [Fact]
        public void GameOverStopsTheLevelAndReportsIt()
        {
            StartLevel();
            // Signing in before the run lets the leaderboard score posted at game over be checked
            // below.
            Platform.Authenticate(null, true);
            FlingIntoRightWell();
            // The well keeps holding the player, so well creatures keep hitting until the timer
            // runs out; 40 seconds allows for that.
            Until(() => GameObject.Find("GameOver") != null, 40f);
            int score = level.GetScore();
            Assert.True(score > 0, "well creatures hit the player");
            // Kept so the unchanged text three seconds later shows the timer stopped at game over.
            string countdown = level._UI._txtCountdown.text;
            Assert.Equal(score, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_SNAKE_SMASH"]);
            Assert.Contains("design SS:Finished", GameAnalytics.Events);
            Assert.Contains("design SS:Finished:Score " + score, GameAnalytics.Events);
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("design SS:Finished:TimePlayed "));
            // Each statistic is reported as an event whose name ends with its count.
            Assert.Contains("design SS:Stat:KilledSnakeGravityWell " + spawns.snakeGravityWellHit, GameAnalytics.Events);
            Assert.Contains("design SS:Stat:KilledFriend3Static 0", GameAnalytics.Events);
            Run(0.1f);
            // Creatures are gone 0.1 seconds after game over and none return over the next 3
            // seconds.
            Assert.Empty(Creatures());
            Run(3f);
            Assert.Empty(Creatures());
            Assert.Equal(countdown, level._UI._txtCountdown.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TimerShowsMinutesAndSecondsAndHitsChangeIt()
        {
            StartLevel();
            // 15 seconds plus 60 reads 01:15, so the display carries whole minutes.
            level.AddSecondsToTimer(60);
            Assert.Equal("01:15", Text("Countdown"));
            // A score of 3 also adds 3 seconds: 01:18.
            level.IncreaseScore(3);
            Assert.Equal("01:18", Text("Countdown"));
            Assert.Equal("3", Text("Score"));
            // A -5 takes 5 seconds off (01:13), but the score stays 3 and the combo modifier
            // returns to 1.
            level.IncreaseScore(-5);
            Assert.Equal("01:13", Text("Countdown"));
            Assert.Equal(3, level.GetScore());
            Assert.Equal(1, ComboPanel.scoreModifier);
            Run(0.2f);
            Color flash = GameObject.Find("Countdown").GetComponent<Text>().canvasRenderer.GetColor();
            Assert.True(flash.r > 0.9f && flash.g < 0.7f, "a friend flashes the countdown red: " + flash);
            // 73 seconds remain, so taking 73 off reaches zero and the game ends.
            level.AddSecondsToTimer(-73);
            Assert.True(GameObject.Find("InGame") == null, "zero ends the game");
        }

        [Fact]
        public void ProbabilityPicksByWeightAndFallsBackToTheLastElement()
        {
            Probability p = new Probability(new ElementProbability(CreatureType.Snake, 2f), new ElementProbability(CreatureType.Scorpion, 6f));
            int scorpions = Enumerable.Range(0, 4000).Count(i => p.RandomCreature() == CreatureType.Scorpion);
            // Weights 2 and 6 give the scorpion 6/8 of 4000 draws, about 3000; the range allows
            // 150 either way.
            Assert.InRange(scorpions, 2850, 3150);
            // No draw falls within these bounds, so every pick falls through to the last element.
            Probability past = new Probability(new ElementProbability(CreatureType.Snake, -1f), new ElementProbability(CreatureType.Geemy2, 0.5f));
            Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(CreatureType.Geemy2, past.RandomCreature()));
        }

        private class Recorder : Spawnpoint
        {
            public readonly List<CreatureType> Spawned = new List<CreatureType>();
            public override bool Spawn(Creature creature) { Spawned.Add(creature.creatureType); return true; }
            public override void Disable() { }
            public override void SetTimeout(Range range) { }
            public override void LookAtObject(Transform lookAt) { }
        }

        [Fact]
        public void NoMoreThanThreeFriendsSpawnInARow()
        {
            Host.Start("W01C01");
            SpawnpointManager manager = UnityEngine.Object.FindObjectOfType<SpawnpointManager>();
            Recorder recorder = manager.gameObject.AddComponent<Recorder>();
            manager.spawnPoints = new Spawnpoint[] { recorder };
            // Only Geemy1 can be drawn, yet the expected row has a snake after every three
            // friends, so the manager itself replaces the fourth.
            manager.SetProbability(new Probability(new ElementProbability(CreatureType.Geemy1, 1f)));
            // A fixed 0.1-second gap over 7 seconds gives far more than the twelve spawns that are
            // checked.
            manager._spawnFrequency = new Range(0.1f, 0.1f);
            manager.StartSpawning(0f);
            Run(7f);
            // S marks a snake and F any other creature.
            string row = string.Concat(recorder.Spawned.Select(c => c == CreatureType.Snake ? "S" : "F"));
            Assert.StartsWith("FFFSFFFSFFFS", row);
        }
    }
}
