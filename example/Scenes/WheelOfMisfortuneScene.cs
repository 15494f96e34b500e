// W01C02 WheelOfMisfortune (SCENES.md §2.4): two spiked wheels at the centre of a walled arena, an inner
// fire ring (parked above the arena until stage 1) and an outer one, torches and tinted sprites, the
// normal scarab clusters, the special scarab, two poles above the player's start on the floor.
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the WheelOfMisfortune level: an orthographic camera, the player, the canvas and a
    /// Challenge02 level object that receives every part made here. Two spiked wheels sit at the
    /// origin; the inner fire ring starts at y 60 above the arena while the outer ring is at the
    /// origin. Torches get an empty well list, four sprites go to a colour manager, and one scene
    /// scarab serves as the special scarab while a second scarab becomes the pooled prefab. Poles
    /// and arena walls close the build, with Decor added last.
    /// </summary>
    public static class WheelOfMisfortuneScene
    {
        public static readonly Vector3 CameraPosition = new Vector3(0f, 0f, -60f);
        /// <summary>
        /// y 60 is above the ceiling (which spans y 32 to 34), so the inner ring starts out of the
        /// arena.
        /// </summary>
        public static readonly Vector3 InnerFireTrapStart = new Vector3(0f, 60f, 0f);

        public static void Build()
        {
            Common.SceneAudio();
            // Orthographic: the game projects taps and cuts at the camera's depth, exact only so (SCENES.md §1.4).
            Camera camera = Common.MainCamera(CameraPosition);
            // With size 34 the view is 68 high, from y -34 to 34, covering the floor (-33 to -31)
            // and the ceiling (32 to 34).
            camera.orthographic = true;
            camera.orthographicSize = 34f;
            // At y -30 the player starts just above the floor's top face at -31.
            GameObject phero = Common.Player(new Vector3(0f, -30f, 0f));
            Common.LevelAreas(CameraPosition);
            UI ui = Common.Canvas(LevelName.WheelOfMisfortune, null);

            // Awake order: Challenge02 (it hands itself to both scarab controllers), then the special
            // scarab, then the controllers (SCENES.md §2.4, §4.1).
            Challenge02 level = Add<Challenge02>(Obj("Level"));
            ui._levelProgression = level;
            level._UI = ui;
            level.greenColor = new Color(0.3f, 1f, 0.3f);

            // Spikes sit 12 from the centre on the big wheel (radius 2) and 5 on the small one
            // (radius 1).
            level._bigWheel = Wheel("BigWheel", 12f, 2f);
            level._smallWheel = Wheel("SmallWheel", 5f, 1f);

            // The ring object carries both the FireTrapController and the RotateWheel, so turning
            // it turns every flame.
            GameObject inner = Obj("InnerFireTrap", null, InnerFireTrapStart);
            level._innerFiretrap = FireRing(inner, 8f, 4, Trap.FlamesInner);
            level._innerFiretrapRotation = Add<RotateWheel>(inner);
            // The outer ring is at the origin: 8 flames 45° apart at radius 22.
            level._outerFiretrap = FireRing(Obj("OuterFireTrap"), 22f, 8, Trap.FlamesOuter);

            GameObject torches = Obj("Torches");
            TorchesController torchController = Add<TorchesController>(torches);
            torchController._torches = new[] { Common.Torch("Torch", torches.transform, new Vector3(-30f, 20f, 2f)), Common.Torch("Torch", torches.transform, new Vector3(30f, 20f, 2f)) };
            // An empty array, not null: this level has no wells for the torches.
            torchController._gravityWells = new GravityWellSpawnPoint[0];
            torchController._torchColor = Color.white;
            level._torchController = torchController;

            GameObject sprites = Obj("Sprites");
            SpriteColorManager colors = Add<SpriteColorManager>(sprites);
            var spriteList = new List<SpriteRenderer>();
            // The sprites are stacked at z 3, 4, 5 and 6.
            for (int i = 0; i < 4; i++)
                spriteList.Add(Add<SpriteRenderer>(Obj("Sprite" + i, sprites.transform, new Vector3(0f, 0f, 3f + i))));
            colors._sprites = spriteList.ToArray();
            level._spriteColorController = colors;

            // The special scarab is a scene object, not a prefab, scaled to 1.5.
            GameObject special = Scarab("SpecialScarab", false);
            special.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            NormalScarabController normal = Add<NormalScarabController>(Obj("ScarabSpawner"));
            normal.scarabPrefab = Scarab("PooledScarab", true);
            normal._scarabColor = new Color(1f, 0.85f, 0.2f);
            normal.clusterRadius = 4f;
            normal.minScarabRadius = 1.8f;
            normal.minRadiusAroundPlayer = 10f;
            normal._scarabSize = 0.85f;
            level._normalScarabController = normal;

            SpecialScarabController specialController = Add<SpecialScarabController>(Obj("Special"));
            specialController._specialScarab = special.GetComponent<PooledScarab>();
            specialController._specialScarabTimeout = new Range(5f, 10f);
            specialController.spawnRadiusStart = 10f;
            specialController.spawnRadiusEnd = 25f;
            specialController.minRadiusAroundPlayer = 15f;
            specialController._chanceToSpawnEvery = 30f;
            specialController._stopFlamesFor = 10f;
            level._specialScarabController = specialController;

            Common.Pole("Pole1", new Vector3(-8f, -24f, 0f));
            Common.Pole("Pole2", new Vector3(8f, -24f, 0f));
            Arena();
            Decor.Temple(null, Color.red);
            Decor.Level(ui, phero);
        }

        /// <summary>A wheel at the origin with four spikes (N, E, S, W) at the given radius.</summary>
        private static RotateWheel Wheel(string name, float radius, float spikeRadius)
        {
            GameObject wheel = Obj(name);
            Add<SpriteRenderer>(wheel);
            RotateWheel rotate = Add<RotateWheel>(wheel);
            // Speed 0 leaves the wheels still until something sets it.
            rotate._speed = 0f;
            rotate._wheelTurnSFX = Common.Sound<SoundEffectManager>(name + "TurnSFX", wheel.transform);
            Trap[] traps = { Trap.SpikesNorth, Trap.SpikesEast, Trap.SpikesSouth, Trap.SpikesWest };
            // Directions match the traps index by index: North with up, so radius 12 gives (0, 12,
            // 0).
            Vector3[] at = { Vector3.up, Vector3.right, Vector3.down, Vector3.left };
            for (int i = 0; i < 4; i++)
            {
                // Substring(6) drops the first six letters of the enum name: SpikesNorth gives
                // North, so the object is named "SpikesNorth".
                GameObject spike = Obj("Spikes" + traps[i].ToString().Substring(6), wheel.transform, at[i] * radius, null, "Traps");
                Add<SphereCollider>(spike).radius = spikeRadius;
                HitObject hit = Add<HitObject>(spike);
                // Spikes hit through plain collisions, where fire traps below hit through their
                // trigger.
                hit._hitOnCollider = true;
                hit._destroyOnHit = false;
                hit._hitStrength = 1;
                hit._trapType = traps[i];
            }
            return rotate;
        }

        /// <summary>A ring of fire traps pointing outward from the ring's centre.</summary>
        private static FireTrapController FireRing(GameObject ring, float radius, int count, Trap trap)
        {
            FireTrapController controller = Add<FireTrapController>(ring);
            for (int i = 0; i < count; i++)
            {
                // Angles step evenly: count 4 gives 0, 90, 180, 270; count 8 gives steps of 45.
                float angle = 360f * i / count;
                Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
                // Rotating up about z turns it counter-clockwise: i = 1 of 4 at radius 8 gives
                // local (-8, 0, 0).
                GameObject flame = Obj("FireTrap_" + i, ring.transform, rotation * Vector3.up * radius, null, "Traps");
                // The flame is turned by the same angle, so its 4-high box points outward from the
                // ring's centre.
                flame.transform.localRotation = rotation;
                Common.Audio(flame, "FireSFX");
                Add<SoundEffectManager>(flame);
                BoxCollider box = Add<BoxCollider>(flame);
                box.isTrigger = true;
                box.size = new Vector3(1.5f, 4f, 1.5f);
                FireTrapBasic fire = Add<FireTrapBasic>(flame);
                fire._fireOnEffect = Add<ParticleSystem>(Obj("FireOn", flame.transform));
                fire._fireOnEffect.startSpeed = 8f;
                fire._fireOffEffect = Add<ParticleSystem>(Obj("FireOff", flame.transform));
                HitObject hit = Add<HitObject>(flame);
                // Hits come from the trigger only, matching the trigger box set above.
                hit._hitOnTrigger = true;
                hit._hitOnCollider = false;
                hit._destroyOnHit = false;
                hit._trapType = trap;
            }
            return controller;
        }

        /// <summary>A scarab (SCENES.md §2.4 PooledScarab): trigger, pickup sound, sprite and pickup effect.</summary>
        private static GameObject Scarab(string name, bool prefab)
        {
            // Made at y -100, well below the floor at -32 and out of view.
            GameObject scarab = Obj(name, null, new Vector3(0f, -100f, 0f));
            Add<SphereCollider>(scarab).isTrigger = true;
            Common.Audio(scarab, name + "SFX");
            Add<SoundEffectManager>(scarab);
            Add<PooledScarab>(scarab);
            Add<SpriteRenderer>(Obj("Sprite", scarab.transform));
            Add<ParticleSystem>(Obj("TakeEffect", scarab.transform));
            if (prefab) Engine.MakePrefab(scarab);
            return scarab;
        }

        /// <summary>Floor, ceiling and side walls (Default layer) that keep the player in view.</summary>
        private static void Arena()
        {
            GameObject arena = Obj("Arena");
            // The side walls at x ±36, 2 wide, leave inner faces at ±35; the floor's top is at
            // -31.
            Common.Wall(arena.transform, "Floor", new Vector3(0f, -32f, 0f), new Vector3(80f, 2f, 6f));
            Common.Wall(arena.transform, "Ceiling", new Vector3(0f, 33f, 0f), new Vector3(80f, 2f, 6f));
            Common.Wall(arena.transform, "WallLeft", new Vector3(-36f, 0f, 0f), new Vector3(2f, 66f, 6f));
            Common.Wall(arena.transform, "WallRight", new Vector3(36f, 0f, 0f), new Vector3(2f, 66f, 6f));
        }
    }
}
