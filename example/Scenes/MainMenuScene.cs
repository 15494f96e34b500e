// Build index 1 (SCENES.md §2.1): the menu camera in front of four level doors (fixed order: BungeeBlast,
// SnakeSmash, CrateEscape, WheelOfMisfortune at x = 0, 40, 80, 120), a promo door left of the first,
// the menu Phero and Madu, the floor, the scene audio and the MenuUI canvas.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;
using static Example.Common;

namespace Example
{
    /// <summary>
    /// Builds the main menu scene: the camera with its MenuCameraController, one Door per entry of
    /// DoorLevels, a promo door, the floor, a menu Phero and Madu, and the MenuUI canvas. Build
    /// creates the doors before the canvas, and wires the camera controller last, because the
    /// controller takes the door array, the canvas's white screen and the canvas's swipe sound.
    /// Canvas builds the whole UI tree and hands back its MenuUI, which gets a link back to the
    /// camera controller. Torches are parented to the level doors only, so each stays beside the
    /// door it belongs to.
    /// </summary>
    public static class MainMenuScene
    {
        /// <summary>
        /// The order of this array sets the order and place of the doors: entry i stands at x = i *
        /// DoorSpacing, so CrateEscape (index 2) is at x = 80.
        /// </summary>
        public static readonly LevelName[] DoorLevels = { LevelName.BungeeBlast, LevelName.SnakeSmash, LevelName.CrateEscape, LevelName.WheelOfMisfortune };
        public const float DoorSpacing = 40f;

        public static void Build()
        {
            SceneAudio();
            Camera camera = MainCamera(new Vector3(0f, 6f, -25f));
            MenuCameraController menuCamera = Add<MenuCameraController>(camera.gameObject);

            // Adding a level here adds its door, its torch and its slot in menuCamera.doors with
            // no other change.
            Door[] doors = new Door[DoorLevels.Length];
            for (int i = 0; i < doors.Length; i++)
            {
                // The object name comes from the enum value, e.g. index 1 gives "Door_SnakeSmash"
                // at (40, 0, 5).
                doors[i] = Add<Door>(DoorObject("Door_" + DoorLevels[i], new Vector3(i * DoorSpacing, 0f, 5f)));
                doors[i].leadToLevel = DoorLevels[i];
            }
            // The promo door gets no Door component and is not in the doors array, so the camera
            // controller is never handed it; at x = -16 it stands left of the first door.
            DoorObject("PromoDoor", new Vector3(-16f, 0f, 5f));

            // Centred at x = 60 and 300 wide, the floor spans x -90 to 210, which covers the promo
            // door at -16 and the last door at 120.
            GameObject floor = Obj("Floor", null, new Vector3(60f, -0.5f, 0f));
            Add<BoxCollider>(floor).size = new Vector3(300f, 1f, 20f);

            GameObject phero = Obj("Phero");
            Rigidbody body = Add<Rigidbody>(phero);
            Add<SphereCollider>(phero).radius = Constants.PHERO_COLLIDER_RADIUS;
            Add<Animator>(phero);
            Add<MeshRenderer>(Obj("Body", phero.transform));
            Add<BandageManager>(phero);
            PlayerAnimationManager animation = Add<PlayerAnimationManager>(phero);

            GameObject madu = Obj("Madu", null, new Vector3(5f, 3f, -5f));
            Add<MeshRenderer>(madu);

            // The canvas must exist before the wiring below, since the white screen is made on it
            // and swipeSFX is read from it.
            MenuUI ui = Canvas();
            menuCamera.whiteScreen = Image("WhiteScreen", ui.transform);
            menuCamera.swipeSFX = ui.swipeSFX;
            menuCamera.minPixelsThreshold = 50f;
            menuCamera.doors = doors;
            // The same offset the camera was placed at in MainCamera above, (0, 6, -25).
            menuCamera.cameraOffset = new Vector3(0f, 6f, -25f);
            menuCamera.phero = phero.transform;
            menuCamera.pheroRB = body;
            menuCamera.pheroAnimation = animation;
            menuCamera.madu = madu.transform;
            menuCamera.maduSpeed = 1f;
            menuCamera.maduOffset = new Vector3(5f, -3f, 20f);
            ui._cameraController = menuCamera;
            // Each torch is a child of its door at local (6, 4, 0), so torch i ends up at world x
            // = i * 40 + 6.
            for (int i = 0; i < doors.Length; i++) Decor.Torch("Torch" + i, doors[i].transform, new Vector3(6f, 4f, 0f), Color.yellow);
            // The rope is anchored 24 units above the first door's x = 0.
            Decor.Rope(new Vector3(0f, 24f, 0f), phero.transform);
        }

        /// <summary>A door (tag MenuDoor): collider covering the screen centre seen from its camera spot, animator, swirl, open sound.</summary>
        private static GameObject DoorObject(string name, Vector3 position)
        {
            GameObject go = Obj(name, null, position, "MenuDoor");
            BoxCollider box = Add<BoxCollider>(go);
            // Raising the centre by 6 lets the 14-high box span local y -1 to 13 and x -6 to 6.
            box.center = new Vector3(0f, 6f, 0f);
            box.size = new Vector3(12f, 14f, 2f);
            Add<Animator>(go);
            Add<ParticleSystem>(Obj("Swirl", go.transform, new Vector3(0f, 6f, -1f))).playOnAwake = false;
            // Switching off playOnAwake keeps the open sound silent until something plays it.
            Sound<SoundEffectManager>("OpenSFX", go.transform).GetComponent<AudioSource>().playOnAwake = false;
            return go;
        }

        private static MenuUI Canvas()
        {
            GameObject root = Panel("MenuUI", null);
            Add<Canvas>(root);
            MenuUI ui = Add<MenuUI>(root);
            Transform r = root.transform;
            ui._soundOn = Resources.Load<Sprite>("SoundOn");
            ui._soundOff = Resources.Load<Sprite>("SoundOff");
            ui._platformOn = Resources.Load<Sprite>("PlatformOn");
            ui._platformOff = Resources.Load<Sprite>("PlatformOff");

            ui.swipeSFX = Sound<SoundEffectManager>("SwipeSFX", r);
            ui.swipeSFX.GetComponent<AudioSource>().playOnAwake = false;
            ui._buttonClick = Audio(Obj("ButtonClick", r), "ButtonClick");
            ui._buttonClick.playOnAwake = false;

            // Each arrow starts at its anchored position and is given an end 20 units further out:
            // the left one goes from x -360 to -380.
            ui.MoveLeftButton = Arrow("MoveLeft", r, new Vector2(-360f, 0f), new Vector2(-380f, 0f));
            ui.MoveRightButton = Arrow("MoveRight", r, new Vector2(360f, 0f), new Vector2(380f, 0f));

            GameObject settings = Panel("SettingsPanel", r);
            // The chained assignment stores the SettingsPanel both on the MenuUI and in the local
            // used below.
            SettingsPanel panel = ui._settingsPanel = Add<SettingsPanel>(settings);
            ui._btnToggleSettings = Button("Settings", settings.transform);
            panel._btnSettings = ui._btnToggleSettings.GetComponent<RectTransform>();
            panel._pnlShareButtons = (RectTransform)Panel("ShareButtons", settings.transform).transform;
            // Share buttons sit 240 left of the settings panel and game buttons 155 below it.
            panel._pnlShareButtons.localPosition = new Vector3(-240f, 0f, 0f);
            ui._btnPlatformSignInOut = Button("GooglePlay", panel._pnlShareButtons);
            ui._btnLeaderboards = Button("Leaderboards", panel._pnlShareButtons);
            panel._pnlGameButtons = (RectTransform)Panel("GameButtons", settings.transform).transform;
            panel._pnlGameButtons.localPosition = new Vector3(0f, -155f, 0f);
            ui._btnSound = Button("Sound", panel._pnlGameButtons);
            ui._btnOpenCredits = Button("Credits", panel._pnlGameButtons);

            GameObject credits = ui._credits = Panel("CreditsScreen", r, false);
            ui._creditsContent = (RectTransform)Panel("CreditsContent", credits.transform).transform;
            Text("CreditsText", ui._creditsContent, "Credits");
            ui._btnCloseCredits = Button("CloseCredits", credits.transform);

            GameObject exit = ui._exitDialog = Panel("ExitDialog", r, false);
            Text("ExitQuestion", exit.transform, "Exit the game?");
            ui._btnExitGame = Button("Exit", exit.transform);
            ui._btnCancelExit = Button("CancelExit", exit.transform);

            ui._txtConnectionFailed = Text("ConnectionFailed", r);
            Text fps = Text("FPS", r);
            // The FPS component is given the same Text it sits on; the MenuUI keeps the
            // GameObject, not the Text.
            Add<FPS>(fps.gameObject).uiText = fps;
            ui._fpsCounter = fps.gameObject;

            Add<TapToEnter>(Text("TapToEnter", r, "Tap to enter").gameObject);
            Text version = Text("Version", r);
            Add<VersionDisplay>(version.gameObject).txtVersion = version;
            return ui;
        }

        private static UIArrows Arrow(string name, Transform parent, Vector2 start, Vector2 end)
        {
            Button button = Button(name, parent);
            ((RectTransform)button.transform).anchoredPosition = start;
            UIArrows arrows = Add<UIArrows>(button.gameObject);
            arrows.endPosition = end;
            return arrows;
        }
    }
}
