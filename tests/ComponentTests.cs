// The components no level script references (issue 12): traps, drops and followers, each built with the
// few objects it needs and run frame by frame.
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Tests
{
    public abstract class WorldTest : GameTest
    {
        /// <summary>A fresh world woken from what build makes (after the persistent GameManager when asked).</summary>
        protected static void World(Action build, bool gameManager = false)
        {
            // The engine is reset before each build, so objects from an earlier world are gone.
            // This is why the fire trap test can call World a second time and get only the
            // intermittent trap. The persistent GameManager is built before the caller's objects,
            // so those objects can find it when the world wakes.
            Engine.Reset();
            Engine.BeginBuild();
            if (gameManager) LoadingScene.BuildPersistent();
            build();
            Engine.EndBuild();
        }

        /// <summary>
        /// playOnAwake is off, so an effect plays only when its component starts it. Burning relies
        /// on this when it reads isPlaying as the trap's on or off state. The one-second duration
        /// and the loop flag are the only other settings the tests need.
        /// </summary>
        protected static ParticleSystem Particles(string name, Transform parent, bool loop = true)
        {
            ParticleSystem ps = Add<ParticleSystem>(Obj(name, parent));
            ps.loop = loop;
            ps.duration = 1f;
            ps.playOnAwake = false;
            return ps;
        }
    }

    public class ComponentTests : WorldTest
    {
        /// <summary>
        /// Builds a trap whose trigger collider is 4 units tall. Its fire-on effect has a start
        /// speed of 8, which the lifetime assertion in the fire trap test checks against.
        /// _isActivated follows intermittent, so an intermittent trap is already running when the
        /// world wakes, while a plain trap waits for Activate.
        /// </summary>
        private static FireTrap FireTrap(bool intermittent)
        {
            Common.SceneAudio();
            GameObject go = Obj("FireTrap", null, Vector3.zero, null, "Traps");
            Add<AudioSource>(go).clip = Clip("Fire");
            Add<SoundEffectManager>(go);
            BoxCollider box = Add<BoxCollider>(go);
            box.isTrigger = true;
            box.size = new Vector3(1f, 4f, 1f);
            Add<Light>(Obj("Light", go.transform));
            FireTrap trap = Add<FireTrap>(go);
            trap._fireOnEffect = Particles("FireOn", go.transform);
            trap._fireOnEffect.startSpeed = 8f;
            trap._fireOffEffect = Particles("FireOff", go.transform);
            trap._isIntermittent = intermittent;
            trap._isActivated = intermittent;
            return trap;
        }

        /// <summary>
        /// The light's enabled flag is taken as the trap's state. The collider, the audio and the
        /// fire-on effect must all match it, and the fire-off effect must be its opposite. So every
        /// call both checks that the parts agree and returns whether the trap burns.
        /// </summary>
        private static bool Burning(FireTrap t)
        {
            bool light = t.GetComponentInChildren<Light>().enabled;
            Assert.Equal(light, t.collider.enabled);
            Assert.Equal(light, t.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(light, t._fireOnEffect.isPlaying);
            Assert.Equal(!light, t._fireOffEffect.isPlaying);
            return light;
        }

        [Fact]
        public void FireTrapBurnsOnActivateAndGoesOutAfterItsDelayOrInBursts()
        {
            FireTrap trap = null;
            // With _autoDeactivate set and a 1-second delay, the trap should go out about one
            // second after it starts.
            World(() => { trap = FireTrap(false); trap._autoDeactivate = true; trap._deactivationDelay = 1f; });
            int on = 0, off = 0;
            trap.OnActivatableActivated += () => on++;
            trap.OnActivatableDeactivated += () => off++;
            // One frame starts the components before the trap is checked in its unlit state.
            Host.Frame();
            Assert.False(Burning(trap));
            Assert.Equal(0.5f, trap._fireOnEffect.startLifetime, 3);   // a 4-unit collider at speed 8
            Assert.Equal(20, trap._fireOnEffect.maxParticles);

            // The trap starts at 0 s and is called again at 0.5 s. At 1.1 s it is already out, so
            // the second call did not restart the delay; a restart would keep it burning until 1.5
            // s. Exactly one activation event and one deactivation event fire.
            trap.Activate();
            Host.Run(0.5f);
            trap.Activate();                                           // already on: no restart
            Assert.True(Burning(trap));
            Host.Run(0.6f);
            Assert.False(Burning(trap));
            Assert.Equal(new[] { 1, 1 }, new[] { on, off });
            // Switched off at once and on again, it still goes out a delay after the new start.
            trap.Activate();
            trap.DeactivateImmediate();
            Host.Run(0.5f);
            trap.Activate();
            Host.Run(0.6f);
            // 0.6 s after the new start is still inside the 1 s delay. The next check, at 1.1 s
            // after the new start, is past it.
            Assert.True(Burning(trap));
            Host.Run(0.5f);
            Assert.False(Burning(trap));

            // The intermittent trap runs from its first frame. It burns at 0.5 s, is out at 1.5 s
            // and burns again at 2.5 s.
            World(() => trap = FireTrap(true));
            Host.Run(0.5f);
            Assert.True(Burning(trap));
            Host.Run(1f);
            Assert.False(Burning(trap));
            Host.Run(1f);
            Assert.True(Burning(trap));
            // The engine recorded no exception during the run. Every test in these files ends with
            // this check.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SwingingTrapSwingsBetweenItsAnglesAndParksWhenDeactivated()
        {
            SwingingTrap trap = null;
            World(() =>
            {
                GameObject go = Obj("Axe");
                trap = Add<SwingingTrap>(go);
                // The rigidbody is kinematic, so the trap's rotation alone decides the pose, with
                // no physics acting on it.
                trap._axeTop = Add<Rigidbody>(go);
                trap._axeTop.isKinematic = true;
                trap._minAngle = -60f;
                trap._maxAngle = 60f;
                trap._swingTime = 1f;
                trap._parkingPosition = SwingingTrap.ParkingPosition.Left;
                go.transform.position = new Vector3(3f, 4f, 0f);
            });
            // DeltaAngle maps eulerAngles.z from 0–360 into −180–180, so the low end of the swing
            // reads as −60 rather than 300.
            Func<float> angle = () => Mathf.DeltaAngle(0f, trap.transform.eulerAngles.z);
            trap.Activate();
            float min = 0f, max = 0f;
            // The 100 frames are sampled for the extreme angles. The swing must come within a
            // degree of each limit and pass neither by more than 0.01, and the position must stay
            // at (3, 4, 0).
            for (int i = 0; i < 100; i++)
            {
                Host.Frame();
                min = Mathf.Min(min, angle());
                max = Mathf.Max(max, angle());
            }
            Assert.InRange(max, 59f, 60.01f);
            Assert.InRange(min, -60.01f, -59f);
            Assert.Equal(new Vector3(3f, 4f, 0f), trap.transform.position);

            // The trap parks on the Left, which these asserts place at the negative end of the
            // swing. The angle taken after 0.8 s must be unchanged 0.5 s later.
            trap.DeactivateImmediate();
            Host.Run(0.8f);
            float parked = angle();
            Assert.InRange(parked, -60f, -56.4f);                      // the stop holds the rotation one step before the park angle
            Host.Run(0.5f);
            Assert.Equal(parked, angle(), 3);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FallingPoleBreaksAfterABandLandsFreesItAndRespawns()
        {
            BandageManager bands = null;
            FallingPoleBasic pole = null;
            World(() =>
            {
                Common.SceneAudio();
                Common.MainCamera(new Vector3(0f, 0f, -60f));
                GameObject phero = Common.Player(Vector3.zero);
                bands = phero.GetComponent<BandageManager>();
                Add<BoxCollider>(Obj("Floor", null, new Vector3(0f, -2f, 0f))).size = new Vector3(20f, 2f, 2f);
                Common.LevelAreas(Vector3.zero);
                GameObject go = Common.Pole("FallingPole", new Vector3(0f, 10f, 0f));
                pole = Add<FallingPoleBasic>(go);
                GameObject platform = Obj("Platform", go.transform, new Vector3(0f, 0.5f, 0f));
                Add<Rigidbody>(platform).isKinematic = true;
                pole._fallingPlatform = platform.transform;
                pole._warningEffect = Particles("Warning", go.transform);
                pole._breakingEffect = Particles("Breaking", go.transform, false);
                pole._fallOffTimeSeconds = 4f;
                pole._respawnTimeSeconds = 2f;
                // Only objects on the Bandages layer are tracked by the pole.
                pole._trackedLayers = Mask("Bandages");
            }, true);
            // One frame lets the player's components start before a band is shot at the pole's
            // screen position. After 1 s exactly one band is attached, and it is attached to the
            // pole.
            Host.Frame();
            bands.ShootNewBandage(Camera.main.WorldToScreenPoint(pole.transform.position));
            Host.Run(1f);
            Bandage band = bands.GetAttachedBandages().Single();
            Assert.Equal(pole.gameObject, band.AttachedTo);
            // With _fallOffTimeSeconds at 4, the checks at about 2.2 s and 4.7 s after the shot
            // fall on either side of the break. Before it, the warning plays and the collider is
            // on. After it, the collider is off, the band is freed and the platform has dropped
            // below 10.
            Host.Run(1.2f);
            Assert.True(pole._warningEffect.isPlaying);
            Assert.True(pole.collider.enabled);
            Host.Run(2.5f);
            Assert.False(pole.collider.enabled);
            Assert.Empty(bands.GetAttachedBandages());
            Assert.NotEqual(Bandage.BandageState.Attached, band.CurrentBandageState);
            Transform platformT = pole._fallingPlatform;
            Assert.True(platformT.position.y < 10f);
            // After 2.3 s more, which is past the 2-second respawn, the pole is solid again. The
            // platform is back at its local offset of 0.5 above the pole at y 10, which gives
            // 10.5, and it is kinematic again.
            Host.Run(2.3f);
            Assert.True(pole.collider.enabled);
            Assert.Equal(new Vector3(0f, 10.5f, 0f), platformT.position);
            Assert.True(platformT.rigidbody.isKinematic);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CollapsablePlatformFallsOnceThePlayerLeavesAndIsGoneTwoSecondsLater()
        {
            GameObject platform = null, player = null;
            World(() =>
            {
                platform = Obj("Platform", null, new Vector3(0f, 0f, 0f));
                // The platform's collider is a trigger, and the player has a kinematic rigidbody,
                // so the physics run reports the overlap. The player's 0.3 sphere at 0.5 above
                // overlaps the platform from the first frame.
                Add<BoxCollider>(platform).isTrigger = true;
                Rigidbody body = Add<Rigidbody>(platform);
                body.isKinematic = true;
                body.useGravity = false;
                Add<CollapsablePlatform>(platform)._rigidbody = body;
                player = Obj("Phero", null, new Vector3(0f, 0.5f, 0f), "Player", "Player");
                Add<SphereCollider>(player).radius = 0.3f;
                Add<Rigidbody>(player).isKinematic = true;
            });
            // While the player stays on it, the platform does not move. Once the player is moved 5
            // units away, it drops to about −2 within a second and is destroyed about 1.1 s later.
            // Unity's overloaded == reads a destroyed object as null.
            Host.Run(0.5f);
            Assert.Equal(Vector3.zero, platform.transform.position);
            player.transform.position = new Vector3(5f, 0f, 0f);
            Host.Run(1f);
            Assert.InRange(platform.transform.position.y, -2.1f, -1.8f);
            Host.Run(1.1f);
            Assert.True(platform == null);
            Assert.Empty(Engine.Exceptions);
        }

        private static GameObject ScarabPrefab()
        {
            GameObject scarab = Obj("Scarab");
            Add<AudioSource>(scarab).clip = new AudioClip("Collect", 0.5f);
            Add<SoundEffectManager>(scarab);
            Add<ScarabFollowPlayer>(scarab);
            Add<MeshRenderer>(Obj("Mesh", scarab.transform));
            Particles("Sparkle", scarab.transform);
            // The scarab's sound clip is 0.5 s long. The object returned is the one Prefab gives
            // back, not the scene object.
            return Prefab(scarab);
        }

        [Fact]
        public void KilledEnemyThatGivesScoreDropsScarabsThatFlyToThePlayer()
        {
            EnemyHitPoints enemy = null, plain = null;
            Transform player = null;
            World(() =>
            {
                Common.SceneAudio();
                player = Obj("Phero", null, new Vector3(0f, -10f, 0f), "Player", "Player").transform;
                GameObject spawner = Prefab(Obj("ScarabSpawner"));
                Add<ScarabSpawner>(spawner)._scarabPrefab = ScarabPrefab();
                foreach (string name in new[] { "Snake", "Scorpion" })
                {
                    GameObject go = Obj(name, null, new Vector3(0f, 0f, 0f), null, "Enemies");
                    Add<SphereCollider>(go);
                    Add<Rigidbody>(go).useGravity = false;
                    GameObject mesh = Obj("Mesh", go.transform);
                    Add<MeshRenderer>(mesh);
                    Add<BoxCollider>(mesh);
                    EnemyHitPoints hp = Add<EnemyHitPoints>(go);
                    hp._startingHitPoints = 2;
                    hp._killEffect = Particles("Death", go.transform, false);
                    hp._scarabSpawnerPrefab = spawner;
                    hp._scarabsRewardMin = 2;
                    hp._scarabsRewardMax = 4;
                    // The two enemies are built the same way. The first becomes plain and the
                    // second becomes enemy, and only enemy is given score after the world is
                    // built.
                    if (plain == null) plain = hp; else enemy = hp;
                }
            }, true);
            enemy.GivesScore = true;
            int deaths = 0;
            enemy.OnEnemyDeath += () => deaths++;
            // HitFor(2) uses up all of the plain enemy's 2 hit points. The scoring enemy takes one
            // Hit per point, so it lives after the first hit and dies on the second. Its death
            // fires the event once and disables its collider at once; its mesh is hidden within
            // 0.6 s.
            plain.HitFor(2);
            enemy.Hit();
            Assert.True(enemy.IsAlive);
            enemy.Hit();
            enemy.Hit();                                               // a hit on the dead enemy kills it no more
            Assert.False(enemy.IsAlive);
            Assert.Equal(1, deaths);
            Assert.False(enemy.collider.enabled);
            Host.Run(0.6f);
            Assert.False(enemy.GetComponentInChildren<MeshRenderer>().enabled);
            // The scarabs that exist now are kept in an array. After 4 s each has either been
            // destroyed (a null reference by Unity's equality) or come within 0.5 of the player at
            // y −10. After 1.5 s more none are left.
            ScarabFollowPlayer[] scarabs = UnityEngine.Object.FindObjectsOfType<ScarabFollowPlayer>();
            Assert.InRange(scarabs.Length, 2, 4);                      // none from the enemy without score
            Host.Run(4f);
            foreach (ScarabFollowPlayer s in scarabs)
                Assert.True(s == null || Vector3.Distance(s.transform.position, player.position) <= 0.5f);
            Assert.True(UnityEngine.Object.FindObjectOfType<ScarabSpawner>() == null);
            Host.Run(1.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ScarabFollowPlayer>());
            // Respawn must make the body non-kinematic again and enable every collider, including
            // the child mesh's box collider.
            enemy.Respawn();
            Assert.False(enemy.rigidbody.isKinematic);
            Assert.All(enemy.GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MaduFollowsThePlayerOrATargetAndBacksOffFromObstacles()
        {
            // The Madu that the BungeeBlast scene builds, with the player held in place.
            Host.Start("W02C02");
            MaduFollow madu = UnityEngine.Object.FindObjectOfType<MaduFollow>();
            Transform player = madu._playerTrans, target = Obj("Cage", null, new Vector3(-40f, 0f, 0f)).transform;
            // The player's body is kinematic, so the player stays wherever the test puts it.
            player.GetComponent<Rigidbody>().isKinematic = true;
            Assert.Equal(BungeeBlastScene.TeleportExit + new Vector3(0f, 5f, -8f), madu.transform.position);
            player.position = new Vector3(40f, 0f, 0f);
            // Speed per frame is the distance moved divided by Time.deltaTime. Across 300 frames
            // the top speed must round to 16 and the last frame must be still. The final distance
            // to the player is measured in x and y only, leaving out z.
            float last = 0f, fastest = 0f;
            for (int i = 0; i < 300; i++)
            {
                Vector3 before = madu.transform.position;
                Host.Frame();
                last = (madu.transform.position - before).magnitude / Time.deltaTime;
                fastest = Mathf.Max(fastest, last);
            }
            Assert.Equal(16f, fastest, 1);
            Assert.Equal(0f, last);
            Assert.InRange(new Vector2(madu.transform.position.x - 40f, madu.transform.position.y).magnitude, 4f, 10f);

            bool reached = false;
            madu.TargetReached += () => reached = true;
            // After 8 s the TargetReached event has fired. An x beyond −34 shows the Madu has left
            // the cage at −40 and is heading back toward the player at +40.
            madu.SetNewFollowTarget(target, true);
            Host.Run(8f);
            Assert.True(reached);
            Assert.True(madu.transform.position.x > -34f);             // back on its way to the player

            Vector3 at = madu.transform.position;
            // A 20-unit sphere on the Default layer is placed right where the Madu is. Within 0.5
            // s the Madu moves toward negative z while its x stays within 0.001.
            GameObject rock = Obj("Rock", null, at, null, "Default");
            Add<SphereCollider>(rock).radius = 20f;
            Host.Run(0.5f);
            Assert.True(madu.transform.position.z < at.z);
            Assert.Equal(at.x, madu.transform.position.x, 3);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
