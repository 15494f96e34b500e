// W01C02 WheelOfMisfortune: wheels, scarab clusters and stages, the special scarab, spikes and flames.
using System.Collections.Generic;
using System.Linq;
using Example;
using GameAnalyticsSDK;
using GooglePlayGames;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WheelOfMisfortuneTests : GameTest
    {
        /// <summary>
        /// Both fields are set by each Load call, and every helper below reads them, so Load
        /// (directly or through Play) has to run before any other helper in a test.
        /// </summary>
        private Challenge02 level;
        private GameObject phero;

        /// <summary>
        /// These properties read the level again on each access, so they report values as of the
        /// latest Run rather than as of Load.
        /// </summary>
        private NormalScarabController Normal { get { return level._normalScarabController; } }
        private int Score { get { return level.GetScore(); } }

        /// <summary>
        /// Finds the level component by type and the player by name, but does not press Start, so
        /// tests that call only Load see the level before play begins.
        /// </summary>
        private void Load()
        {
            Start("W01C02", 2f);
            level = Object.FindObjectOfType<Challenge02>();
            phero = GameObject.Find("Phero");
        }

        /// <summary>
        /// With survive true, auto-kill is switched off before Start is clicked, so hits during
        /// long tests do not end the run; the default keeps auto-kill on for tests that need a
        /// death.
        /// </summary>
        private void Play(bool survive = false)
        {
            Load();
            phero.GetComponent<PlayerHitPoints>()._autoKillOnZeroHitPoints = !survive;
            Assert.True(Host.Click("Start"));
            Run(0.1f);
        }

        private List<PooledScarab> Cluster()
        {
            // The controller's private activeScarabs list is copied, so collecting scarabs during
            // a flight does not change the snapshot a test iterates or compares against.
            return new List<PooledScarab>((List<PooledScarab>)Build.Get(Normal, "activeScarabs"));
        }

        /// <summary>The player's body passes through each scarab in turn.</summary>
        private void FlyThrough(IEnumerable<PooledScarab> scarabs)
        {
            Rigidbody body = phero.GetComponent<Rigidbody>();
            // The scarabs are copied to a list first, so the loop still works when the caller
            // passes the live Cluster() result, which changes as scarabs are taken.
            foreach (PooledScarab s in scarabs.ToList())
            {
                body.position = s.Position;
                // Zeroing the velocity after each teleport keeps physics from carrying the body
                // away from the scarab before the 0.04 s step registers the contact.
                body.velocity = Vector3.zero;
                Run(0.04f);
            }
            // The trailing step lets the last pickup, and anything it triggers such as a new
            // cluster or stage, take effect before the caller asserts.
            Run(0.1f);
        }

        private void TapObject(string name)
        {
            Vector3 p = Host.ScreenOf(name);
            Host.Tap(p.x, p.y);
            Run(1f);
        }

        /// <summary>Bands on both poles, then a pull away from their midpoint and release, aimed at a point.</summary>
        private void SlingshotAt(Vector3 target)
        {
            TapObject("Pole1");
            TapObject("Pole2");
            // If either tap failed to attach a band, the drag below would launch nothing, so the
            // count is checked here.
            Assert.Equal(2, phero.GetComponent<BandageManager>().GetAttachedBandages().Length);
            Vector3 centre = (GameObject.Find("Pole1").transform.position + GameObject.Find("Pole2").transform.position) / 2f;
            // The pull point lies 5 units from the poles' midpoint, on the side away from the
            // target; with the centre at (0,0,0) and the target at (0,10,0), the pull is (0,-5,0),
            // so the release sends the player toward the target.
            Vector3 pull = centre - (target - centre).normalized * 5f;
            Vector3 from = phero.transform.position;
            // The drag ends one unit past the pull point, along the line from the player, and both
            // ends are converted to screen coordinates for the drag.
            Vector3 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(pull + (pull - from).normalized);
            Host.Drag(a.x, a.y, b.x, b.y);
            Run(0.4f);
        }

        private static int Open(FireTrapController ring)
        {
            // A flame counts as open while its collider is enabled, and every fire-trap assertion
            // in these tests uses this count.
            return ring.fireTraps.Count(f => f.collider.enabled);
        }

        [Fact]
        public void ClusterWaitsAndStartTurnsTheWheels()
        {
            Load();
            List<PooledScarab> cluster = Cluster();
            Assert.Equal(10, cluster.Count);
            // Before Start, ten scarabs already wait within clusterRadius of y = -19.
            Assert.All(cluster, s => Assert.InRange(s.Position.y, -19f - Normal.clusterRadius, -19f + Normal.clusterRadius));
            Assert.Equal(0f, level._bigWheel.transform.eulerAngles.z);

            Assert.True(Host.Click("Start"));
            Run(2f);
            Assert.Equal(0, level._currentStage);
            Assert.Equal(5f, level._bigWheel._speed);
            Assert.Equal(-5f, level._smallWheel._speed);
            // Speed 5 for 2 s takes z from 0 to -10, which reads as 350, and the small wheel at -5
            // reads 10; so a positive speed lowers the angle.
            Assert.Equal(350f, level._bigWheel.transform.eulerAngles.z, 0);
            Assert.Equal(10f, level._smallWheel.transform.eulerAngles.z, 0);
            Assert.Equal(0f, level._innerFiretrapRotation._speed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FlyingThroughClustersScoresAndRaisesTheStages()
        {
            Play(survive: true);
            // Aims at the centroid of the cluster: the sum of the positions divided by 10, the
            // cluster size asserted in the first test.
            SlingshotAt(Cluster().Aggregate(Vector3.zero, (sum, s) => sum + s.Position) / 10f);
            Run(0.5f);
            // The scarab marked disabling is one being collected: its sprite is already hidden
            // while its pickup sound still plays.
            PooledScarab taken = Object.FindObjectsOfType<PooledScarab>().First(s => s.disabling);
            Assert.False(taken.GetComponentInChildren<SpriteRenderer>().enabled);
            Assert.True(taken.GetComponent<AudioSource>().isPlaying);
            Run(2f);
            int collected = Normal.totalScarabsCollected;
            // A slingshot pass may hit any number of scarabs, so only a range is checked; with the
            // multiplier at 1, the score equals the collected count.
            Assert.InRange(collected, 1, 20);
            Assert.Equal(collected, Score);
            Assert.Equal(collected.ToString(), GameObject.Find("Score").GetComponent<Text>().text);

            Color torch = level._torchController._torches[0]._light.color;
            Color sprite = level._spriteColorController._sprites[0].color;
            int left = Cluster().Count;
            FlyThrough(Cluster());
            Assert.Equal(18f, Normal.spawnCircleCenter.magnitude, 3);
            // Cleared clusters are replaced by ten new ones; with 7 left and all 7 taken, new
            // count + 7 - 7 must be 10.
            Assert.Equal(10, Cluster().Count + Normal.totalScarabsCollected - collected - left);
            Assert.Equal(1, level._currentStage);
            // Reaching stage 1 changes the small wheel from -5 to -10.
            Assert.Equal(-10f, level._smallWheel._speed);
            Run(5f);
            Assert.Equal(Vector3.zero, level._innerFiretrap.transform.position);
            Assert.NotEqual(torch, level._torchController._torches[0]._light.color);
            Assert.NotEqual(sprite, level._spriteColorController._sprites[0].color);
            List<int> open = new List<int>();
            // Sampling every 0.5 s for 7 s has to catch both a closed moment and one open flame,
            // which shows the inner ring opening and closing over time.
            for (int i = 0; i < 14; i++) { Run(0.5f); open.Add(Open(level._innerFiretrap)); }
            Assert.Contains(0, open);
            Assert.Contains(1, open);

            while (level._currentStage < 6) FlyThrough(Cluster());
            Assert.Equal(Normal.totalScarabsCollected, Score);
            Assert.Equal(15f, level._bigWheel._speed);
            Assert.Equal(12f, level._innerFiretrapRotation._speed);
            Assert.Equal(2, level._innerFiretrap.MaxFlames);
            float angle = level._innerFiretrap.transform.eulerAngles.z;
            Run(1f);
            // At 12 deg/s for 1 s, the previous angle is 12° ahead of the current one, again a
            // positive speed lowering z.
            Assert.Equal(12f, Mathf.DeltaAngle(level._innerFiretrap.transform.eulerAngles.z, angle), 0);
            Assert.Equal(1, Open(level._outerFiretrap));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SpecialScarabTimesOutOrPausesTheFlamesAndTriplesTheScore()
        {
            Play(survive: true);
            FlyThrough(Cluster());
            SpecialScarabController special = level._specialScarabController;
            PooledScarab scarab = special._specialScarab;
            // Clearing the first cluster arms the special scarab: it is still hidden after 14.5 s
            // and shown by 15.5 s.
            Run(14.5f);
            Assert.False(scarab.gameObject.activeSelf);
            Run(1f);
            Assert.True(scarab.gameObject.activeSelf);
            Assert.InRange(scarab.Position.magnitude, special.spawnRadiusStart, special.spawnRadiusEnd);
            Assert.True(Vector3.Distance(scarab.Position, phero.transform.position) >= special.minRadiusAroundPlayer);
            // Left alone for 11 s, it disappears and counts as a single miss.
            Run(11f);
            Assert.False(scarab.gameObject.activeSelf);
            Assert.Equal(1, special.totalSpecialScarabsMissed);

            Run(19f);
            Assert.True(scarab.gameObject.activeSelf);
            FlyThrough(new[] { scarab });
            Assert.Equal(1, special.totalSpecialScarabsCollected);
            Assert.Equal(3, Normal.multiplier);
            Assert.Equal("3", level._UI.Combo._txtModifier.text);
            Assert.True(level._UI.Combo._modifierGroup.gameObject.activeInHierarchy);
            List<PooledScarab> bonus = Object.FindObjectsOfType<PooledScarab>()
                .Where(s => s.gameObject.activeSelf && s != scarab && !Cluster().Contains(s)).ToList();
            // Collecting it spawns 20 extra scarabs: the active ones that are neither the special
            // scarab nor in the current cluster, each coloured differently from normal ones.
            Assert.Equal(20, bonus.Count);
            Assert.All(bonus, s => Assert.NotEqual(Normal._scarabColor, s.Color));

            int score = Score, collected = Normal.totalScarabsCollected;
            FlyThrough(Cluster().Take(1));
            Assert.True(Normal.totalScarabsCollected > collected);
            // Scoring is tripled: taking one scarab adds 3 × 1 = 3.
            Assert.Equal(score + 3 * (Normal.totalScarabsCollected - collected), Score);
            // While the bonus lasts, the inner flames stay closed at each of nine checks, one
            // second apart.
            for (int i = 0; i < 9; i++)
            {
                Assert.Equal(0, Open(level._innerFiretrap));
                Run(1f);
            }
            // After 10.5 s in all, the multiplier returns to 1, the combo UI hides, the bonus
            // scarabs are gone and one inner flame is open again.
            Run(1.5f);
            Assert.Equal(1, Normal.multiplier);
            Assert.False(level._UI.Combo._modifierGroup.gameObject.activeInHierarchy);
            Assert.DoesNotContain(bonus, s => s.gameObject.activeSelf);
            Assert.Equal(1, Open(level._innerFiretrap));
            // Collected just before its timeout, the scarab is not missed as well.
            scarab.RespawnAt(phero.transform.position + new Vector3(3f, 0f, 0f), 0.2f);
            FlyThrough(new[] { scarab });
            Run(1f);
            Assert.Equal(new[] { 2, 1 }, new[] { special.totalSpecialScarabsCollected, special.totalSpecialScarabsMissed });
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SpikesKillThePlayerAndEndTheGame()
        {
            Load();
            Platform.Authenticate(ok => { }, true);
            Assert.True(Host.Click("Start"));
            Run(0.1f);
            // The target is the big wheel's hit object lowest in world y at the moment of aiming.
            Transform spike = level._bigWheel.GetComponentsInChildren<HitObject>().OrderBy(h => h.transform.position.y).First().transform;
            int playerHits = 0, otherHits = 0;
            // Counters are attached to every hit object on the wheel, so exactly one player hit
            // and no other hits proves a single contact.
            foreach (HitObject h in level._bigWheel.GetComponentsInChildren<HitObject>())
            {
                h.OnHitPlayer += (o, p) => playerHits++;
                h.OnHitOther += (o, g) => otherHits++;
            }
            SlingshotAt(spike.position);
            Run(1f);
            Assert.Equal(new[] { 1, 0 }, new[] { playerHits, otherHits });

            string[] spikes = { "SpikesNorth", "SpikesEast", "SpikesSouth", "SpikesWest" };
            // The wheel turns, so the spike group that kills may differ; any one of the four is
            // accepted, but only one death event.
            Assert.Single(GameAnalytics.Events, e => spikes.Any(s => e == "design WOM:Stat:Died:" + s));
            // Death detaches the bands, plays the particle effect and sound, disables tap and pan
            // input, hides the body and makes the rigidbody kinematic.
            Assert.Empty(phero.GetComponent<BandageManager>().GetAttachedBandages());
            ParticleSystem death = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "PlayerDeath(Clone)");
            Assert.True(death.isPlaying);
            Assert.True(phero.transform.Find("KillSFX").GetComponent<AudioSource>().isPlaying);
            Assert.False(GameObject.Find("LevelAreas").GetComponent<TapGesture>().enabled);
            Assert.False(phero.GetComponent<PanGesture>().enabled);
            Assert.False(phero.transform.Find("Body").GetComponent<Renderer>().enabled);
            Assert.True(phero.rigidbody.isKinematic);

            int score = Score;
            Assert.True(score > 0);
            Assert.Contains("design WOM:Finished", GameAnalytics.Events);
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("design WOM:Finished:TimePlayed"));
            // The finishing events, the collected-scarab stat and the leaderboard entry all carry
            // the same score, and no special scarab was missed.
            Assert.Contains("design WOM:Finished:Score " + score, GameAnalytics.Events);
            Assert.Contains("design WOM:Stat:ScarabsCollected " + score, GameAnalytics.Events);
            Assert.Contains("design WOM:Stat:SpecialScarabsMissed 0", GameAnalytics.Events);
            Assert.Equal(score, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_WHEEL_OF_MISFORTUNE"]);
            Assert.True(GameObject.Find("UI").transform.Find("GameOver").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OnlyOpenFlamesBurnThePlayer()
        {
            // Auto-kill stays on here, so touching an open flame ends the game.
            Play();
            FireTrapBasic flame = level._outerFiretrap.fireTraps[0];
            Rigidbody body = phero.GetComponent<Rigidbody>();
            body.useGravity = false;
            // With gravity off, the player stays inside the first outer flame; after 0.5 s its
            // collider is still enabled, so a closed flame did not kill it.
            body.position = flame.transform.position;
            Run(0.5f);
            Assert.True(phero.GetComponent<Collider>().enabled);

            // Setting both limits to 8 opens every trap, so the one around the player has to open.
            level._outerFiretrap.MinFlames = 8;
            level._outerFiretrap.MaxFlames = 8;
            level._outerFiretrap.OpenFlames();
            Run(0.1f);
            Assert.Contains("design WOM:Stat:Died:FlamesOuter", GameAnalytics.Events);
            Assert.Contains("design WOM:Finished", GameAnalytics.Events);
        }

        [Fact]
        public void FireTrapControllerClampsAndOpensDistinctTraps()
        {
            Load();
            FireTrapController ring = level._outerFiretrap;
            ring.MinFlames = 20;
            ring.MaxFlames = -1;
            // The setters clamp into 0..8: 20 becomes 8 and -1 becomes 0.
            Assert.Equal(8, ring.MinFlames);
            Assert.Equal(0, ring.MaxFlames);

            ring.MinFlames = 8;
            ring.MaxFlames = 8;
            ring.OpenFlames();
            Assert.Equal(8, Open(ring));

            ring.MinFlames = 2;
            ring.MaxFlames = 4;
            HashSet<int> counts = new HashSet<int>();
            // Over 60 reopenings with limits 2..4, the counts seen must be exactly 2, 3 and 4;
            // opening the same trap twice would lower a count, and an exclusive maximum would
            // never give 4.
            for (int i = 0; i < 60; i++)
            {
                ring.CloseFlames();
                ring.OpenFlames();
                counts.Add(Open(ring));
            }
            Assert.Equal(new HashSet<int> { 2, 3, 4 }, counts);
        }

        [Fact]
        public void SpawnPositionsKeepTheirDistanceFromThePlayerAndEachOther()
        {
            Load();
            Rigidbody body = phero.GetComponent<Rigidbody>();
            // The kinematic body stays at (20,7,0), 13 units below the spawn centre at (20,20,0).
            body.isKinematic = true;
            body.position = new Vector3(20f, 7f, 0f);
            Run(0.1f);
            Vector3 player = phero.transform.position;
            Normal.spawnCircleCenter = new Vector3(20f, 20f, 0f);
            for (int i = 0; i < 10; i++) Normal.SpawnScarab();
            // Skip(10) drops the initial ten scarabs and keeps only the ten spawned here.
            List<PooledScarab> cluster = Cluster().Skip(10).ToList();
            foreach (PooledScarab s in cluster)
            {
                Assert.True(Vector3.Distance(s.Position, player) >= Normal.minRadiusAroundPlayer);
                Assert.InRange(Vector3.Distance(s.Position, Normal.spawnCircleCenter), 0f, Normal.clusterRadius);
                Assert.All(cluster.Where(o => o != s), o => Assert.True(Vector3.Distance(o.Position, s.Position) >= Normal.minScarabRadius));
            }

            for (int i = 0; i < 30; i++)
            {
                // Each call must give a point whose distance from the origin lies in 5..28, that
                // is clear of the player and clear of every scarab in the cluster.
                Vector3 p = Normal.RandomPosition(100, new Range(5f, 28f));
                Assert.InRange(p.magnitude, 5f, 28f);
                Assert.True(Vector3.Distance(p, player) >= Normal.minRadiusAroundPlayer);
                Assert.All(Cluster(), o => Assert.True(Vector3.Distance(o.Position, p) >= Normal.minScarabRadius));
            }

            SpecialScarabController special = level._specialScarabController;
            for (int i = 0; i < 30; i++)
                Assert.True(Vector3.Distance(special.RandomPosition(100), player) >= special.minRadiusAroundPlayer);
            body.position = Vector3.zero;
            Run(0.1f);
            special.spawnRadiusEnd = 12f;
            // With the player at the origin and spawnRadiusEnd cut to 12, the result asserted is
            // Vector3.zero, and spawning then leaves the special scarab inactive.
            Assert.Equal(Vector3.zero, special.RandomPosition(100));
            special.SpawnSpecialScarab();
            Assert.False(special._specialScarab.gameObject.activeSelf);
        }

        [Fact]
        public void RotateWheelTurnsAtItsSpeedAndSoundsOnlyWhenMoving()
        {
            Load();
            RotateWheel wheel = level._bigWheel;
            AudioSource sound = wheel._wheelTurnSFX.GetComponent<AudioSource>();
            wheel.ChangeSpeed(0f);
            Run(0.5f);
            // At speed zero, the turning sound stays off and the angle does not move.
            Assert.False(sound.isPlaying);
            Assert.Equal(0f, wheel.transform.eulerAngles.z);

            wheel.ChangeSpeed(30f);
            Assert.True(sound.isPlaying);
            Run(1f);
            // Speed 30 starts the sound at once and lowers z by 30 in one second.
            Assert.Equal(-30f, Mathf.DeltaAngle(0f, wheel.transform.eulerAngles.z), 0);
            wheel.ChangeDirection();
            Assert.Equal(-30f, wheel._speed);
            Run(2f);
            // ChangeDirection negates the speed to -30, so 2 s takes the angle from -30 back
            // through 0 to +30.
            Assert.Equal(30f, Mathf.DeltaAngle(0f, wheel.transform.eulerAngles.z), 0);
        }
    }
}
