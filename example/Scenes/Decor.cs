// Decor the scene builders add (SCENES.md §3): backgrounds, torches, spinners, front-drawn particles,
// UI gradients, touch targets and a decorative rope. Nothing looks these up.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class Decor
    {
        /// <summary>W01 levels: the tiled temple back wall, two torches and a spinning snake.</summary>
        public static void Temple(Transform parent, Color torchColour)
        {
            Quad("TempleBackground", parent, new Vector3(0f, 0f, 20f), new Vector3(200f, 100f, 1f)).AddComponent<TempleBackgroundAutoTiler>();
            Torch("TorchLeft", parent, new Vector3(-30f, 15f, 10f), torchColour);
            Torch("TorchRight", parent, new Vector3(30f, 15f, 10f), torchColour);
            Add<MeshRenderer>(Obj("SnakeStatue", parent, new Vector3(0f, 25f, 15f))).gameObject.AddComponent<RotateSnake>();
        }

        /// <summary>W02 levels: the cave back wall with drifting fog and tiled side walls.</summary>
        public static void Cave(Transform parent)
        {
            GameObject back = Quad("CaveBackground", parent, new Vector3(0f, 0f, 20f), new Vector3(200f, 100f, 1f));
            back.AddComponent<CaveBackgroundFogAnimator>();
            back.AddComponent<MaterialAutoTile>().textureType = MaterialAutoTile.TextureType.Background_50units;
            foreach (float x in new[] { -70f, 70f })
                Quad(x < 0f ? "WallLeft" : "WallRight", parent, new Vector3(x, 0f, 10f), new Vector3(15f, 90f, 1f))
                    .AddComponent<MaterialAutoTile>().textureType = MaterialAutoTile.TextureType.Walls_15units;
        }

        /// <summary>A torch (MainMenu doors, temple walls): child flames and light coloured on enable.</summary>
        public static StaticTorch Torch(string name, Transform parent, Vector3 position, Color colour)
        {
            GameObject torch = Obj(name, parent, position);
            Add<ParticleSystem>(Obj("Flames", torch.transform));
            Add<Light>(Obj("Light", torch.transform, new Vector3(0f, 1f, -1f)));
            StaticTorch t = Add<StaticTorch>(torch);
            t._torchColour = colour;
            return t;
        }

        /// <summary>Every level: a gradient on the UI background, a touch target on the canvas, the cut effect drawn in front.</summary>
        public static void Level(UI ui, GameObject phero)
        {
            Gradient(ui._uiBackground, Color.white, Color.gray);
            TouchTarget("TouchArea", ui.transform);
            FrontParticles(phero.GetComponent<BandageCutter>()._cutEffectPrefab.GetComponent<ParticleSystem>());
        }

        /// <summary>Draws an effect (e.g. the cut or touch effect prefab) on the UIFrontRender sorting layer.</summary>
        public static void FrontParticles(ParticleSystem effect)
        {
            if (effect.GetComponent<Renderer>() == null) Add<ParticleSystemRenderer>(effect.gameObject);
            Add<ParticleFrontRenderer>(effect.gameObject);
        }

        /// <summary>A vertical colour gradient on a UI graphic (e.g. the level UI background).</summary>
        public static Gradient Gradient(Graphic graphic, Color top, Color bottom)
        {
            Gradient g = Add<Gradient>(graphic.gameObject);
            g.topColor = top;
            g.bottomColor = bottom;
            return g;
        }

        /// <summary>An invisible full-size raycast target on a canvas (TouchScript to uGUI).</summary>
        public static ButtonCollider TouchTarget(string name, Transform canvas)
        {
            GameObject go = Common.Panel(name, canvas);
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return Add<ButtonCollider>(go);
        }

        /// <summary>A band drawn from its anchor to Phero every frame (MainMenu, W02C01).</summary>
        public static UpdateBandage Rope(Vector3 anchor, Transform phero)
        {
            GameObject rope = Obj("Rope", null, anchor);
            Add<LineRenderer>(rope);
            UpdateBandage u = Add<UpdateBandage>(rope);
            u.phero = phero;
            return u;
        }

        private static GameObject Quad(string name, Transform parent, Vector3 position, Vector3 scale)
        {
            GameObject quad = Obj(name, parent, position);
            quad.transform.localScale = scale;
            Add<MeshRenderer>(quad);
            return quad;
        }
    }
}
