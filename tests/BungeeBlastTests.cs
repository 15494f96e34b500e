/*
 * Plays the W02C02 slingshot level through the test host frame by frame, checking start-up, cage
 * hits, teleports, misses, game over, round progression and cage spawn regions. The tests share
 * one order of calls: StartAndClick first, then WaitReady before each Sling, then Run or RunUntil
 * to let the shot play out. Private counters on the level controller are read through Field. Sling
 * drags the mouse from Phero to a point behind the band centre, asking the target function it is
 * given for a new aim on each frame; AimAt supplies a target that leads a moving cage. The rule
 * test calls the private spawn-region method by reflection instead of playing.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using GameAnalyticsSDK;
using GooglePlayGames;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BungeeBlastTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the modifier at 1
        /// before its scene is started.
        /// </summary>
        public BungeeBlastTests() { ComboPanel.scoreModifier = 1; }

        static LevelController Level { get { return UnityEngine.Object.FindObjectOfType<LevelController>(); } }
        static GameObject Phero { get { return GameObject.Find("Phero"); } }
        /// <summary>
        /// Reads a private field of the current LevelController by name and casts it. A wrong T
        /// throws InvalidCastException, and a level that is missing fails inside Build.Get.
        /// </summary>
        static T Field<T>(string name) { return (T)Build.Get(Level, name); }
        static CameraController CameraControl { get { return Camera.main.GetComponent<CameraController>(); } }

        /// <summary>The cage that can still be hit (a broken one has lost its collider).</summary>
        static CageScript LiveCage()
        {
            foreach (CageScript c in UnityEngine.Object.FindObjectsOfType<CageScript>())
                if (c.collider != null) return c;
            return null;
        }

        /// <summary>The scene started, Start clicked, and Phero held by two bands in the stopper.</summary>
        static void StartAndClick()
        {
            Start("W02C02", 2f);
            Assert.True(Host.Click("Start"));
        }

        static void WaitReady()
        {
            for (int i = 0; i < 600; i++)
            {
                // Ready means three things: both bands are attached, Phero has nearly stopped
                // (speed under 2), and a cage can be hit. Slinging earlier would aim from a moving
                // band centre.
                if (Phero.GetComponent<BandageManager>().GetAttachedBandages().Length == 2 && Phero.rigidbody.velocity.magnitude < 2f && LiveCage() != null)
                    return;
                Host.Frame();
            }
            // After 600 frames the test fails here instead of slinging from a bad state.
            throw new Exception("Phero never got ready to shoot");
        }

        static Vector3 BandCentre()
        {
            Vector3 c = Vector3.zero;
            // Halving each end point gives the midpoint only because WaitReady has made sure there
            // are exactly two bands. z is set to 0 so the aim stays in the play plane.
            foreach (Bandage b in Phero.GetComponent<BandageManager>().GetAttachedBandages()) c += b.EndPointTransform.position * 0.5f;
            c.z = 0f;
            return c;
        }

        /// <summary>Where a cage will be after some seconds, moved and bounced as its MoveCage does.</summary>
        static Vector3 Predict(CageScript cage, float seconds)
        {
            CageParams p = cage._cageParams;
            Vector3 pos = cage.transform.position, v = p.velocity;
            // Steps in fixed-time increments. Each velocity component flips whenever the position
            // lies outside its range, so the cage turns back on the next step. For example, with
            // minX 22.5, pos.x 22.45 and v.x -1, v.x becomes +1.
            for (float t = 0f; t < seconds; t += Time.fixedDeltaTime)
            {
                pos += v * Time.fixedDeltaTime;
                if (pos.x < p.minX || pos.x > p.maxX) v.x = -v.x;
                if (pos.y < p.minY || pos.y > p.maxY) v.y = -v.y;
            }
            return pos;
        }

        static Func<int, Vector3> AimAt(CageScript cage)
        {
            return framesLeft =>
            {
                Vector3 target = cage.transform.position;
                for (int i = 0; i < 3; i++)
                    target = Predict(cage, framesLeft * 0.02f + ((target - BandCentre()).magnitude + 10.5f) / 98f);
                return target;
            };
        }

        /// <summary>Presses on Phero, pulls away from the target, holds for a second and lets go.</summary>
        static void Sling(Func<int, Vector3> target)
        {
            Func<int, Vector3> finger = left =>
            {
                Vector3 c = BandCentre();
                // The finger is 30 world units from the band centre, on the side away from the
                // target, so letting go sends Phero toward it.
                return Camera.main.WorldToScreenPoint(c - (target(left) - c).normalized * 30f);
            };
            Vector3 start = Host.ScreenOf("Phero");
            Input.SetMouse(start, true);
            Host.Frame();
            for (int i = 1; i <= 50; i++)
            {
                // For frames 1 to 9 the finger slides from Phero toward the pull point by i/10;
                // after that it follows the pull point. 50 - i counts the frames until release, so
                // a moving cage is re-led on each frame.
                Input.SetMouse(i < 10 ? Vector3.Lerp(start, finger(50 - i), i / 10f) : finger(50 - i), true);
                Host.Frame();
            }
            Input.SetMouse(finger(0), false);
            Host.Frame();
        }

        static void RunUntil(Func<bool> done, float seconds)
        {
            // Runs frames until the condition holds or the time is up. The assert then fails the
            // test on a timeout.
            for (float end = Time.time + seconds; Time.time < end && !done(); ) Host.Frame();
            Assert.True(done());
        }

        [Fact]
        public void StartSpawnsTheFirstCageAndTheAutoShooterTiesPheroBetweenThePoles()
        {
            Start("W02C02", 0.9f);
            // At 0.9 s no cage has spawned yet. 0.2 s later the first wooden cage is standing
            // still at the inset area's left edge.
            Assert.Null(LiveCage());
            Run(0.2f);
            CageScript cage = LiveCage();
            Assert.Equal(new Vector3(22.5f, 0f, 0f), cage.transform.position);
            Assert.Equal(CageType.WoodCage, cage._cageParams.type);
            Assert.Equal(Vector3.zero, cage._cageParams.velocity);

            Run(1f);
            BandageManager bands = Phero.GetComponent<BandageManager>();
            // Sorted by name because the order of the bands is not fixed.
            Assert.Equal(new[] { "Pole1", "Pole2" }, Array.ConvertAll(bands.GetAttachedBandages(), b => b.AttachedTo.name).OrderBy(n => n));
            Assert.Equal(130f, CameraControl.ZoomDistance);
            Assert.Equal(10f, Phero.rigidbody.drag);
            Assert.False(GameObject.Find("PheroStopper").collider.enabled);
            Assert.False(Phero.GetComponent<PanGesture>().enabled);

            // Clicking Start hands control to the player: the pan gesture on Phero turns on, and
            // the level's tap gesture and the band cutter stay off.
            Assert.True(Host.Click("Start"));
            Assert.True(Phero.GetComponent<PanGesture>().enabled);
            Assert.False(GameObject.Find("LevelAreas").GetComponent<TapGesture>().enabled);
            Assert.False(Phero.GetComponent<BandageCutter>().enabled);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SlingingIntoTheCageBreaksItFreesTheFriendAndScores()
        {
            StartAndClick();
            WaitReady();
            CageScript cage = LiveCage();
            // The bars are collected before the hit, because breaking the cage unparents them, as
            // checked below.
            Transform[] bars = Array.ConvertAll(cage.transform.FindChild("CageBody").GetComponentsInChildren<Rigidbody>(), r => r.transform);
            Collider blocker = GameObject.Find("Blocker").collider;
            // The blocker is off while aiming and on 0.2 s after the release.
            Assert.False(blocker.enabled);
            Sling(AimAt(cage));
            Run(0.2f);
            Assert.Equal(80f, CameraControl.ZoomDistance);
            Assert.True(blocker.enabled);

            RunUntil(() => cage.collider == null, 1f);
            Assert.Equal("3", UnityEngine.Object.FindObjectOfType<UI>()._txtCurrentScore.text);
            Assert.Equal(1, Field<int>("_counterWoodenCagesHit"));
            // Every bar is detached and left to the physics simulation.
            Assert.All(bars, b => { Assert.Null(b.parent); Assert.False(b.GetComponent<Rigidbody>().isKinematic); });
            ParticleSystem scarabs = cage.transform.FindChild("ScarabParticleSystem").GetComponent<ParticleSystem>();
            Assert.True(scarabs.isPlaying);
            Assert.Equal(3, scarabs.maxParticles);
            Assert.False(cage.transform.FindChild("PheroParticleSystem").GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(1, Field<int>("_lives"));

            GeemyController friend = UnityEngine.Object.FindObjectOfType<GeemyController>();
            Assert.Null(friend.transform.parent);
            float bridgeTop = GameObject.Find("ExitBridge").transform.position.y + 0.5f;
            // The freed friend must land on the bridge top, then move left by more than 2 units
            // within 1 s, and finally be gone within 12 s.
            RunUntil(() => Mathf.Abs(friend.transform.position.y - bridgeTop) < 0.01f, 4f);
            float x = friend.transform.position.x;
            Run(1f);
            Assert.True(friend.transform.position.x < x - 2f);
            RunUntil(() => friend == null, 12f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATeleportEndsTheShotAndAMissEndsTheGame()
        {
            StartAndClick();
            // Authenticates before any shot. The end of the test expects a score of 3 on the Play
            // Games leaderboard.
            Platform.Authenticate(ok => { }, true);
            WaitReady();
            CageScript first = LiveCage();
            Sling(AimAt(first));
            // The aimed shot ends with a teleport: Phero is placed at the exit with zero velocity,
            // and the shot counter moves on to 2.
            RunUntil(() => Field<int>("_shotNumber") == 2, 5f);
            Assert.Equal(BungeeBlastScene.TeleportExit, Phero.transform.position);
            Assert.Equal(Vector3.zero, Phero.rigidbody.velocity);
            Assert.True(GameObject.Find("Teleporter_Floor").audio.isPlaying || GameObject.Find("Teleporter_Wall").audio.isPlaying);
            // Exactly two smoke effects are spawned by the teleport.
            Assert.Equal(2, Array.FindAll(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Smoke(Clone)").Length);
            Assert.False(GameObject.Find("Blocker").collider.enabled);
            Assert.True(GameObject.Find("PheroStopper").collider.enabled);
            Run(1.1f);
            Assert.NotNull(LiveCage());

            WaitReady();
            // A fixed target that does not depend on the frames left, far from any cage, so this
            // shot misses.
            Sling(left => new Vector3(30f, 30f, 0f));
            UI ui = UnityEngine.Object.FindObjectOfType<UI>();
            RunUntil(() => Field<int>("_lives") == 0, 5f);
            Assert.True(ui._warningEffect.gameObject.activeSelf);
            Assert.Equal(0f, Level._imgLives.fillAmount);
            // On game over Phero turns kinematic, and its position stays the same for the next 3
            // s.
            Assert.True(Phero.rigidbody.isKinematic);
            Vector3 frozen = Phero.transform.position;
            Run(3f);
            Assert.Equal(frozen, Phero.transform.position);
            Assert.True(ui._gameOverScreen.activeSelf);
            Assert.False(ui._inGameScreen.activeSelf);
            // The expected values follow the shots above: one wooden hit worth 3, one miss, two
            // shots fired.
            foreach (string e in new[] { "design BB:Finished", "design BB:Finished:Score 3", "design BB:Stat:WoodenCagesHit 1", "design BB:Stat:GoldCagesHit 0", "design BB:Stat:MissedCages 1", "design BB:Stat:TotalShotsFired 2" })
                Assert.Contains(e, GameAnalytics.Events);
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("design BB:Finished:TimePlayed "));
            Assert.Equal(3, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_BUNGEE_BLAST"]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RoundsRiseEveryFourHitsWithGoldMovingCagesBouldersAndCrystals()
        {
            StartAndClick();
            Material crystal = UnityEngine.Object.FindObjectOfType<CrystalController>()._crystals[0].sharedMaterial;
            Color crystalColour = crystal.color;
            bool extraLifeSeen = false, goldAtFullLives = false, boulderBeforeRound8 = false, smallerRegion = false;
            int lastRound = 1, roundChanges = 0;
            // Plays up to 60 shots, stopping early once a round-10 cage with a narrower region has
            // been seen.
            while (!smallerRegion && Field<int>("_shotNumber") < 60)
            {
                WaitReady();
                CageScript cage = LiveCage();
                int shot = Field<int>("_shotNumber"), round = Field<int>("_roundNumber"), lives = Field<int>("_lives");
                int hits = Field<int>("_counterWoodenCagesHit") + Field<int>("_counterGoldenCagesHit");
                // Each round takes four hits and the level caps at round 10. For example, 7 hits
                // give 1 + 1 = round 2, and 40 hits would give 11, capped to 10.
                Assert.Equal(Math.Min(10, 1 + hits / 4), round);
                // Each shot shows 3 fewer trajectory points, never below 0: shot 1 shows 20, shot
                // 7 shows 2, and shot 8 gives -1, which becomes 0.
                Assert.Equal(Math.Max(0, 20 - 3 * (shot - 1)), Phero.GetComponent<SlingshotHandler>()._trajectoryPoints);
                Assert.Equal(round >= 4, cage._cageParams.velocity != Vector3.zero);
                Assert.Equal(round >= 8, UnityEngine.Object.FindObjectOfType<FallinBoulderScript>()._isActive);
                Assert.Equal(round >= 9, UnityEngine.Object.FindObjectOfType<FallinBoulderScript>()._isRandomDelay);
                boulderBeforeRound8 |= round < 8 && GameObject.Find("Boulder(Clone)") != null;
                if (round != lastRound) { roundChanges++; lastRound = round; }
                if (shot <= 4) Assert.Equal(shot == 4 ? CageType.GoldCage : CageType.WoodCage, cage._cageParams.type);
                // Only a gold cage offers an extra life, and only while lives are below 3.
                Assert.Equal(cage._cageParams.type == CageType.GoldCage && lives < 3, cage._cageParams.allowExtraLife);
                // The full inset area is 15 wide, so a width under 15 means the round-10 region is
                // a part of it.
                smallerRegion |= round == 10 && cage._cageParams.maxX - cage._cageParams.minX < 15f;

                Sling(AimAt(cage));
                // Waits until the cage breaks or the shot ends without a hit.
                RunUntil(() => cage.collider == null || Field<int>("_shotNumber") > shot, 2f);
                if (cage.collider == null && cage._cageParams.allowExtraLife)
                {
                    extraLifeSeen = true;
                    Transform effect = cage.transform.FindChild("PheroParticleSystem");
                    Assert.Equal(lives + 1, Field<int>("_lives"));
                    Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
                    // The extra-life effect plays at once, but its sound starts only after a delay
                    // that is under 0.9 s.
                    Assert.False(effect.audio.isPlaying);
                    Run(0.9f);
                    Assert.True(effect.audio.isPlaying);
                }
                else if (cage.collider == null && cage._cageParams.type == CageType.GoldCage)
                {
                    goldAtFullLives = true;
                    Assert.Equal(3, Field<int>("_lives"));
                    Assert.False(cage.transform.FindChild("PheroParticleSystem").GetComponent<ParticleSystem>().isPlaying);
                }
                RunUntil(() => Field<int>("_shotNumber") == shot + 1, 6f);
                Assert.InRange(Field<int>("_lives"), 1, 3);
                // The lives bar shows lives out of 3: 2 lives gives 0.667, compared to 3 decimal
                // places.
                Assert.Equal(Field<int>("_lives") / 3f, Level._imgLives.fillAmount, 3);
            }
            Assert.True(extraLifeSeen && goldAtFullLives);
            Assert.False(boulderBeforeRound8);
            Assert.True(smallerRegion);
            // Hits rise by at most one per shot, so the round never skips. Going from round 1 to
            // round 10 therefore takes exactly 9 changes.
            Assert.Equal(9, roundChanges);
            Assert.NotEqual(crystalColour, crystal.color);
            Assert.NotNull(GameObject.Find("Boulder(Clone)"));
            // Switched off and on again, the trap drops from one loop: one boulder now, the next 3 s later.
            Func<GameObject[]> boulders = () => UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(r => r.name == "Boulder(Clone)").Select(r => r.gameObject).ToArray();
            GameObject[] before = boulders();
            FallinBoulderScript trap = UnityEngine.Object.FindObjectOfType<FallinBoulderScript>();
            trap.EnableTrap(false, false);
            trap.EnableTrap(true, false);
            Run(2.5f);
            // Except(before) keeps only the boulders spawned after the trap was switched off and
            // on again.
            Assert.Single(boulders().Except(before));
            Assert.Empty(Engine.Exceptions);
        }
    }

    public class BungeeBlastRuleTests : GameTest
    {
        [Fact]
        public void EachCageRegionIsItsPartOfTheSpawnAreaAndHoldsTheCage()
        {
            Start("W02C02", 0.1f);
            LevelController level = UnityEngine.Object.FindObjectOfType<LevelController>();
            // The private method is reached by reflection so that each region number can be tested
            // without playing.
            MethodInfo place = typeof(LevelController).GetMethod("SetCageQuadrantAndPosition", BindingFlags.Instance | BindingFlags.NonPublic);
            // Spawn area centre (30, 0), 20 x 20, inset by half a cage: x 22.5..37.5, y -7.5..7.5.
            float[][] parts = { null, new[] { 0f, .5f, .5f, 1f }, new[] { .5f, 1f, .5f, 1f }, new[] { 0f, .5f, 0f, .5f }, new[] { .5f, 1f, 0f, .5f },
                new[] { 0f, 1f, .5f, 1f }, new[] { 0f, 1f, 0f, .5f }, new[] { 0f, .5f, 0f, 1f }, new[] { .5f, 1f, 0f, 1f }, new[] { 0f, 1f, 0f, 1f } };
            // Row q holds the fractions x0, x1, y0, y1 of the 15 x 15 inset area; row 0 is never
            // used. For example, q = 4 gives x 30..37.5 and y -7.5..0, and q = 9 gives the whole
            // area.
            for (int q = 1; q <= 9; q++)
            {
                object[] args = { new CageParams(), q };
                place.Invoke(level, args);
                // The params are read back from args[0]. That slot holds the result whether the
                // method takes them by reference or changes the passed object.
                CageParams cp = (CageParams)args[0];
                Assert.Equal(new[] { 22.5f + 15f * parts[q][0], 22.5f + 15f * parts[q][1], -7.5f + 15f * parts[q][2], -7.5f + 15f * parts[q][3] }, new[] { cp.minX, cp.maxX, cp.minY, cp.maxY });
                // The chosen position must also lie inside its own region.
                Assert.InRange(cp.position.x, cp.minX, cp.maxX);
                Assert.InRange(cp.position.y, cp.minY, cp.maxY);
            }
        }
    }
}
