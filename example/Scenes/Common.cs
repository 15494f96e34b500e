// What every level scene shares (SCENES.md §1): the camera, the scene audio, the player Phero with its
// band prefab and effects, the LevelAreas touch surface and the in-level UI canvas.
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class Common
    {
        public static GameObject SceneAudio()
        {
            GameObject go = Obj("SceneAudio");
            Audio(go, "Music");
            Add<SceneAudioManager>(go);
            return go;
        }

        public static Camera MainCamera(Vector3 position)
        {
            GameObject go = Obj("Main Camera", null, position, "MainCamera");
            return Add<Camera>(go);
        }

        public static ParticleSystem Effect(string name)
        {
            GameObject go = Prefab(Obj(name));
            return Add<ParticleSystem>(go);
        }

        /// <summary>A particle effect prefab that plays once for half a second.</summary>
        public static ParticleSystem OneShot(string name)
        {
            ParticleSystem effect = Effect(name);
            effect.loop = false;
            effect.duration = 0.5f;
            return effect;
        }

        /// <summary>A child with an AudioSource (placeholder clip) and a sound effect manager of type T.</summary>
        public static T Sound<T>(string name, Transform parent) where T : SoundEffectsManager
        {
            GameObject go = Obj(name, parent);
            Audio(go, name, false);
            T sfx = Add<T>(go);
            if (sfx is SoundEffectPlayRandom random) random._soundEffects = new List<AudioClip> { Clip(name + "1"), Clip(name + "2") };
            return sfx;
        }

        public static GameObject BandagePrefab()
        {
            GameObject bandage = Prefab(Obj("Bandage"));
            Add<LineRenderer>(bandage);
            Set(Add<Bandage>(bandage), "_bandageTouchEffect", OneShot("TouchEffect"));
            GameObject end = Obj("EndPoint", bandage.transform, Vector3.zero, null, "Bandages");
            Add<Rigidbody>(end).useGravity = false;
            Add<SphereCollider>(end).radius = 0.3f;
            Add<BandageEndPoint>(end);
            HitObject hit = Add<HitObject>(end);
            hit._destroyOnHit = false;
            hit._hitOnCollider = true;
            hit._onHitEffect = OneShot("BandageHitEffect").gameObject;
            Engine.MakePrefab(bandage);
            return bandage;
        }

        /// <summary>The player (tag and layer Player) at a position on the z = 0 plane.</summary>
        public static GameObject Player(Vector3 position, int bandageLength = 30)
        {
            GameObject phero = Obj("Phero", null, position, "Player", "Player");
            Add<Rigidbody>(phero);
            Add<SphereCollider>(phero).radius = Constants.PHERO_COLLIDER_RADIUS;
            SphereCollider touch = Add<SphereCollider>(phero);
            touch.isTrigger = true;
            touch.radius = 3f;
            Add<PanGesture>(phero);
            Obj("BandagePoint", phero.transform, new Vector3(0f, 0.5f, 0f));
            Add<MeshRenderer>(Obj("Body", phero.transform));

            BandageManager bandages = Add<BandageManager>(phero);
            bandages._bandagePrefab = BandagePrefab();
            bandages._bandageLength = bandageLength;
            bandages._maxAttachedBandages = 2;
            bandages._maxBandageCount = 5;
            bandages._bandagesStickTo = Mask("Default", "Poles", "PickUpObjects");
            bandages._linecastCheck = Mask("Default", "Poles", "PickUpObjects");

            PlayerHitPoints hitPoints = Add<PlayerHitPoints>(phero);
            hitPoints._startingHitPoints = 1;
            hitPoints._killSound = Sound<SoundEffectPlayRandom>("KillSFX", phero.transform);
            hitPoints._playerDeathEffectPrefab = OneShot("PlayerDeath");

            SlingshotHandler sling = Add<SlingshotHandler>(phero);
            sling._slingStartSound = Sound<SoundEffectPlayRandom>("SlingStartSFX", phero.transform);
            sling._releaseSound = Sound<SoundEffectManager>("ReleaseSFX", phero.transform);
            GameObject trajectory = Prefab(Obj("SlingTrajectory"));
            Add<LineRenderer>(trajectory);
            sling._slingShotTrajectoryPrefab = trajectory;
            sling._layerMask = Mask("Default");
            sling._showPreviewTrajectory = true;

            BandageCutter cutter = Add<BandageCutter>(phero);
            ParticleSystem cut = Effect("CutEffect");
            cut.playOnAwake = false;
            cutter._cutEffectPrefab = cut.gameObject;
            cutter._unitInFrontOfPhero = 2f;

            Add<ShowPlayer>(phero);
            Add<Animator>(phero);
            Add<PlayerAnimationManager>(phero);
            Add<ActionManager>(phero);

            // Impact sounds: the loud list above 20 units/s.
            Audio(phero, "Bump", false);
            Add<SoundEffectPlayRandomOnCollide>(phero)._soundEffects = new List<AudioClip> { Clip("Bump1"), Clip("Bump2") };
            Add<PlayerVelocitySoundSwitch>(phero)._velocityGreaterClips = new List<AudioClip> { Clip("LoudBump1"), Clip("LoudBump2") };
            return phero;
        }

        /// <summary>The touch surface behind the play plane, covering the camera's view.</summary>
        public static GameObject LevelAreas(Vector3 cameraPosition)
        {
            GameObject areas = Obj("LevelAreas", null, new Vector3(cameraPosition.x, cameraPosition.y, 5f), "LevelAreas");
            BoxCollider box = Add<BoxCollider>(areas);
            box.isTrigger = true;
            box.size = new Vector3(400f, 300f, 1f);
            Add<TapGesture>(areas);
            Add<PanGesture>(areas);
            return areas;
        }

        public static Image Image(string name, Transform parent)
        {
            return Add<Image>(Panel(name, parent));
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(Panel(name, parent));
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent)
        {
            Image image = Image(name, parent);
            Button b = Add<Button>(image.gameObject);
            b.image = image;
            return b;
        }

        public static GameObject Panel(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>An AudioSource on go with a placeholder clip.</summary>
        public static AudioSource Audio(GameObject go, string clip, bool playOnAwake = true)
        {
            AudioSource source = Add<AudioSource>(go);
            source.clip = Clip(clip);
            source.playOnAwake = playOnAwake;
            return source;
        }

        /// <summary>The in-level UI canvas (SCENES.md §1.7), named "UI".</summary>
        public static UI Canvas(LevelName level, GameLevel progression)
        {
            GameObject root = Panel("UI", null);
            Add<Canvas>(root);
            UI ui = Add<UI>(root);
            Transform r = root.transform;
            ui._level = level;
            ui._levelProgression = progression;
            ui._soundOn = Resources.Load<Sprite>("SoundOn");
            ui._soundOff = Resources.Load<Sprite>("SoundOff");

            ui._uiBackground = Image("Background", r);
            ui._warningEffect = Image("Warning", r);

            GameObject inGame = ui._inGameScreen = Panel("InGame", r);
            ui._btnPause = Button("Pause", inGame.transform);
            ui._txtCurrentScore = Text("Score", inGame.transform, "0");
            ui._txtCountdown = Text("Countdown", inGame.transform);
            GameObject comboGroup = Panel("Combo", inGame.transform);
            ComboPanel combo = ui.Combo = Add<ComboPanel>(comboGroup);
            combo._comboGroup = (RectTransform)Panel("ComboGroup", comboGroup.transform).transform;
            combo._txtCombo = Text("ComboHits", combo._comboGroup);
            combo._modifierGroup = (RectTransform)Panel("ModifierGroup", comboGroup.transform).transform;
            combo._txtModifier = Text("ComboModifier", combo._modifierGroup);
            // The flashed graphics are glows: each fades in and out and then turns off.
            combo._comboGroupGraphics = new Graphic[] { Image("ComboGlow", combo._comboGroup), Image("ModifierGlow", combo._modifierGroup) };

            GameObject paused = ui._pausedScreen = Panel("Paused", r, false);
            ui._btnResume = Button("Resume", paused.transform);
            ui._btnPausedRestart = Button("Restart", paused.transform);
            ui._btnPausedHome = Button("Home", paused.transform);
            ui._btnShowTutorial = Button("ShowTutorial", paused.transform);
            Button pausedSound = Button("Sound", paused.transform);
            ui._txtPausedScore = Text("PausedScore", paused.transform);
            ui._txtPausedBestScore = Text("PausedBestScore", paused.transform);

            GameObject over = ui._gameOverScreen = Panel("GameOver", r, false);
            ui._btnGameEndRestart = Button("GameOverRestart", over.transform);
            ui._btnGameEndHome = Button("GameOverHome", over.transform);
            ui._btnLeaderboards = Button("Leaderboards", over.transform);
            ui._btnShare = Button("Share", over.transform);
            Button overSound = Button("GameOverSound", over.transform);
            ui._txtGameOverScore = Text("GameOverScore", over.transform, "0");
            GameObject high = Panel("HighScore", over.transform);
            HighscorePanel highscore = ui.HighScore = Add<HighscorePanel>(high);
            highscore._newHighscoreSound = Audio(Obj("NewHighscoreSFX", high.transform), "NewHighscoreSFX");
            highscore._imgLeftTrophy = Image("LeftTrophy", high.transform);
            highscore._imgRightTrophy = Image("RightTrophy", high.transform);
            highscore._imgLeftTrophy.gameObject.SetActive(false);
            highscore._imgRightTrophy.gameObject.SetActive(false);
            highscore._txtBestScore = Text("BestScore", high.transform);

            ui._btnSound = new[] { pausedSound, overSound };
            ui._btnSoundImage = new[] { pausedSound.image, overSound.image };

            GameObject dialog = ui._dialog = Panel("Dialog", r, false);
            ui._btnContinue = Button("Continue", dialog.transform);
            Text("ContinueText", ui._btnContinue.transform, "Continue");
            ui._btnCancel = Button("Cancel", dialog.transform);

            Image tutorial = Image("Tutorial", r);
            tutorial.gameObject.SetActive(false);
            ui._tutorial = tutorial.gameObject;
            ui._btnHideTutorial = Button("HideTutorial", tutorial.transform);

            ui._btnStart = Button("Start", r);
            ui._btnStart.gameObject.SetActive(false);

            ui._txtErrorMessage = Text("Error", r);
            ui._txtErrorMessage.gameObject.SetActive(false);
            Text fps = Text("FPS", r);
            Add<FPS>(fps.gameObject).uiText = fps;
            ui._fpsCounter = fps.gameObject;

            ui._buttonClick = Audio(Obj("ButtonClick", r), "ButtonClick");
            ui._scoreTick = Audio(Obj("ScoreTick", r), "ScoreTick");
            Image white = Image("WhiteFade", r);
            Set(Add<FadeOutEffect>(white.gameObject), "_whiteScreen", white);
            return ui;
        }

        /// <summary>A level torch: flames and a light sprite that TorchesController colours.</summary>
        public static Torch Torch(string name, Transform parent, Vector3 position)
        {
            GameObject go = Obj(name, parent, position);
            Torch torch = Add<Torch>(go);
            torch._flames = Add<ParticleSystem>(Obj("Flames", go.transform));
            torch._light = Add<SpriteRenderer>(Obj("Light", go.transform));
            return torch;
        }

        /// <summary>A wall (Default, what the slingshot's pull stops at).</summary>
        public static void Wall(Transform parent, string name, Vector3 position, Vector3 size)
        {
            Add<BoxCollider>(Obj(name, parent, position)).size = size;
        }

        /// <summary>A static pole (layer Poles) the bands stick to.</summary>
        public static GameObject Pole(string name, Vector3 position)
        {
            GameObject pole = Obj(name, null, position, null, "Poles");
            Add<SphereCollider>(pole).radius = 1f;
            Add<MeshRenderer>(pole);
            return pole;
        }
    }
}
