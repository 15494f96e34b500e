// The player's controls (issue 10) on a small level assembled from the host's own parts: shoot and
// stick bands, slingshot, cut, hit enemies, get hit, animation, camera and collision sounds.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Example;
using GameAnalyticsSDK;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;
using static Example.Build;
using static Bandage.BandageState;

namespace Tests
{
    /// <summary>
    /// Every test calls Level first, which fills the player, bands and body fields and subscribes
    /// shot, so the input helpers below depend on that set-up having run.
    /// </summary>
    public class PlayerControlsTests : GameTest
    {
        /// <summary>
        /// The poles mirror each other about x = 0 at height 8, so their midpoint (0, 8, 0) is the
        /// point the slingshot tests measure launch direction and stretch against.
        /// </summary>
        static readonly Vector3 PoleLeft = new Vector3(-8f, 8f, 0f), PoleRight = new Vector3(8f, 8f, 0f);
        GameObject player;
        BandageManager bands;
        Rigidbody body;
        /// <summary>
        /// Bands are added in the order OnBandageShot fires, so shot[i] is the i-th band of a test;
        /// entries stay in the list after their objects are destroyed, which is why tests check
        /// them with Unity's == null rather than by count.
        /// </summary>
        readonly List<Bandage> shot = new List<Bandage>();

        /// <summary>Poles at (±8, 8), a pickup box at (14, -4), an enemy at (-14, -1), a floor at y = -5; Start pressed.</summary>
        void Level(bool followCamera = false)
        {
            Host.Start();
            Engine.Reset();
            Engine.BeginBuild();
            // The persistent loading-scene objects get their own BeginBuild/EndBuild pass, ahead
            // of the level's objects.
            LoadingScene.BuildPersistent();
            Engine.EndBuild();
            Engine.BeginBuild();
            Common.SceneAudio();
            Camera camera = Common.MainCamera(new Vector3(0f, 0f, -60f));
            // Without a CameraController the camera stays at z = -60, so the screen positions the
            // tap helpers compute from world points stay the same for the whole test.
            if (followCamera) Add<CameraController>(camera.gameObject);
            player = Common.Player(Vector3.zero);
            Common.LevelAreas(new Vector3(0f, 0f, -60f));
            Common.Canvas(LevelName.SnakeSmash, null);
            Common.Pole("PoleLeft", PoleLeft);
            Common.Pole("PoleRight", PoleRight);
            // The fifth argument of Obj is the layer, so the box is on "PickUpObjects" and the
            // enemy below on "Enemies".
            GameObject box = Obj("Box", null, new Vector3(14f, -4f, 0f), null, "PickUpObjects");
            Add<Rigidbody>(box);
            Add<BoxCollider>(box).size = new Vector3(2f, 2f, 2f);
            GameObject enemy = Obj("Enemy", null, new Vector3(-14f, -1f, 0f), null, "Enemies");
            Rigidbody enemyBody = Add<Rigidbody>(enemy);
            // The enemy floats without gravity, and drag 5 slows the push a band hit gives it.
            enemyBody.useGravity = false;
            enemyBody.drag = 5f;
            Add<SphereCollider>(enemy).radius = 1.5f;
            Add<MeshRenderer>(enemy);
            EnemyHitPoints hitPoints = Add<EnemyHitPoints>(enemy);
            // Two hit points let the enemy test see one band hit leave it alive at 1 and a second
            // hit kill it.
            hitPoints._startingHitPoints = 2;
            hitPoints._killEffect = Add<ParticleSystem>(Obj("KillEffect", enemy.transform));
            // Neither autoplay nor loop, so in the enemy test isPlaying is true only because of
            // the kill.
            hitPoints._killEffect.playOnAwake = hitPoints._killEffect.loop = false;
            // Centred at y = -6 with height 2, the floor's top face is at y = -5.
            Add<BoxCollider>(Obj("Floor", null, new Vector3(0f, -6f, 0f))).size = new Vector3(200f, 2f, 4f);
            Engine.EndBuild();
            PlayerPrefs.SetInt("SnakeSmashPlayed", 1);
            // 1.6 s of frames run before the Start button is clicked.
            Run(1.6f);
            Host.Click("Start");
            bands = player.GetComponent<BandageManager>();
            // Subscribed only after Start is clicked, so shot holds only bands fired by the test
            // itself.
            bands.OnBandageShot += shot.Add;
            body = player.GetComponent<Rigidbody>();
            Run(0.1f);
        }

        /// <summary>
        /// Camera.main gives pixel x and y with depth in z; callers use only x and y.
        /// </summary>
        static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

        static void TapAt(Vector3 world) { Vector3 s = Screen(world); Host.Tap(s.x, s.y); }

        /// <summary>
        /// half is half the swipe vector: for centre c and half (4, -2, 0) the finger drags from c
        /// - (4, -2, 0) to c + (4, -2, 0), passing through c.
        /// </summary>
        static void SwipeAcross(Vector3 world, Vector3 half)
        {
            Vector3 a = Screen(world - half), b = Screen(world + half);
            Host.Drag(a.x, a.y, b.x, b.y);
        }

        /// <summary>Presses on the player and moves the finger to a world point over 0.4 s, holding it.</summary>
        void Pull(Vector3 to)
        {
            // The button goes down at the player's current screen position at once; each of the 20
            // scheduled steps, 0.02 s apart, moves it 1/20 further along the straight screen line,
            // so step 20 reaches end at 0.4 s.
            Vector3 from = Screen(player.transform.position), end = Screen(to);
            Input.SetMouse(from, true);
            for (int i = 1; i <= 20; i++)
            {
                // p is declared inside the loop, so each scheduled lambda captures its own point
                // rather than the last one.
                Vector3 p = Vector3.Lerp(from, end, i / 20f);
                Host.At(0.02f * i, () => Input.SetMouse(p, true));
            }
        }

        /// <summary>
        /// Lifts the button where the pointer already is and advances one frame, so release
        /// handlers have run before the caller asserts.
        /// </summary>
        static void Release() { Input.SetMouse(Input.mousePosition, false); Host.Frame(); }

        /// <summary>
        /// The poles are tapped 0.1 s apart and both bands get 1 s to fly and attach; right after
        /// Level these are shot[0] and shot[1].
        /// </summary>
        void TwoBands()
        {
            TapAt(PoleLeft);
            Run(0.1f);
            TapAt(PoleRight);
            Run(1f);
            Assert.Equal(2, bands.GetAttachedBandages().Length);
        }

        [Fact]
        public void TapShootsBandsThatStickToPolesAndPickupsAndWithdrawFromNothing()
        {
            Level();
            // A band into empty space goes its length, withdraws and is destroyed.
            TapAt(new Vector3(0f, 25f, 0f));
            // At 0.25 s the band is still travelling, by 0.45 s it is coming back, and by 1.45 s
            // its object is gone.
            Run(0.25f);
            Assert.Equal(Shooting, shot[0].CurrentBandageState);
            Run(0.2f);
            Assert.Equal(Withdrawing, shot[0].CurrentBandageState);
            Run(1f);
            Assert.True(shot[0] == null);

            TapAt(PoleLeft);
            Run(0.3f);
            Bandage first = shot[1];
            Assert.Equal(Attached, first.CurrentBandageState);
            Assert.True(first.AttachedTo.name == "PoleLeft" && Vector3.Distance(PoleLeft, first.EndPointTransform.position) < 0.01f);
            // The band's end carries a SpringJoint tied to the player's Rigidbody, which is what
            // pulls the player toward an attached pole.
            Assert.Same(body, first.EndPointTransform.GetComponent<SpringJoint>().connectedBody);
            ParticleSystem touch = GameObject.Find("TouchEffect(Clone)").GetComponent<ParticleSystem>();
            Assert.True(Vector3.Distance(PoleLeft, touch.transform.position) < 0.3f && touch.isPlaying);
            // At most two hold: the oldest is released.
            TapAt(PoleRight);
            Run(0.3f);
            // shot[2] holds the right pole and shot[3] holds the left one again; when the third
            // holding band attaches, the first band's object is destroyed, and the remaining two
            // are listed oldest first.
            TapAt(PoleLeft);
            Run(0.5f);
            Assert.Equal(new[] { shot[2], shot[3] }, bands.GetAttachedBandages());
            Assert.True(first == null);

            // A pickup is lifted toward the player; a second pickup band is let go.
            Vector3 boxStart = GameObject.Find("Box").transform.position;
            TapAt(boxStart);
            Run(0.3f);
            Assert.Equal(Lifting, shot[4].CurrentBandageState);
            // The second tap on the box fires shot[5], which detaches, while shot[4] stays the
            // pickup band.
            TapAt(GameObject.Find("Box").transform.position);
            Run(0.3f);
            Assert.Same(shot[4], bands.PickupBandage);
            Assert.Equal(Detached, shot[5].CurrentBandageState);
            Run(1f);
            Vector3 box = GameObject.Find("Box").transform.position;
            // Starting from (14, -4), the box must move more than 3 toward the player at the
            // origin and rise more than 0.3.
            Assert.True(box.x < boxStart.x - 3f && box.y > boxStart.y + 0.3f);
            // The pickup band is not among the attached bands, so the count still shows only the
            // two pole bands.
            Assert.Equal(2, bands.GetAttachedBandages().Length);
            // A pickup band that lets go by itself frees the pickup for the next band.
            shot[4].Detach();
            Run(0.3f);
            Assert.True(!bands.HasPickupBandage && bands.PickupBandage == null);
            // All seven tests in this class end by requiring Engine.Exceptions to be empty.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PanFromThePlayerPullsWithinTheStretchLimitAndLaunchesTowardTheBandsCentre()
        {
            Level();
            TwoBands();
            SlingshotHandler sling = player.GetComponent<SlingshotHandler>();
            Pull(new Vector3(0f, -3f, 0f));
            Run(0.6f);
            // While slinging the body has drag 50 and no gravity, so it stays near the finger
            // instead of falling.
            Assert.True(sling.IsSlinging && body.drag == 50f && !body.useGravity && sling._slingStartSound.IsPlaying);
            LineRenderer preview = player.transform.FindChild("SlingTrajectory(Clone)").GetComponent<LineRenderer>();
            // The 20-point preview line rises more than 5 from its first to its second point, so
            // the predicted path goes up toward the poles.
            Assert.True(preview.vertexCount == 20 && preview.GetPosition(1).y > preview.GetPosition(0).y + 5f);
            Vector3 pulled = player.transform.position;
            Assert.True(Vector3.Distance(pulled, new Vector3(0f, -3f, 0f)) < 1.1f);

            Release();
            // Launch velocity is (midpoint of the bands − pulled position) × 7: pulled to (0, -3,
            // 0) it is (0, 11, 0) × 7 = (0, 77, 0), within 1.
            Assert.True(Vector3.Distance(body.velocity, (new Vector3(0f, 8f, 0f) - pulled) * 7f) < 1f);
            Assert.True(!sling.IsSlinging && body.drag == 0f && sling._releaseSound.IsPlaying);
            // Releasing lets go of every band; shot[1], the right band, is now Detached.
            Assert.Empty(bands.GetAttachedBandages());
            Assert.Equal(Detached, shot[1].CurrentBandageState);
            Run(0.2f);
            Assert.Equal("SlingShot", player.GetComponent<Animator>().currentState);

            // Near the top of the flight the player slows: the release sound fades out.
            Run(6.5f);
            Assert.Equal(1f, sling._releaseSound.AudioSources[0].volume);
            Run(2f);
            Assert.Equal(0f, sling._releaseSound.AudioSources[0].volume, 2);
            Assert.Equal("Idle", player.GetComponent<Animator>().currentState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LosingABandMidPullCancelsTheSlingshotAndAFarPullIsClampedAt14()
        {
            Level();
            TwoBands();
            SlingshotHandler sling = player.GetComponent<SlingshotHandler>();
            // The target (30, 8) is 30 from the bands' midpoint (0, 8), so the pull stops at 14
            // from it, checked to one decimal.
            Pull(new Vector3(30f, 8f, 0f));
            Run(2f);
            Assert.Equal(14f, Vector3.Distance(player.transform.position, (PoleLeft + PoleRight) * 0.5f), 1);

            // Losing one band during a pull ends the sling: drag goes back to 0, gravity returns
            // and the preview line is removed.
            bands.Detach(bands.GetAttachedBandages()[0]);
            Run(0.1f);
            Assert.True(!sling.IsSlinging && body.drag == 0f && body.useGravity);
            Assert.Null(player.transform.FindChild("SlingTrajectory(Clone)"));
            Release();
            // Releasing after the cancel gives no launch, so the speed stays under 5.
            Assert.True(body.velocity.magnitude < 5f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PanAcrossABandCutsItAndTheCutEffectFollowsTheFinger()
        {
            Level();
            TwoBands();
            // The box tap adds a pickup band, which GetAttachedBandages does not list, so left and
            // right are still the two pole bands.
            TapAt(GameObject.Find("Box").transform.position);
            Run(0.5f);
            Bandage left = bands.GetAttachedBandages()[0], right = bands.GetAttachedBandages()[1];
            // The swipe is 8 by 4 through the midpoint between the left band's end and the player,
            // so it crosses that band's line and not the right one's.
            SwipeAcross((left.EndPointTransform.position + player.transform.position) * 0.5f, new Vector3(4f, -2f, 0f));
            Run(0.2f);
            Transform effect = GameObject.Find("CutEffect(Clone)").transform;
            // The finger's screen position is turned into a world point 58 units in front of the
            // camera, near the depth where the bands lie.
            Vector3 finger = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 58f));
            Assert.True(effect.GetComponent<ParticleSystem>().isPlaying && Vector3.Distance(finger, effect.position) < 1.5f);
            // 0.3 s later the cut effect has stopped, the left band is Detached, and the right
            // band is the only one left attached.
            Run(0.3f);
            Assert.False(effect.GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(Detached, left.CurrentBandageState);
            Assert.Equal(new[] { right }, bands.GetAttachedBandages());

            // Across the pickup band too.
            Bandage pickup = bands.PickupBandage;
            // A horizontal swipe across the pickup band's midpoint cuts it without affecting the
            // right pole band.
            SwipeAcross((pickup.EndPointTransform.position + player.transform.position) * 0.5f, new Vector3(-4f, 0f, 0f));
            Run(0.5f);
            Assert.True(pickup.CurrentBandageState == Detached && bands.PickupBandage == null);
            Assert.Equal(new[] { right }, bands.GetAttachedBandages());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ABandEndHittingAnEnemyHitsPushesAndKillsItAndLetsGo()
        {
            Level();
            GameObject enemy = GameObject.Find("Enemy");
            EnemyHitPoints hitPoints = enemy.GetComponent<EnemyHitPoints>();
            // The push strength is set on the band prefab's HitObject, inactive children included,
            // so every band fired afterwards carries it.
            bands._bandagePrefab.GetComponentInChildren<HitObject>(true)._pushStrength = 10f;
            TapAt(enemy.transform.position);
            Run(0.3f);
            // The first hit takes the enemy from 2 to 1, pushes it away from the player in -x,
            // drops the band and spawns a hit effect.
            Assert.True(hitPoints.CurrentHitPoints == 1 && hitPoints.IsAlive);
            Assert.True(enemy.GetComponent<Rigidbody>().velocity.x < -1f);
            Assert.Equal(Detached, shot[0].CurrentBandageState);
            Assert.NotNull(GameObject.Find("BandageHitEffect(Clone)"));

            // Before the second shot, 1 s passes.
            Run(1f);
            TapAt(enemy.transform.position);
            Run(0.3f);
            // The kill turns the collider off at once and plays the kill effect; the renderer
            // stays visible until some time in the next 0.5 s.
            Assert.True(!hitPoints.IsAlive && hitPoints._killEffect.isPlaying && !enemy.GetComponent<Collider>().enabled);
            Assert.True(enemy.GetComponent<Renderer>().enabled);
            Run(0.5f);
            Assert.False(enemy.GetComponent<Renderer>().enabled);
            Assert.Empty(bands.GetAttachedBandages());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnEnemyHitDropsTheBandsAndATrapAtZeroKillsThePlayer()
        {
            Level();
            PlayerHitPoints hitPoints = player.GetComponent<PlayerHitPoints>();
            // With 2 hit points, one snake hit leaves 1 and the trap then takes the last.
            hitPoints.SetHitPoints(2);
            bool killed = false;
            hitPoints.OnKill += () => killed = true;
            TwoBands();
            // The snake starts 2.5 to the player's left on the "Enemies" layer and moves at 30
            // toward the player, reaching it well within the 0.4 s run.
            GameObject snake = Obj("Snake", null, player.transform.position + new Vector3(-2.5f, 0f, 0f), null, "Enemies");
            Add<SphereCollider>(snake).radius = 1f;
            // _destroyOnHit false keeps the snake in place after the hit, so it is destroyed
            // explicitly later.
            Add<HitObject>(snake)._destroyOnHit = false;
            Rigidbody snakeBody = Add<Rigidbody>(snake);
            snakeBody.useGravity = false;
            snakeBody.velocity = new Vector3(30f, 0f, 0f);
            Run(0.4f);
            // An enemy hit costs one hit point and drops both bands without killing.
            Assert.True(hitPoints.CurrentHitPoints == 1 && !killed);
            Assert.Empty(bands.GetAttachedBandages());

            // Spikes under the falling player.
            Object.Destroy(snake);
            // The player restarts at rest above the spikes, whose 6-by-1 box centred at (-5, -4.5)
            // spans x -8 to -2 with its top at y -4.
            player.transform.position = new Vector3(-5f, 0f, 0f);
            body.velocity = Vector3.zero;
            GameObject spikes = Obj("Spikes", null, new Vector3(-5f, -4.5f, 0f), null, "Traps");
            Add<BoxCollider>(spikes).size = new Vector3(6f, 1f, 2f);
            HitObject spikeHit = Add<HitObject>(spikes);
            spikeHit._destroyOnHit = false;
            // The trap type shows up in the death analytics event, "Died:SpikesNorth".
            spikeHit._trapType = Trap.SpikesNorth;
            Run(0.9f);
            Assert.True(killed && hitPoints.CurrentHitPoints == 0);
            Assert.Contains("design WOM:Stat:Died:SpikesNorth", GameAnalytics.Events);
            Assert.True(GameObject.Find("PlayerDeath(Clone)").GetComponent<ParticleSystem>().isPlaying && hitPoints._killSound.IsPlaying);
            // After death the global tap and the player's pan gesture are off, the body is hidden
            // and the Rigidbody is kinematic.
            Assert.False(GameManager.Instance.GlobalTapGesture.enabled || player.GetComponent<PanGesture>().enabled);
            Assert.False(player.transform.FindChild("Body").GetComponent<Renderer>().enabled);
            Assert.True(body.isKinematic);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnimationFollowsThePrioritiesCameraFollowsAndHardLandingsSoundLoud()
        {
            Level(followCamera: true);
            Animator animator = player.GetComponent<Animator>();
            PlayerAnimationManager animation = player.GetComponent<PlayerAnimationManager>();
            AudioSource bump = player.GetComponent<AudioSource>();

            // A long fall is Falling, its hard landing picks the loud list; a soft one the default list.
            player.transform.position = new Vector3(0f, 40f, 0f);
            Run(2.2f);
            Assert.Equal("Falling", animator.currentState);
            Run(1f);
            Assert.True(bump.clip.name.StartsWith("LoudBump") && animator.currentState == "Idle");
            Run(1f);
            player.transform.position = new Vector3(0f, 2f, 0f);
            Run(1.5f);
            Assert.StartsWith("Bump", bump.clip.name);

            // Gravity well over bands, teleporter over everything (the body turns to face the camera).
            TapAt(PoleLeft);
            // Entering a gravity well overrides the attached band: one band still holds, yet the
            // state is GravityWell.
            animation.SetEvent(PheroAnimEvent.GravityWellEnter);
            Run(0.3f);
            Assert.True(bands.GetAttachedBandages().Length == 1 && animator.currentState == "GravityWell");
            animation.SetEvent(PheroAnimEvent.GravityWellExit);
            // A teleporter entered right after the well exits ends in Idle with the body turned
            // within 31° of 180° about y.
            animation.SetEvent(PheroAnimEvent.TeleporterEntered);
            Run(1f);
            Assert.Equal("Idle", animator.currentState);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), player.transform.FindChild("Body").rotation) < 31f);

            // The camera follows at its zoom, trailing by the drift it allows (6 at zoom 80).
            Transform camera = Camera.main.transform;
            CameraController controller = camera.GetComponent<CameraController>();
            // With bands gone and the player placed at (60, -4), the camera has 12 s to catch up.
            bands.DetachAll();
            player.transform.position = new Vector3(60f, -4f, 0f);
            body.velocity = Vector3.zero;
            Run(12f);
            Assert.True(controller.MaxDistance == 6f && camera.position.z == -80f);
            // At zoom 80 the drift is 6, so the camera settles about 60 − 6 = 54 in x, 6 from the
            // player.
            Assert.InRange(camera.position.x, 53.5f, 54.01f);
            Assert.InRange(Vector2.Distance(camera.position, player.transform.position), 5.9f, 6.2f);

            // Paused, the camera holds still but its real-time wait still ends.
            Host.Click("Pause");
            Vector3 held = camera.position;
            bool waited = false;
            // The local iterator waits on the controller's real-time coroutine and sets waited
            // only when that wait finishes.
            IEnumerator Wait() { yield return controller.StartCoroutine(controller.WaitForRealSeconds(0.5f)); waited = true; }
            controller.StartCoroutine(Wait());
            player.transform.position = new Vector3(0f, -4f, 0f);
            Run(1f);
            // Pause sets timeScale to 0; the camera stays put although the player moved, yet the
            // 0.5 s real-time wait still ends within the 1 s run.
            Assert.True(Time.timeScale == 0f && waited && camera.position == held);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Rules()
        {
            // BandageCutter's segment test: crossing, parallel, end to end (collinear or touching), apart.
            MethodInfo cross = typeof(BandageCutter).GetMethod("FasterLineSegmentIntersection", BindingFlags.NonPublic | BindingFlags.Static);
            bool Crosses(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy) =>
                (bool)cross.Invoke(null, new object[] { new Vector2(ax, ay), new Vector2(bx, by), new Vector2(cx, cy), new Vector2(dx, dy) });
            // The third case is an L: (0,0)–(4,0) and (4,0)–(4,3) share only the point (4,0), and
            // that counts as crossing.
            Assert.True(Crosses(0, 0, 4, 4, 0, 4, 4, 0) && Crosses(4, 4, 0, 0, 4, 0, 0, 4) && Crosses(0, 0, 4, 0, 4, 0, 4, 3));
            // Collinear segments that meet end to end at (4,0) do not count as crossing, and a
            // segment at x = 5 misses one that ends at x = 4.
            Assert.False(Crosses(0, 0, 4, 0, 0, 1, 4, 1) || Crosses(0, 0, 4, 0, 4, 0, 8, 0) || Crosses(0, 0, 4, 0, 5, -1, 5, 1));

            Level();
            // At most _maxBandageCount bands fly at once.
            bands._maxBandageCount = 1;
            TapAt(new Vector3(0f, 25f, 0f));
            Run(0.1f);
            TapAt(new Vector3(5f, 25f, 0f));
            Run(0.1f);
            Assert.Single(shot);

            // With auto-kill off an enemy stays alive at zero; SetHitPoints refuses zero or less.
            EnemyHitPoints enemy = GameObject.Find("Enemy").GetComponent<EnemyHitPoints>();
            enemy._autoKillOnZeroHitPoints = false;
            // Hit for 3 with 2 points, the enemy falls to -1; SetHitPoints(0) is refused, and with
            // auto-kill off it stays alive.
            enemy.HitFor(3);
            enemy.SetHitPoints(0);
            Assert.True(enemy.CurrentHitPoints == -1 && enemy.IsAlive);
            PlayerHitPoints playerHitPoints = player.GetComponent<PlayerHitPoints>();
            // A negative value is refused too, and the player keeps 1.
            playerHitPoints.SetHitPoints(-2);
            Assert.Equal(1, playerHitPoints.CurrentHitPoints);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
