// W02C01 CrateEscape (SCENES.md §2.5): Phero stands in a niche on a ledge above the mine tracks, three
// boxes wait on the shelf to his right. A band pulls the first box under Phero; cutting it drops the box
// into a cart rolling along the tracks below (from x = -50 to +50).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class CrateEscapeScene
    {
        public static readonly Vector3 CameraPosition = new Vector3(0f, 0f, -60f);
        public static readonly Vector3 PheroPosition = new Vector3(0f, 9f, 0f);
        public static readonly Vector3 BoxStart = new Vector3(8f, 9f, 0f);
        public const float CartY = -13.5f;

        public static void Build()
        {
            Common.SceneAudio();
            Common.MainCamera(CameraPosition);
            // Bands here are for the boxes only: they stick to nothing else.
            GameObject phero = Common.Player(PheroPosition);
            phero.GetComponent<BandageManager>()._bandagesStickTo = Mask("PickUpObjects");
            Common.LevelAreas(CameraPosition);
            UI ui = Common.Canvas(LevelName.CrateEscape, null);

            GameObject level = Obj("Level");
            Challenge03 challenge = Add<Challenge03>(level);
            challenge._UI = ui;
            challenge.greenColor = new Color(0.4f, 1f, 0.4f);
            ui._levelProgression = challenge;

            BoxManager boxes = Add<BoxManager>(Obj("Boxes"));
            boxes._UI = challenge;
            boxes.boxPrefabs = BoxPrefab();
            boxes.boxStartPos = BoxStart;
            boxes.spawnPoint = BoxStart;
            boxes._boxTimer = 9;
            GameObject effect = Obj("BoxEffect", boxes.transform, BoxStart);
            boxes._effect = Add<ParticleSystem>(effect);
            boxes._effect.playOnAwake = false;
            challenge._boxManager = boxes;

            CartManager carts = Add<CartManager>(Obj("Carts"));
            carts._cartPrefab = CartPrefab();
            carts.cartStartPoint = new Vector3(-50f, CartY, 0f);
            carts.cartEndPoint = new Vector3(50f, CartY, 0f);
            carts._cooldown = 2f;
            challenge._cartManager = carts;

            GameObject crystals = Obj("Crystals");
            List<Renderer> crystalRenderers = new List<Renderer>();
            for (int i = 0; i < 3; i++)
            {
                MeshRenderer crystal = Add<MeshRenderer>(Obj("Crystal" + i, crystals.transform, new Vector3(-30f + 30f * i, 25f, 5f)));
                crystal.sharedMaterial = new Material(Shader.Find("Crystal"));
                crystalRenderers.Add(crystal);
            }
            challenge._crystalController = Add<CrystalController>(crystals);
            challenge._crystalController._crystals = crystalRenderers.ToArray();

            // The tracks the carts roll on; a box landing here is lost.
            Solid("Tracks", new Vector3(0f, -16f, 0f), new Vector3(140f, 2f, 4f), "Floor");
            // Phero's niche: a ledge with a low wall on each side keeps him in place while a box pulls.
            Solid("Ledge", new Vector3(0f, 7.5f, 0f), new Vector3(4f, 1f, 4f), null);
            Solid("NicheLeft", new Vector3(-1.75f, 8.5f, 0f), new Vector3(0.5f, 1f, 4f), null);
            Solid("NicheRight", new Vector3(1.75f, 8.5f, 0f), new Vector3(0.5f, 1f, 4f), null);
            // The shelf holding the waiting boxes (x 6 to 20).
            Solid("Shelf", new Vector3(13f, 7.5f, 0f), new Vector3(14f, 1f, 4f), null);
            // Below the ledge: a box pulled past this line can no longer be grabbed.
            BoxCollider noReturn = Solid("NoReturnLine", new Vector3(0f, 3f, 0f), new Vector3(16f, 1f, 4f), "NoReturn");
            noReturn.isTrigger = true;
            Decor.Cave(null);
            Decor.Level(ui, phero);
        }

        private static BoxCollider Solid(string name, Vector3 position, Vector3 size, string tag)
        {
            GameObject go = Obj(name, null, position, tag);
            BoxCollider box = Add<BoxCollider>(go);
            box.size = size;
            Add<MeshRenderer>(go);
            return box;
        }

        /// <summary>A 2x2 box (its shader exposes _Alpha) with a world-space countdown text.</summary>
        private static GameObject BoxPrefab()
        {
            GameObject box = Obj("Box");
            Add<MeshRenderer>(box).sharedMaterial = new Material(Shader.Find("Diffuse"));
            box.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_Alpha", 1f);
            Rigidbody body = Add<Rigidbody>(box);
            body.drag = 0.5f;
            Add<BoxCollider>(box).size = new Vector3(2f, 2f, 2f);
            Box script = Add<Box>(box);
            script._diffuse = Shader.Find("Diffuse");
            script._transparentDiffuse = Shader.Find("Transparent/Diffuse");
            GameObject canvas = Obj("TimerCanvas", box.transform, new Vector3(0f, 0f, -1.1f));
            Add<Canvas>(canvas);
            script.txtTime = Common.Text("Time", canvas.transform);
            return Prefab(box);
        }

        /// <summary>A mine cart: trigger box (tag MineCart) with the Cart, a friend on board, two wheels, scarabs and sounds.</summary>
        private static GameObject CartPrefab()
        {
            GameObject cart = Obj("Cart", null, Vector3.zero, "MineCart");
            BoxCollider trigger = Add<BoxCollider>(cart);
            trigger.isTrigger = true;
            trigger.size = new Vector3(4f, 3f, 4f);
            Add<Rigidbody>(cart).useGravity = false;
            Add<MeshRenderer>(cart);
            Cart script = Add<Cart>(cart);
            script.geemy = Obj("Geemy", cart.transform, new Vector3(0f, 1.5f, 0f));
            Add<MeshRenderer>(script.geemy);
            script._wheels = new[]
            {
                Add<RotateWheel>(Obj("WheelBack", cart.transform, new Vector3(-1.2f, -1.5f, 0f))),
                Add<RotateWheel>(Obj("WheelFront", cart.transform, new Vector3(1.2f, -1.5f, 0f)))
            };
            script._sound = Common.Sound<SoundEffectManager>("ScarabsSFX", cart.transform);
            script._scarabs = Add<ParticleSystem>(Obj("Scarabs", cart.transform, new Vector3(0f, 1.5f, 0f)));
            script._scarabs.playOnAwake = false;
            script._audioSource = Add<AudioSource>(cart);
            script._clips = new[] { Clip("GeemyCheer1"), Clip("GeemyCheer2") };
            return Prefab(cart);
        }
    }
}
