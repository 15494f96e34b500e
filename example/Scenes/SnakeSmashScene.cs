// W01C01 SnakeSmash (SCENES.md §2.3): a walled arena with Phero on the floor under two poles, four obelisks
// whose creatures are scene children, two gravity wells that spawn creature prefabs, torches, and the
// Challenge01 level with its 15 s timer.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the SnakeSmash level: it turns off collisions inside the Enemies layer, makes the
    /// player, canvas and Challenge01 level with a 15 second timer, then the walled arena and two
    /// poles. A SpawnpointManager receives six spawn points: four obelisks that each own inactive
    /// creature children, and two gravity wells that share one set of creature prefabs and one
    /// death-effect prefab. A TorchesController is tied to both wells, and finally the level is
    /// handed the torch controller and the spawn manager. The level and the canvas hold references
    /// to each other.
    /// </summary>
    public static class SnakeSmashScene
    {
        public static readonly Vector3 CameraPosition = new Vector3(0f, 0f, -60f);

        public static void Build()
        {
            // Creatures score on any contact but a trap, so they must not touch one another.
            int enemies = LayerMask.NameToLayer("Enemies");
            // This is a global physics setting, so it stays in force for any scene loaded later.
            Physics.IgnoreLayerCollision(enemies, enemies, true);

            Common.SceneAudio();
            Common.MainCamera(CameraPosition);
            GameObject phero = Common.Player(new Vector3(0f, -20f, 0f), 60);
            Common.LevelAreas(CameraPosition);
            UI ui = Common.Canvas(LevelName.SnakeSmash, null);

            // Level objects wake after the UI (SCENES.md §2.2).
            Challenge01 level = Add<Challenge01>(Obj("Level"));
            // The level and the UI are linked both ways.
            ui._levelProgression = level;
            level._UI = ui;
            level.greenColor = new Color(0.2f, 0.9f, 0.2f);
            level.redColor = new Color(0.9f, 0.1f, 0.1f);
            level._timeRemaining = 15;
            level._tick = Common.Audio(Obj("TickSFX", level.transform), "TickSFX", false);

            // Arena: floor, ceiling and walls (Default, what the slingshot's pull stops at).
            Common.Wall(null, "Floor", new Vector3(0f, -22f, 0f), new Vector3(84f, 2f, 4f));
            Common.Wall(null, "Ceiling", new Vector3(0f, 33f, 0f), new Vector3(84f, 2f, 4f));
            Common.Wall(null, "WallLeft", new Vector3(-41f, 5f, 0f), new Vector3(2f, 60f, 4f));
            Common.Wall(null, "WallRight", new Vector3(41f, 5f, 0f), new Vector3(2f, 60f, 4f));
            Common.Pole("Pole1", new Vector3(-7f, -10f, 0f));
            Common.Pole("Pole2", new Vector3(7f, -10f, 0f));

            GameObject spawns = Obj("Spawns");
            SpawnpointManager manager = Add<SpawnpointManager>(spawns);
            // Colors reuses the spawn colour for the burst and always sets the ghost colour to
            // white.
            manager._enemyColors = Colors(new Color(1f, 0.5f, 0.1f), new Color(0.9f, 0.9f, 0.2f));
            manager._friendlyColors = Colors(new Color(0.3f, 0.6f, 1f), new Color(0.9f, 0.2f, 0.2f));
            manager._snakeDeathSFX = Clip("SnakeDeath");
            manager._scorpionDeathSFX = Clip("ScorpionDeath");
            manager._geemyDeathSFX = new[] { Clip("GeemyDeath1"), Clip("GeemyDeath2") };
            manager._maxGeemiesInARow = 3;

            // The list order is kept in spawnPoints: obelisks take indices 0 to 3 and the wells 4
            // and 5.
            List<Spawnpoint> points = new List<Spawnpoint>();
            points.Add(Obelisk("Obelisk1", spawns.transform, new Vector3(-24f, 14f, 0f)));
            points.Add(Obelisk("Obelisk2", spawns.transform, new Vector3(5f, 14f, 0f)));
            points.Add(Obelisk("Obelisk3", spawns.transform, new Vector3(24f, 14f, 0f)));
            points.Add(Obelisk("Obelisk4", spawns.transform, new Vector3(-18f, -6f, 0f)));
            // Only the Geemy gets variants (3), so only it carries a Hagareemite; snake and
            // scorpion get none.
            GameObject snake = Creature("Snake", 0), scorpion = Creature("Scorpion", 0), geemy = Creature("Geemy", 3);
            // One effect prefab serves both wells.
            GameObject fx = CreatureFX();
            GravityWellSpawnPoint well1 = Well("Well1", spawns.transform, new Vector3(-35f, -20f, 0f), snake, scorpion, geemy, fx);
            GravityWellSpawnPoint well2 = Well("Well2", spawns.transform, new Vector3(35f, -20f, 0f), snake, scorpion, geemy, fx);
            points.Add(well1);
            points.Add(well2);
            manager.spawnPoints = points.ToArray();

            GameObject torches = Obj("Torches");
            TorchesController controller = Add<TorchesController>(torches);
            controller._torchColor = new Color(1f, 0.6f, 0.2f);
            controller._torches = new[] { Common.Torch("Torch1", torches.transform, new Vector3(-36f, 26f, 0f)), Common.Torch("Torch2", torches.transform, new Vector3(36f, 26f, 0f)) };
            // The torch controller gets the same two well objects the spawn manager holds.
            controller._gravityWells = new[] { well1, well2 };

            level._torchController = controller;
            level._spawnpointManager = manager;
            // The temple torches take the controller's colour so both sets match.
            Decor.Temple(null, controller._torchColor);
            Decor.Level(ui, phero);
        }

        private static CreatureFXColors Colors(Color spawn, Color text)
        {
            return new CreatureFXColors { _spawn = spawn, _burst = spawn, _ghost = Color.white, _text = text };
        }

        /// <summary>An obelisk: kinematic body (creature contacts reach it), spawn effect, two sounds, death
        /// effects, a score text, and the inactive creatures it shows.</summary>
        private static ObeliskSpawnPoint Obelisk(string name, Transform parent, Vector3 position)
        {
            GameObject go = Obj(name, parent, position);
            // Being kinematic, the obelisk has a Rigidbody but is not moved by physics.
            Add<Rigidbody>(go).isKinematic = true;
            Add<ParticleSystem>(go);
            Common.Audio(go, "CreatureDeath", false);
            Common.Audio(go, "EnemyDeath", false);
            ObeliskSpawnPoint point = Add<ObeliskSpawnPoint>(go);
            point._cooldown = 1f;
            // Death effects are ordered Burst then Ghost.
            point._deathEffects = new[] { Add<ParticleSystem>(Obj("Burst", go.transform)), Add<ParticleSystem>(Obj("Ghost", go.transform)) };
            GameObject canvas = Obj("ScoreCanvas", go.transform, new Vector3(0f, 3f, 0f));
            Add<Canvas>(canvas);
            Common.Text("ScoreAdded", canvas.transform);
            // Each creature is made at the obelisk's origin and left inactive.
            point._snake = ObeliskCreature("Snake", go.transform, 0);
            point._scorpion = ObeliskCreature("Scorpion", go.transform, 0);
            point._geemy = ObeliskCreature("Geemy", go.transform, 3);
            return point;
        }

        private static GameObject ObeliskCreature(string name, Transform parent, int variants)
        {
            // The fifth argument puts the creature on the Enemies layer, which the Build step set
            // to ignore itself.
            GameObject go = Obj(name, parent, Vector3.zero, null, "Enemies");
            Add<SphereCollider>(go).radius = 2f;
            Add<MeshRenderer>(go);
            if (variants > 0) Variants(go, variants);
            go.SetActive(false);
            return go;
        }

        /// <summary>A Hagareemite with its inactive friend variants (Geemy1..3).</summary>
        private static void Variants(GameObject go, int count)
        {
            // The Hagareemite sits on the creature itself; count 3 makes inactive children Geemy1,
            // Geemy2 and Geemy3.
            Hagareemite h = Add<Hagareemite>(go);
            h.hagareemites = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                h.hagareemites[i] = Obj("Geemy" + (i + 1), go.transform);
                Add<MeshRenderer>(h.hagareemites[i]);
                h.hagareemites[i].SetActive(false);
            }
        }

        /// <summary>A gravity-well creature prefab: Enemies body with a solid collider.</summary>
        private static GameObject Creature(string name, int variants)
        {
            // Names get a "Well" prefix, e.g. "WellSnake"; unlike obelisk creatures these carry a
            // Rigidbody and their collider is not a trigger.
            GameObject go = Obj("Well" + name, null, Vector3.zero, null, "Enemies");
            Add<Rigidbody>(go);
            Add<SphereCollider>(go).radius = 1.5f;
            Add<GravityWellCreature>(go);
            if (variants > 0) Variants(go, variants);
            return Prefab(go);
        }

        /// <summary>The death effect prefab of well creatures: two sounds, two bursts, a score text.</summary>
        private static GameObject CreatureFX()
        {
            // Holds the same sounds, bursts and score text as an obelisk, but as a prefab.
            GameObject go = Obj("WellCreatureFX");
            Common.Audio(go, "CreatureDeath", false);
            Common.Audio(go, "EnemyDeath", false);
            Add<GravityWellCreatureFX>(go);
            Add<ParticleSystem>(Obj("Burst", go.transform));
            Add<ParticleSystem>(Obj("Ghost", go.transform));
            Common.Text("ScoreAdded", Obj("ScoreCanvas", go.transform, new Vector3(0f, 3f, 0f)).transform);
            return Prefab(go);
        }

        /// <summary>A gravity well from its root on the floor up to the ceiling: spawn effect on the root, the well trigger
        /// (tag GravityWell) with its particles, and a trap at the top where creatures escape.</summary>
        private static GravityWellSpawnPoint Well(string name, Transform parent, Vector3 position, GameObject snake, GameObject scorpion, GameObject geemy, GameObject fx)
        {
            GameObject go = Obj(name, parent, position);
            Add<ParticleSystem>(go);
            GravityWellSpawnPoint point = Add<GravityWellSpawnPoint>(go);
            point._cooldown = 1f;
            point.FXPrefab = fx;
            point._snake = snake;
            point._scorpion = scorpion;
            point._geemy = geemy;

            // Centred 26 up and 52 tall, the trigger spans local y 0 to 52; with the root at y -20
            // that is world -20 to 32, exactly the ceiling's lower face.
            GameObject wellObj = Obj("GravityWell", go.transform, new Vector3(0f, 26f, 0f), "GravityWell");
            BoxCollider box = Add<BoxCollider>(wellObj);
            box.isTrigger = true;
            box.size = new Vector3(8f, 52f, 4f);
            Add<ParticleSystem>(Obj("WellParticles", wellObj.transform));
            GravityWell well = Add<GravityWell>(wellObj);
            // The well reacts to both the Enemies and Player layers.
            well._activeOn = Mask("Enemies", "Player");

            // The trap at local 51 is world y 31, so it spans 30.5 to 31.5, just under the ceiling
            // and inside the well's top.
            GameObject trap = Obj("Top", go.transform, new Vector3(0f, 51f, 0f), null, "Traps");
            Add<BoxCollider>(trap).size = new Vector3(8f, 1f, 4f);
            return point;
        }
    }
}
