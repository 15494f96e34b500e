/*
 * Drives the main menu scene through taps, drags, button clicks and keys. The camera eases between
 * doors and wraps around at both ends, and opening a door loads its level. The settings, sound,
 * credits and exit controls are checked, along with Google Play sign-in, leaderboards, and the
 * launch and play counters stored in PlayerPrefs and reported at fixed counts. The input helpers
 * follow each action with a short run so its effects settle before the asserts. The tests after
 * the rules marker check where the menu opens, the wrap-around, what counts as a tap and the
 * third-play report.
 */
using System;
using System.IO;
using Example;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Fetched on every access so it follows scene reloads.
        /// </summary>
        static MenuUI Menu { get { return UnityEngine.Object.FindObjectOfType<MenuUI>(); } }
        static float CameraX { get { return Camera.main.transform.position.x; } }
        static Transform Find(string name) { return GameObject.Find(name).transform; }

        static void Tap(float x = 400f, float y = 240f) { Host.Tap(x, y); Run(0.1f); }
        /// <summary>
        /// A horizontal drag along y 240, then 0.4 s. Dragging from 400 to 200 moves one door to
        /// the right, towards larger camera x.
        /// </summary>
        static void Drag(float x1, float x2) { Host.Drag(x1, 240f, x2, 240f); Run(0.4f); }

        /// <summary>
        /// Redirects Console output while act runs and restores it in finally, even if act throws;
        /// platform calls are checked through this captured text.
        /// </summary>
        static string Output(Action act)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { act(); } finally { Console.SetOut(console); }
            return log.ToString();
        }

        [Fact]
        public void SwipeEasesToTheNextDoorPausesTheArrowsPlaysTheSwipeSoundAndResetsPhero()
        {
            Start("MainMenu", 1.2f);
            RectTransform arrow = (RectTransform)Find("MoveLeft");
            Transform phero = Find("Phero");
            Assert.Equal(0f, CameraX);
            // A leftward drag moves Phero to x 40 at once and lifts it above y 20, while the
            // camera eases over about a second.
            Drag(400f, 200f);
            Assert.True(Menu.swipeSFX.IsPlaying);
            Assert.Equal(40f, phero.position.x);
            Assert.True(phero.position.y > 20f);
            // The arrows stand still while the camera moves and resume once it arrives.
            Vector2 paused = arrow.anchoredPosition;
            Run(0.5f);
            Assert.Equal(paused, arrow.anchoredPosition);
            Run(0.6f);
            // The camera's rest position at door 1 is x 40, y 6, z −25.
            Assert.Equal(new Vector3(40f, 6f, -25f), Camera.main.transform.position);
            Assert.NotEqual(paused, arrow.anchoredPosition);

            Host.Click("MoveLeft");
            Run(1.1f);
            Assert.Equal(0f, CameraX);
            Host.Click("MoveRight");
            Run(1.1f);
            Assert.Equal(40f, CameraX);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TappingADoorCountsThePlayOpensItFadesToWhiteAndLoadsItsLevelThenTheMenuReopensThere()
        {
            Start("MainMenu", 0.5f);
            Host.Click("MoveRight");
            Run(1.2f);
            Door door = GameObject.Find("Door_SnakeSmash").GetComponent<Door>();
            Graphic white = Camera.main.GetComponent<MenuCameraController>().whiteScreen;

            // The play is counted at the tap, before the door opens.
            Tap();
            Assert.Equal(1, PlayerPrefs.GetInt("TotalPlaysSnakeSmash"));
            Run(0.6f);
            Assert.True(door.isOpen && door.GetComponent<Animator>().GetBool("isOpen"));
            Assert.True(door.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.True(door.GetComponentInChildren<SoundEffectManager>().IsPlaying);
            Run(0.7f);
            // The camera moves in towards the door (z rises past −20) while the white screen fades
            // in.
            Assert.True(Camera.main.transform.position.z > -20f);
            Assert.InRange(white.canvasRenderer.GetAlpha(), 0.2f, 0.99f);
            Run(1f);
            Assert.Equal("W01C01", Application.loadedLevelName);
            Assert.Equal("SnakeSmash", PlayerPrefs.GetString("LastLevel"));

            // Coming back to the menu reopens it at LastLevel's door, SnakeSmash at x 40.
            Application.LoadLevel("MainMenu");
            Run(0.1f);
            Assert.Equal(40f, CameraX);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThePromoDoorOpensTheStorePage()
        {
            Start("MainMenu", 1.2f);
            // The promo door sits at world x −16, left of the first door. Tapping it opens a store
            // link without leaving the menu.
            Vector3 promo = Camera.main.WorldToScreenPoint(new Vector3(-16f, 6f, 4f));
            Tap(promo.x, promo.y);
            Assert.StartsWith("market://details?id=", Application.LastOpenedURL);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SettingsToggleAndCloseOnEnteringADoor()
        {
            Start("MainMenu", 1.2f);
            SettingsPanel panel = Menu._settingsPanel;
            Host.Click("Settings");
            Run(0.8f);
            // Opening the settings turns the button 180 degrees and slides both panels in; closing
            // them returns the share panel to x −240.
            Assert.Equal(180f, panel._btnSettings.localRotation.eulerAngles.z, 1);
            Assert.Equal(new Vector3(20f, 0f, 0f), panel._pnlShareButtons.localPosition);
            Assert.Equal(new Vector3(0f, 20f, 0f), panel._pnlGameButtons.localPosition);
            Host.Click("Settings");
            Run(0.8f);
            Assert.Equal(new Vector3(-240f, 0f, 0f), panel._pnlShareButtons.localPosition);

            Host.Click("Settings");
            Run(0.8f);
            // Tapping a door while the settings are open closes them: the share panel goes back to
            // −240 and the game panel down to −155. By 0.7 s later the arrows are hidden as the
            // level loads.
            Tap();
            Run(0.4f);
            Assert.Equal(new Vector3(-240f, 0f, 0f), panel._pnlShareButtons.localPosition);
            Assert.Equal(new Vector3(0f, -155f, 0f), panel._pnlGameButtons.localPosition);
            Run(0.7f);
            Assert.False(Menu.MoveLeftButton.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SoundButtonTogglesSoundAndTheNextRunKeepsIt()
        {
            Start("MainMenu", 0.5f);
            Host.Click("Sound");
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, GameObject.Find("SceneAudio").GetComponent<AudioSource>().volume);
            Assert.Equal("SoundOff", Menu._btnSound.image.sprite.name);

            // A fresh start reads the stored setting, so the menu opens muted with the off sprite.
            Start("MainMenu", 0.5f);
            Assert.Equal("SoundOff", Menu._btnSound.image.sprite.name);
            Assert.Equal(0f, AudioListener.volume);
            Host.Click("Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal("SoundOn", Menu._btnSound.image.sprite.name);
        }

        [Fact]
        public void CreditsAndTheExitDialogHideTheArrowsAndLockTheDoors()
        {
            Start("MainMenu", 1.2f);
            MenuUI menu = Menu;
            Host.Click("Credits");
            Assert.True(menu._credits.activeSelf);
            // The credits open with their content at y −270 and hide both arrows.
            Assert.Equal(new Vector3(0f, -270f, 0f), menu._creditsContent.localPosition);
            Assert.False(menu.MoveLeftButton.gameObject.activeSelf || menu.MoveRightButton.gameObject.activeSelf);
            // While the credits are open, taps and drags do nothing: the camera stays at 0 and no
            // play is counted.
            Tap();
            Drag(400f, 200f);
            Run(0.6f);
            Assert.Equal(0f, CameraX);
            Assert.Equal(0, PlayerPrefs.GetInt("TotalPlaysBungeeBlast"));
            Host.Click("CloseCredits");
            Assert.False(menu._credits.activeSelf);
            Assert.True(menu.MoveLeftButton.gameObject.activeSelf);
            Run(0.6f);

            // Escape opens the exit dialog and hides the arrows and the settings.
            Host.Key(KeyCode.Escape);
            Run(0.1f);
            Assert.True(menu._exitDialog.activeSelf);
            Assert.False(menu.MoveLeftButton.gameObject.activeSelf || menu._settingsPanel.gameObject.activeSelf);
            Tap();
            Assert.Equal(0, PlayerPrefs.GetInt("TotalPlaysBungeeBlast"));
            Host.Click("CancelExit");
            Assert.False(menu._exitDialog.activeSelf);
            Assert.True(menu._settingsPanel.gameObject.activeSelf);
            Run(0.6f);
            // Once the dialog is closed and 0.6 s have passed, a tap opens the door again.
            Tap();
            Assert.Equal(1, PlayerPrefs.GetInt("TotalPlaysBungeeBlast"));

            Host.Key(KeyCode.Escape);
            Run(0.1f);
            Host.Click("Exit");
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GooglePlayButtonSignsInAndOutAndAFailureShowsTheFadingError()
        {
            Start("MainMenu", 0.5f);
            Button button = Menu._btnPlatformSignInOut;
            Assert.Equal("PlatformOff", button.image.sprite.name);
            Host.Click("GooglePlay");
            Assert.True(Platform.IsSignedIn);
            Assert.Equal("PlatformOn", button.image.sprite.name);
            Host.Click("GooglePlay");
            Assert.False(Platform.IsSignedIn);
            Assert.Equal("PlatformOff", button.image.sprite.name);
            // Signing out leaves LogIntoPlatform stored as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("LogIntoPlatform"));

            PlayGamesPlatform.SignInSucceeds = false;
            Host.Click("GooglePlay");
            Text error = Menu._txtConnectionFailed;
            Assert.Equal("Connection   to  Google  Play  failed", error.text);
            // The error fades: its alpha is between 0.3 and 0.7 after 3 s, and the object is
            // inactive by 6.2 s.
            Run(3f);
            Assert.InRange(error.color.a, 0.3f, 0.7f);
            Run(3.2f);
            Assert.False(error.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LeaderboardsButtonSignsInFirstThenOpensAllBoardsOrShowsTheError()
        {
            Start("MainMenu", 0.5f);
            PlayGamesPlatform.SignInSucceeds = false;
            // A failed sign-in opens no board and shows the error at near-full alpha.
            string log = Output(() => Host.Click("Leaderboards"));
            Assert.DoesNotContain("ShowLeaderboardUI", log);
            Assert.InRange(Menu._txtConnectionFailed.color.a, 0.9f, 1f);

            PlayGamesPlatform.SignInSucceeds = true;
            log = Output(() => Host.Click("Leaderboards"));
            Assert.Contains("ShowLeaderboardUI (all leaderboards)", log);
            Assert.Equal("PlatformOn", Menu._btnPlatformSignInOut.image.sprite.name);
            // Once signed in, a further click opens the boards without authenticating again.
            log = Output(() => Host.Click("Leaderboards"));
            Assert.DoesNotContain("Authenticate", log);
            Assert.Contains("ShowLeaderboardUI (all leaderboards)", log);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MenuStartReportsEachFlaggedLaunchOnceAndTheTotalAtTheFifth()
        {
            // Each launch from the loading scene adds one to TotalGameLaunches and sends
            // GameStarted; the total itself is sent only at the fifth launch.
            for (int launch = 1; launch <= 5; launch++)
            {
                Start(null, 4f);
                Assert.Equal("MainMenu", Application.loadedLevelName);
                Assert.Equal(launch, PlayerPrefs.GetInt("TotalGameLaunches"));
                Assert.Contains("GameStarted 1", AppsFlyer.Events);
                Assert.Equal(launch == 5, AppsFlyer.Events.Contains("TotalGameLaunches 5"));
            }
            // Loading the menu directly is not a launch: the count stays at 5, and starting
            // straight at the menu sends no event.
            Application.LoadLevel("MainMenu");
            Run(0.1f);
            Assert.Equal(5, PlayerPrefs.GetInt("TotalGameLaunches"));
            Start("MainMenu");
            Assert.Empty(AppsFlyer.Events);
        }

        [Fact]
        public void VersionShowsAndTheFpsCounterOnlyInDebugBuilds()
        {
            Start("MainMenu", 0.6f);
            Assert.Equal(Constants.GAME_VERSION, GameObject.Find("Version").GetComponent<Text>().text);
            Assert.False(Menu._fpsCounter.activeSelf);
            Engine.DebugBuild = true;
            Start("MainMenu", 0.6f);
            Assert.True(Menu._fpsCounter.activeSelf);
            // In a debug build the counter text shows the rate to two decimals.
            Assert.Equal("50.00 FPS", Menu._fpsCounter.GetComponent<Text>().text);
        }

        // ---- rules ----

        [Fact]
        public void TheMenuOpensAtTheLastLevelsDoor()
        {
            // The names are in door order, so index × DoorSpacing gives the camera x; an unknown
            // name falls back to door 0.
            string[] levels = { "BungeeBlast", "SnakeSmash", "CrateEscape", "WheelOfMisfortune", "Unknown" };
            for (int i = 0; i < levels.Length; i++)
            {
                PlayerPrefs.SetString("LastLevel", levels[i]);
                Start("MainMenu");
                float x = i < 4 ? i * MainMenuScene.DoorSpacing : 0f;
                Assert.Equal(x, CameraX);
                Assert.Equal(x, Find("Phero").position.x);
            }
        }

        [Fact]
        public void SwipesWrapAtBothEnds()
        {
            Start("MainMenu", 1.2f);
            // Dragging right from door 0 wraps to the last door at 120, three spacings of 40;
            // dragging left from there wraps back to 0.
            Drag(200f, 400f);
            Run(1f);
            Assert.Equal(120f, CameraX);
            Drag(400f, 200f);
            Run(1f);
            Assert.Equal(0f, CameraX);
        }

        [Fact]
        public void ShortMovesAreTapsTapsNeedASecondAndNoMovingCamera()
        {
            Start("MainMenu", 0.5f);
            // A tap straight after start does nothing; taps only work about a second in.
            Tap();
            Assert.Equal(0, PlayerPrefs.GetInt("TotalPlaysBungeeBlast"));
            Run(0.5f);
            // A 60-pixel drag is a swipe and moves to the door at 40; the tap made while the
            // camera moves is ignored.
            Drag(400f, 340f);
            Tap();
            Run(1f);
            Assert.Equal(40f, CameraX);
            Assert.Equal(0, PlayerPrefs.GetInt("TotalPlaysSnakeSmash"));
            // A 30-pixel drag is short enough to count as a tap, so it opens the door without
            // moving the camera.
            Drag(400f, 370f);
            Assert.Equal(40f, CameraX);
            Assert.Equal(1, PlayerPrefs.GetInt("TotalPlaysSnakeSmash"));
        }

        [Fact]
        public void ALevelIsReportedAtItsThirdPlayAndNoneIsNeverCounted()
        {
            for (int play = 1; play <= 4; play++)
            {
                Start("MainMenu", 1.2f);
                Tap();
                // Each tap counts a play, but the report is sent only at the third.
                Assert.Equal(play, PlayerPrefs.GetInt("TotalPlaysBungeeBlast"));
                Assert.Equal(play == 3, AppsFlyer.Events.Contains("TotalPlaysBungeeBlast 3"));
            }
            // The None level writes no play counter and sends no event.
            AF.LevelStarted(LevelName.None);
            Assert.False(PlayerPrefs.HasKey(""));
            Assert.Empty(AppsFlyer.Events);
        }
    }
}
