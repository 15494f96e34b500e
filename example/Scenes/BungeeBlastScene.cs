// W02C02 BungeeBlast (SCENES.md §2.6): Phero drops from the teleport exit through the auto-shooter into the
// stopper between two poles, is slung toward +x into the cage area, and teleporters around that area end
// each shot. Layout (z = 0): exit T (-3, 18), auto-shooter (-3, 10), stopper (-1.5, 0), poles (0, ±6),
// blocker x = 3, no-return trigger x = 6, cage area centre (30, 0) 20 x 20, exit bridge y = -12.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class BungeeBlastScene
    {
        public static readonly Vector3 TeleportExit = new Vector3(-3f, 18f, 0f);

        public static void Build()
        {
            Common.SceneAudio();
            Camera camera = Common.MainCamera(new Vector3(0f, 0f, -60f));
            Add<CameraController>(camera.gameObject)._defaultLevelZoom = 80f;
            GameObject phero = Common.Player(TeleportExit);
            Common.LevelAreas(new Vector3(15f, 0f, 0f));

            UI ui = Common.Canvas(LevelName.BungeeBlast, null);
            Image lives = Common.Image("Lives", ui._inGameScreen.transform);

            GameObject level = Obj("LevelController");
            Transform l = level.transform;
            GameObject shooter = Trigger("BandageAutoShooter", l, new Vector3(-3f, 10f, 0f), new Vector3(6f, 2f, 2f));
            Add<MeshRenderer>(shooter);
            Add<BandageAutoShooter>(shooter);
            GameObject noReturn = Trigger("NoReturnTrigger", l, new Vector3(6f, 0f, 0f), new Vector3(1f, 50f, 2f));
            Add<NoReturnController>(noReturn);
            GameObject blocker = Obj("Blocker", noReturn.transform, new Vector3(-3f, 0f, 0f));
            Add<BoxCollider>(blocker).size = new Vector3(1f, 50f, 2f);
            GameObject stopper = Trigger("PheroStopper", l, new Vector3(-1.5f, 0f, 0f), new Vector3(5f, 4f, 2f));
            Add<MeshRenderer>(stopper);
            Add<PheroStopper>(stopper);
            Add<CameraSlingShotController>(Obj("CameraSlingShotController", l, new Vector3(15f, 0f, 0f)));
            GameObject hole = Obj("CaveHoleFallingBoulder", l, new Vector3(30f, 22f, 0f));
            Add<FallinBoulderScript>(hole)._boulderPrefab = BoulderPrefab();
            GameObject area = Obj("CageSpawnArea", l, new Vector3(30f, 0f, 0f));
            area.transform.localScale = new Vector3(20f, 20f, 1f);
            Add<MeshRenderer>(area);

            LevelController controller = Add<LevelController>(level);
            controller._cagePrefab = CagePrefab();
            controller._pole1 = Common.Pole("Pole1", new Vector3(0f, 6f, 0f)).transform;
            controller._pole2 = Common.Pole("Pole2", new Vector3(0f, -6f, 0f)).transform;
            controller._imgLives = lives;

            // Teleporters around the cage area and behind the poles, all exiting at T.
            Transform exit = Obj("TeleportExit", null, TeleportExit).transform;
            ParticleSystem smoke = Common.Effect("Smoke");
            smoke.startLifetime = 1f;
            Teleporter("Teleporter_Floor", new Vector3(20f, -25f, 0f), new Vector3(100f, 2f, 4f), exit, smoke.gameObject);
            Teleporter("Teleporter_Wall", new Vector3(55f, 0f, 0f), new Vector3(2f, 52f, 4f), exit, smoke.gameObject);
            Teleporter("Teleporter_Ceiling", new Vector3(30f, 27f, 0f), new Vector3(50f, 2f, 4f), exit, smoke.gameObject);
            Teleporter("Teleporter_Back", new Vector3(-25f, 0f, 0f), new Vector3(2f, 52f, 4f), exit, smoke.gameObject);

            // The freed friends hop onto the bridge below the cages and walk off toward its end point.
            GameObject bridge = Obj("ExitBridge", null, new Vector3(20f, -12f, 0f), "ExitBridge");
            BoxCollider deck = Add<BoxCollider>(bridge);
            deck.isTrigger = true;
            deck.size = new Vector3(40f, 1f, 2f);
            Obj("EndPoint", bridge.transform, new Vector3(-20f, 0f, 0f));

            GameObject crystals = Obj("Crystals", null, new Vector3(30f, 0f, 10f));
            Renderer[] crystalRenderers = new Renderer[3];
            for (int i = 0; i < crystalRenderers.Length; i++)
            {
                crystalRenderers[i] = Add<MeshRenderer>(Obj("Crystal" + (i + 1), crystals.transform, new Vector3(i * 10f - 10f, -10f, 0f)));
            }
            controller._scriptCrystalController = Add<CrystalController>(crystals);
            controller._scriptCrystalController._crystals = crystalRenderers;

            MaduFollow madu = Add<MaduFollow>(Obj("Madu", null, new Vector3(-3f, 23f, -8f)));
            madu._playerTrans = phero.transform;
            madu._avoidanceLayerMask = Mask("Default");
            Decor.Cave(null);
            Decor.Level(ui, phero);
        }

        private static GameObject Trigger(string name, Transform parent, Vector3 position, Vector3 size)
        {
            GameObject go = Obj(name, parent, position);
            BoxCollider box = Add<BoxCollider>(go);
            box.isTrigger = true;
            box.size = size;
            return go;
        }

        private static void Teleporter(string name, Vector3 position, Vector3 size, Transform exit, GameObject smoke)
        {
            GameObject go = Trigger(name, null, position, size);
            go.tag = "Teleporter";
            Add<MeshRenderer>(go);
            Common.Audio(go, "TeleportSFX");
            TeleporterScript teleporter = Add<TeleporterScript>(go);
            teleporter._teleportPosition = exit;
            teleporter._layerMask = Mask("Player");
            teleporter._smokeEffect = smoke;
        }

        /// <summary>The cage (SCENES.md §2.6): a kinematic box with bars, a foot point for the friend, a rope and two effects.</summary>
        private static GameObject CagePrefab()
        {
            GameObject cage = Obj("Cage");
            Add<Rigidbody>(cage).isKinematic = true;
            Add<BoxCollider>(cage).size = new Vector3(5f, 5f, 2f);
            Add<AudioSource>(cage);
            CageScript script = Add<CageScript>(cage);
            script._minImpactVelocity = 10f;
            script._woodMaterial = new Material((Shader)null) { name = "Wood" };
            script._goldMaterial = new Material((Shader)null) { name = "Gold" };
            script._woodBreakingSound = Clip("WoodBreaking");
            script._goldBreakingSound = Clip("GoldBreaking");
            script._friends = new[] { FriendPrefab("Geemy1"), FriendPrefab("Geemy2") };

            Transform body = Obj("CageBody", cage.transform).transform;
            for (int i = 0; i < 4; i++)
            {
                GameObject bar = Obj("Bar" + (i + 1), body, new Vector3(i * 1.5f - 2.25f, 0f, 0f));
                Add<MeshRenderer>(bar);
                Add<Rigidbody>(bar).isKinematic = true;
            }
            Obj("FootPosition", cage.transform, new Vector3(0f, -2f, 0f));
            Add<MeshRenderer>(Obj("Rope", cage.transform, new Vector3(0f, 12f, 0f)));
            Add<ParticleSystem>(Obj("ScarabParticleSystem", cage.transform)).playOnAwake = false;
            GameObject extraLife = Obj("PheroParticleSystem", cage.transform);
            Add<ParticleSystem>(extraLife).playOnAwake = false;
            Common.Audio(extraLife, "ExtraLife");
            return Prefab(cage);
        }

        private static GameObject FriendPrefab(string name)
        {
            GameObject friend = Obj(name);
            Add<Animator>(friend);
            Add<AudioSource>(friend);
            Add<GeemyController>(friend)._sndGeemyFreed = new[] { Clip(name + "Freed1"), Clip(name + "Freed2") };
            Add<MeshRenderer>(Obj("GeemyFaceSad", friend.transform));
            return Prefab(friend);
        }

        private static GameObject BoulderPrefab()
        {
            GameObject boulder = Obj("Boulder");
            Add<Rigidbody>(boulder);
            Add<SphereCollider>(boulder).radius = 1.5f;
            Add<MeshRenderer>(boulder);
            return Prefab(boulder);
        }
    }
}
