// CrateEscape (W02C01): boxes, carts, drops, lost boxes, stages and game over, played through the scene.
using System.Collections.Generic;
using Example;
using GameAnalyticsSDK;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CrateEscapeTests : GameTest
    {
        /// <summary>
        /// Each property looks the level up again on every access instead of keeping a reference.
        /// </summary>
        static Challenge03 Level { get { return Object.FindObjectOfType<Challenge03>(); } }
        static BoxManager Boxes { get { return Level._boxManager; } }
        static CartManager Carts { get { return Level._cartManager; } }
        static BandageManager Bands { get { return GameManager.Instance.BandageManager; } }
        static int Score { get { return Level.GetScore(); } }

        static void Play()
        {
            // After the scene loads, the Start button is clicked, and half a second lets the first
            // boxes and carts begin.
            Start("W02C01", 2f);
            Host.Click("Start");
            Run(0.5f);
        }

        /// <summary>Taps the box at the head of the queue and waits until the band has pulled it under Phero.</summary>
        static Box Grab()
        {
            Box box = Boxes._availableBoxes[0];
            Vector3 p = Camera.main.WorldToScreenPoint(box.transform.position);
            Host.Tap(p.x, p.y);
            Run(4.5f);
            return box;
        }

        /// <summary>Swipes across the band between Phero and the hanging box; it is crossed about 0.17 s in.</summary>
        static void Cut()
        {
            Host.Drag(340, 268, 460, 268);
            Run(0.5f);
        }

        /// <summary>Waits until cutting now drops the box into a cart (or, with wantCart false, onto empty tracks), then cuts.</summary>
        static Cart CutWhen(bool wantCart)
        {
            // Each frame predicts where the box would land if the swipe began now. For 0.17 s the
            // box keeps its current velocity, which covers the time the swipe takes to reach the
            // band. After that it falls in 0.02 s steps under 9.81 gravity, damped by its drag,
            // until y drops below −11. Worked example: a box at rest at y −5 with no drag needs
            // about 1.1 s to fall the 6 units, so t is about 1.28. Horizontal velocity is held
            // constant over the whole t.
            for (int frame = 0; frame < 3000; frame++)
            {
                Rigidbody box = Bands.PickupBandage.AttachedTo.rigidbody;
                float lead = 0.17f, y = box.position.y + box.velocity.y * lead, vy = box.velocity.y, t = lead;
                while (y > -11f) { vy = (vy - 9.81f * 0.02f) / (1f + box.drag * 0.02f); y += vy * 0.02f; t += 0.02f; }
                float landX = box.position.x + box.velocity.x * t;
                Cart under = null;
                bool near = false;
                foreach (Cart c in Object.FindObjectsOfType<Cart>())
                {
                    // Each cart is moved forward by _speed × t. dx is then compared with 2 × its x
                    // scale, which is 3 for a 1.5-scale cart and 2 for a small one. A landing
                    // within that bound less 0.5 counts as inside the cart, and one within it plus
                    // 8 counts as near. Wanting empty tracks means waiting until no cart is near;
                    // the test gives up after 3000 frames.
                    float dx = Mathf.Abs(c.transform.position.x + c._speed * t - landX), half = 2f * c.transform.localScale.x;
                    if (dx < half - 0.5f) under = c;
                    if (dx < half + 8f) near = true;
                }
                if (wantCart ? under != null : !near)
                {
                    Cut();
                    return under;
                }
                Host.Frame();
            }
            throw new System.Exception("no moment to cut came");
        }

        [Fact]
        public void StartLinesUpThreeBoxesAndRollsCartsAlongTheTracks()
        {
            Play();
            // Three boxes are queued 3.5 units apart from BoxStart. Only the head box is on the
            // PickUpObjects layer and shows its "9" timer; the others are on the Player layer with
            // blank text.
            Assert.Equal(3, Boxes._availableBoxes.Count);
            for (int i = 0; i < 3; i++)
            {
                Box box = Boxes._availableBoxes[i];
                Assert.Equal(CrateEscapeScene.BoxStart.x + 3.5f * i, box.transform.position.x, 1);
                Assert.Equal(LayerMask.NameToLayer(i == 0 ? "PickUpObjects" : "Player"), box.gameObject.layer);
                Assert.Equal(i == 0 ? "9" : "", box.txtTime.text);
            }
            Assert.False(Boxes._effect.isPlaying);
            Run(1.5f);
            Assert.True(Boxes._effect.isPlaying);

            // Only one cart exists so far, and it moves between 8.5 and 11.5 units in 1 s. A
            // wheel's speed is degrees per second for a circumference of π·2.5. Worked example: a
            // cart speed of 9 gives 9 / 7.854 × 360 ≈ 412.5.
            Cart cart = Assert.Single(Carts.pooledCarts);
            float x = cart.transform.position.x;
            Quaternion wheel = cart._wheels[0].transform.rotation;
            Run(1f);
            Assert.InRange(cart.transform.position.x - x, 8.5f, 11.5f);
            Assert.Equal(cart._speed / (Mathf.PI * 2.5f) * 360f, cart._wheels[1]._speed, 3);
            Assert.NotEqual(wheel, cart._wheels[0].transform.rotation);

            // Each cart as the stage's odds made it: small ones carry a friend and play a sound.
            var sizes = new HashSet<int>();
            // Over 2000 frames, each cart's look must match its points. A 5-point cart has scale
            // 1, shows its geemy object and has a clip from its own list. A 3-point cart has scale
            // 1.5 and sits 0.6 higher. Both sizes must appear at some point.
            for (int i = 0; i < 2000; i++)
            {
                Host.Frame();
                foreach (Cart c in Object.FindObjectsOfType<Cart>())
                {
                    bool small = c._score == 5;
                    sizes.Add(c._score);
                    Assert.Equal(small, c.geemy.activeSelf);
                    Assert.Equal(small ? 1f : 1.5f, c.transform.localScale.x);
                    Assert.Equal(CrateEscapeScene.CartY + (small ? 0f : 0.6f), c.transform.position.y, 3);
                    if (small) Assert.Contains(c._audioSource.clip, c._clips);
                }
            }
            Assert.Equal(new HashSet<int> { 3, 5 }, sizes);
            // Stopped during the cooldown and started again, the carts come again.
            while (Carts.isAvailable) Host.Frame();
            int carts = Object.FindObjectsOfType<Cart>().Length;
            Carts.StopSpawning();
            Carts.StartSpawning(0f);
            Run(0.1f);
            Assert.Equal(carts + 1, Object.FindObjectsOfType<Cart>().Length);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GrabbingTheFirstBoxLiftsItRunsItsCountdownAndDropsItAtZero()
        {
            Play();
            Box box = Boxes._availableBoxes[0];
            Vector3 start = box.transform.position;
            Vector3 p = Camera.main.WorldToScreenPoint(start);
            // Half a second after the tap, the box is attached to a band that is lifting it.
            // _maxBandageCount is 0, so the later tap at (200, 400) adds no second Bandage. The
            // timer counts down from 9 and shows "7" about 2 s later.
            Host.Tap(p.x, p.y);
            Run(0.5f);
            Assert.Same(box, Boxes._attachedBox);
            Assert.Equal(Bandage.BandageState.Lifting, Bands.PickupBandage.CurrentBandageState);
            Assert.Equal(0, Bands._maxBandageCount);
            Run(2f);
            Assert.Equal("7", box.txtTime.text);
            Assert.True(box.transform.position.x < start.x - 1f);

            Host.Tap(200, 400);
            Run(0.5f);
            Assert.Single(Object.FindObjectsOfType<Bandage>());

            // About 9.5 s in, the countdown has reached zero. The pickup band is gone, the timer
            // text is hidden, one band is allowed again and the box is falling.
            Run(5f);
            Assert.True(box.transform.position.y < start.y - 5f, "the box hangs under Phero");
            Run(1.5f);
            Assert.False(Bands.HasPickupBandage);
            Assert.False(box.txtTime.gameObject.activeSelf);
            Assert.Equal(1, Bands._maxBandageCount);
            Assert.True(box.rigidbody.velocity.y < 0f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CuttingTheBandOverACartDropsTheBoxInForTheCartsPoints()
        {
            Play();
            Box box = Grab();
            // After the scoring drop, the score text and the count of scarab particles both equal
            // the cart's points. A 3-point cart counts toward boxesInCart and a 5-point cart
            // toward boxesInSpecialCart. A box in a cart is not lost, so boxesLeft stays 3. The
            // same box returns to the spawn point on the tappable layer with its timer reset to 9.
            Cart cart = CutWhen(true);
            Run(2.5f);
            Assert.Equal(cart._score, Score);
            Assert.Equal(cart._score.ToString(), GameObject.Find("Score").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(cart._scarabs.isPlaying);
            Assert.Equal(cart._score, cart._scarabs.maxParticles);
            Assert.Equal(1, Boxes.totalBoxesIn);
            Assert.Equal(cart._score == 3 ? 1 : 0, Boxes.boxesInCart);
            Assert.Equal(cart._score == 5 ? 1 : 0, Boxes.boxesInSpecialCart);
            Assert.Equal(3, Boxes.boxesLeft);

            Assert.Equal(Boxes.spawnPoint.x, box.transform.position.x, 1);
            Assert.Equal(LayerMask.NameToLayer("PickUpObjects"), box.gameObject.layer);
            Assert.Equal(9, box.timeRemaining);
            Assert.Equal(1, Bands._maxBandageCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BoxesOnTheTracksAreLostAndTheThirdEndsTheGame()
        {
            Play();
            // Authenticating first lets the final score reach the leaderboard. A scoring drop
            // comes first, so that score is above zero.
            Platform.Authenticate(ok => { }, true);
            Grab();
            CutWhen(true);
            Run(2.5f);
            int score = Score;
            Assert.True(score > 0);

            Box box = Grab();
            // Frames run until boxesLeft drops, which shows the box on the tracks has been counted
            // lost. The combo multiplier is back to 1. The box fades below full alpha and is
            // deactivated within 0.5 s. The queue shrinks to 2, with its new head at the spawn
            // point.
            CutWhen(false);
            for (int i = 0; i < 200 && Boxes.boxesLeft == 3; i++) Host.Frame();
            Run(0.25f);
            Assert.Equal(2, Boxes.boxesLeft);
            Assert.Equal(1, ComboPanel.scoreModifier);
            Assert.Equal(0, Level._currentStage);
            Assert.InRange(box.renderer.material.GetFloat("_Alpha"), 0f, 0.99f);
            Run(0.5f);
            Assert.False(box.gameObject.activeSelf);
            Assert.Equal(2, Boxes._availableBoxes.Count);
            Assert.Equal(Boxes.spawnPoint.x, Boxes._availableBoxes[0].transform.position.x, 1);

            // Two more lost boxes bring boxesLeft to 0. That ends the game, sends the analytics
            // events and the leaderboard score, and shows GameOver. After 12 s no carts remain.
            for (int lost = 2; lost <= 3; lost++)
            {
                Grab();
                CutWhen(false);
                Run(2.5f);
            }
            Assert.Equal(0, Boxes.boxesLeft);
            Assert.Contains("design CE:Finished", GameAnalytics.Events);
            Assert.Contains("design CE:Finished:Score " + score, GameAnalytics.Events);
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("design CE:Finished:TimePlayed "));
            Assert.Contains("design CE:Stat:TotalBoxesDropped 1", GameAnalytics.Events);
            Assert.Equal(score, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_CRATE_ESCAPE"]);
            Assert.True(GameObject.Find("GameOver") != null);

            Run(12f);
            Assert.Empty(Object.FindObjectsOfType<Cart>());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PointsRaiseTheStageSpeedingUpCartsShorteningTheTimerAndRecolouringCrystals()
        {
            Play();
            Material crystal = Level._crystalController._crystals[0].material;
            Color before = crystal.color;
            // Boxes keep dropping into carts until the stage moves on. Stage 1 raises the minimum
            // cart speed to 11 and cuts the box timer to 8.
            while (Level._currentStage == 0)
            {
                Grab();
                CutWhen(true);
                Run(2.5f);
            }
            Assert.Equal(1, Level._currentStage);
            Assert.Equal(11f, Carts._speed.min);
            Assert.Equal(8, Boxes._boxTimer);
            Run(2f);
            Assert.NotEqual(before, Level._crystalController._crystals[2].material.color);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheStageTableRaisesSpeedAndSmallCartOddsAndShortensTheTimerUntilReset()
        {
            Play();
            // Stage 7 keeps stage 6's speed of 21, and the timer stops falling at 5 from stage 4
            // on.
            float[] speeds = { 9, 11, 13, 15, 17, 19, 21, 21 };
            int[] timers = { 9, 8, 7, 6, 5, 5, 5, 5 };
            for (int stage = 0; stage < speeds.Length; stage++)
            {
                if (stage > 0) Level.NextStage();
                Assert.Equal(speeds[stage], Carts._speed.min);
                Assert.Equal(timers[stage], Boxes._boxTimer);
                // Reflection reads the generator's odds, and there are two entries: index 1 is the
                // small cart and the two probabilities sum to 1. The small-cart odds must fall in
                // a range that rises 0.02 per stage, with the low bound capped at stage 6 and the
                // high bound at stage 5. Worked example: stage 3 allows 0.16 to 0.26.
                var odds = (ElementProbability[])Build.Get(Build.Get(Carts, "randomCartGenerator"), "element");
                Assert.Equal(CartSize.Small, odds[1].element);
                Assert.Equal(1f, odds[0].probability + odds[1].probability, 4);
                Assert.InRange(odds[1].probability, 0.1f + 0.02f * System.Math.Min(stage, 6), 0.2f + 0.02f * System.Math.Min(stage, 5));
            }
            // ResetStages returns the stage, cart speed and timer to the stage 0 values.
            Level.ResetStages();
            Assert.Equal(0, Level._currentStage);
            Assert.Equal(9f, Carts._speed.min);
            Assert.Equal(9, Boxes._boxTimer);

            // 6 points move stage 0 on by one, whatever the surplus.
            Level.IncreaseScore(5);
            Assert.Equal(0, Level._currentStage);
            Level.IncreaseScore(5);
            Assert.Equal(1, Level._currentStage);
        }

        [Fact]
        public void DropsScoreTheCartsPointsTimesTheComboAndALostBoxEndsTheCombo()
        {
            Play();
            // Worked example: the first four drops score their cart's plain points (3, 5, 3, 3).
            // The fifth, sixth and seventh score double (10, 6, 10). The 3-point drops count four
            // boxes in carts and the 5-point drops count three special ones.
            int[] carts = { 3, 5, 3, 3, 5, 3, 5 };
            int[] points = { 3, 5, 3, 3, 10, 6, 10 };
            int total = 0;
            for (int i = 0; i < carts.Length; i++)
            {
                Boxes.BoxInsideCart(carts[i]);
                total += points[i];
                Assert.Equal(total, Score);
            }
            Assert.Equal(7, Boxes.totalBoxesIn);
            Assert.Equal(4, Boxes.boxesInCart);
            Assert.Equal(3, Boxes.boxesInSpecialCart);

            Run(1f);
            // A box lost on the tracks ends the combo, so the next 5-point drop adds only 5.
            Boxes.BoxOnTracks();
            Boxes.BoxInsideCart(5);
            Assert.Equal(total + 5, Score);
        }

        [Fact]
        public void TheCartPoolReusesInactiveCartsBeforeGrowing()
        {
            Play();
            int spawns = 0;
            var last = new Dictionary<Cart, float>();
            // A cart counts as spawned when it is first seen or when its x jumps back. A pooled
            // cart that goes inactive is set to MaxValue, so its reuse counts as a spawn. Between
            // 12 and 20 spawns must come from only 3 or 4 pooled carts, with none listed twice.
            for (int i = 0; i < 3000; i++)
            {
                Host.Frame();
                foreach (Cart c in Object.FindObjectsOfType<Cart>())
                {
                    float x = c.transform.position.x, was;
                    if (!last.TryGetValue(c, out was) || x < was) spawns++;
                    last[c] = x;
                }
                foreach (Cart c in Carts.pooledCarts)
                    if (!c.gameObject.activeSelf) last[c] = float.MaxValue;
            }
            Assert.InRange(spawns, 12, 20);
            Assert.InRange(Carts.pooledCarts.Count, 3, 4);
            Assert.Equal(Carts.pooledCarts.Count, new HashSet<Cart>(Carts.pooledCarts).Count);
        }
    }
}
