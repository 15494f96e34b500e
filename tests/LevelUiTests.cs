// The in-level UI (issue 5), played through the CrateEscape scene: tutorial, start, pause, restart and
// home, sound, score and combo, game over with adverts and the high score, share and leaderboards.
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook;
using GameAnalyticsSDK;
using SponsorPay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelUiTests : GameTest
    {
        /// <summary>
        /// These are looked up on every read, so after a scene reload they return the new scene's
        /// objects rather than stale ones.
        /// </summary>
        static UI Ui { get { return Object.FindObjectOfType<UI>(); } }
        static Challenge03 Level { get { return Object.FindObjectOfType<Challenge03>(); } }
        static BoxManager Boxes { get { return Object.FindObjectOfType<BoxManager>(); } }
        /// <summary>
        /// GameObject.Find only sees active objects, so this doubles as a visibility check.
        /// </summary>
        static bool Shown(string name) { return GameObject.Find(name) != null; }
        static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
        /// <summary>
        /// An enabled global tap gesture is what these checks take to mean player input is
        /// accepted.
        /// </summary>
        static bool ActionsOn { get { return GameManager.Instance.GlobalTapGesture.enabled; } }

        /// <summary>
        /// Joins the logged exceptions into the failure message, so a failure shows what was
        /// thrown.
        /// </summary>
        static void NoExceptions() { Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions)); }

        // CrateEscape as a returning player (no tutorial), Start pressed.
        static void Play()
        {
            // The played flag skips the first-play tutorial. 1.5 s is enough for Start to become
            // clickable; a later check shows that happens between 1.3 and 1.5 s.
            PlayerPrefs.SetInt("DropBoxPlayed", 1);
            Start("W02C01", 1.5f);
            Assert.True(Host.Click("Start"));
            Run(0.5f);
        }

        // Grabs the first box, waits until no cart can come under it, cuts the band and lets it land.
        static void DropOnTracks()
        {
            // Taps the first available box at its screen position, then waits 4.5 s before the
            // cut.
            Vector3 p = Camera.main.WorldToScreenPoint(Boxes._availableBoxes[0].transform.position);
            Host.Tap(p.x, p.y);
            Run(4.5f);
            // Steps single frames, up to 500, while any cart lies between x −25 and 5. This way
            // the dropped box cannot land in a cart.
            for (int i = 0; i < 500 && Object.FindObjectsOfType<Cart>().Any(c => c.transform.position.x > -25f && c.transform.position.x < 5f); i++) Host.Frame();
            int left = Boxes.boxesLeft;
            // The horizontal drag along y 268 cuts the band. The loop waits up to 200 frames for
            // boxesLeft to drop by one, and the assert fails if the band was missed.
            Host.Drag(340, 268, 460, 268);
            for (int i = 0; i < 200 && Boxes.boxesLeft == left; i++) Host.Frame();
            Assert.Equal(left - 1, Boxes.boxesLeft);
            Run(0.6f);
        }

        // Loses the three boxes the way a box landing on the tracks does.
        static void LoseAllBoxes()
        {
            // Calls BoxOnTracks three times, half a second apart, instead of playing real drops;
            // three lost boxes end the game.
            Run(0.5f);
            for (int i = 0; i < 3; i++) { Boxes.BoxOnTracks(); Run(0.5f); }
        }

        [Fact]
        public void FirstPlayFadesTheTutorialInOnceAndItsButtonsToggleIt()
        {
            // On a first play the level stores DropBoxPlayed on load, but the tutorial only
            // appears after a delay.
            Start("W02C01", 0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("DropBoxPlayed"));
            Assert.False(Shown("Tutorial"));
            Run(0.6f);
            Image tutorial = GameObject.Find("Tutorial").GetComponent<Image>();
            // Between 0.5 and 1.1 s the tutorial is mid-fade; by 1.6 s it is fully opaque.
            Assert.InRange(tutorial.color.a, 0.1f, 0.9f);
            Run(0.5f);
            Assert.Equal(1f, tutorial.color.a);

            Assert.True(Host.Click("HideTutorial"));
            Assert.False(Shown("Tutorial"));
            Run(0.5f);
            // Start and then Pause reach the pause screen, whose ShowTutorial button brings the
            // tutorial back.
            Host.Click("Start");
            Host.Click("Pause");
            Assert.True(Host.Click("ShowTutorial"));
            Assert.True(Shown("Tutorial"));

            // With the flag now stored, 2 s pass on the next load without the tutorial appearing.
            Start("W02C01", 2f);
            Assert.False(Shown("Tutorial"));
            NoExceptions();
        }

        [Fact]
        public void InEveryLevelStartAppearsAfterAMomentAndBeginsTheLevel()
        {
            // Each scene is paired with the level name that prefixes its PlayerPrefs keys.
            foreach (var (scene, level) in new[] { ("W01C01", "SnakeSmash"), ("W01C02", "WheelOfMisfortune"), ("W02C01", "DropBox"), ("W02C02", "BungeeBlast") })
            {
                PlayerPrefs.SetInt(level + "Played", 1);
                Start(scene, 1.3f);
                // At 1.3 s Start cannot be clicked yet and input is off; 0.2 s later it can.
                Assert.False(Host.Click("Start"));
                Assert.True(Shown("Background") && !Shown("InGame") && !ActionsOn);
                Run(0.2f);
                Assert.True(Host.Click("Start"));
                Assert.True(!Shown("Start") && !Shown("Background") && Shown("InGame"));
                Run(0.5f);
                GameLevel progression = Ui._levelProgression;
                // BungeeBlast runs itself (its player only gets the sling) and has no progression to start.
                Assert.Equal(scene != "W02C02", ActionsOn);
                // The three levels with a progression start it at stage 0 when Start is pressed.
                Assert.Equal(scene != "W02C02", progression != null && progression._currentStage == 0);
                Assert.Equal("Tutorial" + Ui._level, Ui._btnHideTutorial.image.sprite.name);
                Assert.Contains("progression Start:" + Ui._level + ":Started", GameAnalytics.Events);
                // Only BungeeBlast logs the missing-progression warning, and it still raises no
                // exception.
                Assert.Equal(scene == "W02C02", GameAnalytics.Events.Contains("error Warning Assign level progression (class that controls difficulty) to the UI."));
                NoExceptions();
            }
        }

        [Fact]
        public void PauseShowsTheScoreAndBestAndFreezesTheGameUntilResume()
        {
            // The stored best of 40 should appear on the pause screen. The debug build turns on
            // the FPS text checked at the end.
            PlayerPrefs.SetInt("DropBoxHighscore", 40);
            Engine.DebugBuild = true;
            Play();
            // Five catches of 3 points: the first four at multiplier 1 and the fifth at 2 give 12
            // + 6 = 18, the paused score.
            for (int i = 0; i < 5; i++) Boxes.BoxInsideCart(3);
            Run(3f);
            Assert.True(Shown("ComboGroup"));
            Cart cart = Object.FindObjectsOfType<Cart>().First();
            float x = cart.transform.position.x;

            Assert.True(Host.Click("Pause"));
            Assert.Equal("18", TextOf("PausedScore"));
            Assert.Equal("Best  score\n40", TextOf("PausedBestScore"));
            // With timeScale at 0 the cart's x must not move over a one-second run; after Resume
            // it must.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(ActionsOn || Shown("InGame") || Shown("ComboGroup"));
            Run(1f);
            Assert.Equal(x, cart.transform.position.x);

            Assert.True(Host.Click("Resume"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(ActionsOn && !Shown("Paused") && !Shown("Background") && Shown("ComboGroup"));
            Run(0.5f);
            Assert.NotEqual(x, cart.transform.position.x);
            // The debug build's frame counter takes no harm from the paused frames.
            Assert.DoesNotContain("NaN", TextOf("FPS"));
            NoExceptions();
        }

        [Fact]
        public void OnApplicationPausePausesOnlyARunningGame()
        {
            PlayerPrefs.SetInt("DropBoxPlayed", 1);
            Start("W02C01", 1.5f);
            // Before Start, an app pause is ignored. While playing it opens the pause screen,
            // which stays up after the app comes back.
            Host.AppPause(true);
            Host.AppPause(false);
            Assert.False(Shown("Paused"));
            Host.Click("Start");
            Host.AppPause(true);
            Assert.True(Shown("Paused"));
            Assert.Equal(0f, Time.timeScale);
            Host.AppPause(false);
            Assert.True(Shown("Paused"));
            Host.Click("Resume");
            LoseAllBoxes();
            Assert.True(Shown("GameOver"));
            // On the game-over screen an app pause shows no pause screen and leaves timeScale at
            // 1.
            Host.AppPause(true);
            Assert.False(Shown("Paused"));
            Assert.Equal(1f, Time.timeScale);
            NoExceptions();
        }

        [Fact]
        public void RestartAndHomeAskFirstOnThePauseScreenAndGoStraightOnGameOver()
        {
            Play();
            Host.Click("Pause");
            Assert.True(Host.Click("Restart"));
            // One dialog serves both buttons; its ContinueText names the action Continue will
            // take.
            Assert.Equal("Restart", TextOf("ContinueText"));
            Assert.True(Host.Click("Cancel"));
            Assert.False(Shown("Dialog"));
            Host.Click("Home");
            Assert.Equal("Quit", TextOf("ContinueText"));
            Assert.True(Host.Click("Continue"));
            Assert.Contains("design CE:Quit:PauseScrn:HomeBtn", GameAnalytics.Events);
            // The cancelled restart sends no event; only the confirmed Home sends its design
            // event.
            Assert.DoesNotContain("design CE:Quit:PauseScrn:RestartBtn", GameAnalytics.Events);
            // The activity indicator shows while the menu loads.
            Assert.True(Handheld.activityIndicatorShown);
            Run(0.5f);
            Assert.Equal("MainMenu", Application.loadedLevelName);

            Play();
            UI before = Ui;
            Host.Click("Pause");
            Host.Click("Restart");
            Host.Click("Continue");
            Assert.Contains("design CE:Quit:PauseScrn:RestartBtn", GameAnalytics.Events);
            Run(0.5f);
            // Restart reloads the scene. The UI captured earlier is destroyed, so Unity's == makes
            // it equal null, and a new UI exists with time running again.
            Assert.True(before == null && Ui != null);
            Assert.Equal(1f, Time.timeScale);

            Run(1.5f);
            Host.Click("Start");
            LoseAllBoxes();
            // From game over, Restart and Home act without asking and send EndLevelScrn events.
            Assert.True(Host.Click("GameOverRestart"));
            Assert.Contains("design CE:Quit:EndLevelScrn:RestartBtn", GameAnalytics.Events);
            Run(0.5f);
            // After GameOverRestart the level is back at its start screen.
            Assert.True(Shown("Background") && !Shown("GameOver"));
            Play();
            LoseAllBoxes();
            Assert.True(Host.Click("GameOverHome"));
            Assert.Contains("design CE:Quit:EndLevelScrn:HomeBtn", GameAnalytics.Events);
            Run(0.5f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            NoExceptions();
        }

        [Fact]
        public void TheSoundButtonsToggleSoundAndItsStoredSetting()
        {
            Play();
            Host.Click("Pause");
            // The pause screen's button shows the current state before the toggle.
            Assert.Equal("SoundOn", GameObject.Find("Sound").GetComponent<Image>().sprite.name);
            Host.Click("Sound");
            Assert.All(Ui._btnSoundImage, i => Assert.Equal("SoundOff", i.sprite.name));
            // A stored Sound of 1 means muted and 0 means on; AudioListener.volume follows it.
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0f, AudioListener.volume);

            Host.Click("Resume");
            LoseAllBoxes();
            Host.Click("GameOverRestart");
            Run(0.5f);
            // The muted state survives the scene reload from GameOverRestart.
            Assert.Equal(0f, AudioListener.volume);
            Assert.All(Ui._btnSoundImage, i => Assert.Equal("SoundOff", i.sprite.name));
            Run(1.5f);
            Host.Click("Start");
            LoseAllBoxes();
            // The game-over screen has its own sound button, which toggles the same stored
            // setting.
            Assert.True(Host.Click("GameOverSound"));
            Assert.Equal("SoundOn", GameObject.Find("GameOverSound").GetComponent<Image>().sprite.name);
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(1f, AudioListener.volume);
            NoExceptions();
        }

        [Fact]
        public void ScoresFlashAndTheComboComesAtTheFirstThresholdAndGoesOnAMiss()
        {
            Play();
            Text score = GameObject.Find("Score").GetComponent<Text>();
            Boxes.BoxInsideCart(3);
            Run(0.15f);
            Assert.Equal("3", score.text);
            // After a change the score text briefly grows past scale 1 and tints away from white.
            Assert.True(score.rectTransform.localScale.x > 1f);
            Assert.True(score.canvasRenderer.GetColor().b < 1f);
            // One hit is below the first combo threshold.
            Assert.False(Shown("ComboGroup"));

            for (int i = 0; i < 4; i++) Boxes.BoxInsideCart(3);
            Assert.True(Shown("ComboGroup") && Shown("ModifierGroup"));
            // The fifth hit shows the combo: 5 hits, multiplier 2, and score 3 + 3 + 3 + 3 + 6 =
            // 18.
            Assert.Equal(new[] { "5", "2", "18" }, new[] { TextOf("ComboHits"), TextOf("ComboModifier"), score.text });
            Run(1.5f);
            // After 1.5 s the glow is gone but the hit count stays.
            Assert.True(!Shown("ComboGlow") && Shown("ComboHits"));

            Boxes.BoxOnTracks();
            Assert.False(Shown("ComboGroup"));
            // A miss hides the combo and resets the static multiplier to 1, which later scores
            // depend on.
            Assert.Equal(1, ComboPanel.scoreModifier);

            // In SnakeSmash a miss also flashes the warning.
            PlayerPrefs.SetInt("SnakeSmashPlayed", 1);
            Start("W01C01", 1.5f);
            Host.Click("Start");
            Challenge01 snakes = Object.FindObjectOfType<Challenge01>();
            for (int i = 0; i < 5; i++) snakes.IncreaseScore(1);
            Assert.True(Shown("ComboGroup"));
            // In SnakeSmash a negative increase counts as a miss.
            snakes.IncreaseScore(-5);
            Assert.True(Shown("Warning"));
            Assert.False(Shown("ComboGroup"));
            Run(1f);
            Assert.False(Shown("Warning"));
            NoExceptions();
        }

        [Fact]
        public void TheHitsSetTheMultiplierAtEachThresholdAndANewLevelStartsWithoutIt()
        {
            Play();
            var multipliers = new List<int>();
            // Each hit's multiplier is recovered as its score gain divided by the 3 points.
            for (int hit = 1; hit <= 30; hit++)
            {
                int before = Level.GetScore();
                Boxes.BoxInsideCart(3);
                multipliers.Add((Level.GetScore() - before) / 3);
            }
            // The thresholds are 5 hits for ×2, 10 for ×3, 15 for ×4 and 25 for ×5. For example,
            // hit 14 adds 9 points and hit 15 adds 12.
            int[] expected = Enumerable.Range(1, 30).Select(h => h >= 25 ? 5 : h >= 15 ? 4 : h >= 10 ? 3 : h >= 5 ? 2 : 1).ToArray();
            Assert.Equal(expected, multipliers);
            Assert.Equal("5", TextOf("ComboModifier"));

            // Quitting mid-combo: the next game's first drop scores plain points, with no combo shown.
            Host.Click("Pause");
            Host.Click("Restart");
            Host.Click("Continue");
            Play();
            Boxes.BoxInsideCart(3);
            Assert.Equal(3, Level.GetScore());
            Assert.False(Shown("ComboGroup"));
        }

        [Fact]
        public void GameOverCountsTheLossAndCountsUpToTheScoreAndOnlyAHigherOneIsANewHighscore()
        {
            Play();
            // Two catches of 5 score 10 with no combo; then three real drops onto the tracks end
            // the game.
            Boxes.BoxInsideCart(5);
            Boxes.BoxInsideCart(5);
            for (int i = 0; i < 3; i++) DropOnTracks();
            Assert.True(Shown("GameOver") && Shown("Background") && !Shown("InGame") && !ActionsOn);
            Assert.Equal(1, PlayerPrefs.GetInt("DropBoxTimesLost"));
            // The first loss requests no interstitial.
            Assert.DoesNotContain("design Adverts:Interstitial:Requested", GameAnalytics.Events);
            Assert.Equal(10, PlayerPrefs.GetInt("DropBoxHighscore"));
            Assert.False(Shown("LeftTrophy"));
            // The game-over score counts up: mid-count it is between 1 and 9 with the tick sound
            // playing, and after 2 s it reaches 10.
            Assert.InRange(int.Parse(TextOf("GameOverScore")), 1, 9);
            Assert.True(Ui._scoreTick.isPlaying);
            Run(2f);
            Assert.Equal("10", TextOf("GameOverScore"));
            Assert.Equal("New highscore!", TextOf("BestScore"));
            Assert.True(Shown("LeftTrophy") && Shown("RightTrophy") && Ui.HighScore._newHighscoreSound.isPlaying);

            // An equal score is no new highscore: the stored best is shown and kept.
            Play();
            // 10 only equals the stored best of 10, so it is not a new highscore.
            Level.IncreaseScore(10);
            LoseAllBoxes();
            Run(2f);
            Assert.Equal("10", TextOf("GameOverScore"));
            Assert.Equal("Best  score\n10", TextOf("BestScore"));
            Assert.False(Shown("LeftTrophy") || Shown("RightTrophy"));
            Assert.Equal(10, PlayerPrefs.GetInt("DropBoxHighscore"));
            NoExceptions();
        }

        [Fact]
        public void AdvertsComeOnlyFromTheThirdLossAndTheGameOverScreenFollowsWhateverTheAnswer()
        {
            // Adverts are available for losses 1–8 and unavailable from loss 9, where a request
            // must end in Failed instead of Shown.
            SponsorPayPlugin.AdsAvailable = true;
            var requestedAt = new List<int>();
            for (int loss = 1; loss <= 12; loss++)
            {
                if (loss == 9) SponsorPayPlugin.AdsAvailable = false;
                Play();
                LoseAllBoxes();
                List<string> sent = GameAnalytics.Events;
                if (sent.Contains("design Adverts:Interstitial:Requested"))
                {
                    requestedAt.Add(loss);
                    Assert.Contains(loss < 9 ? "design Adverts:Interstitial:Shown" : "design Adverts:Interstitial:Failed", sent);
                }
                // Each loss raises the counter by one. Game over follows with audio unpaused and
                // no activity indicator, whether the advert showed, failed or was never requested.
                Assert.Equal(loss, PlayerPrefs.GetInt("DropBoxTimesLost"));
                Assert.True(Shown("GameOver") && !AudioListener.pause && !Handheld.activityIndicatorShown);
            }
            // Requests vary from run to run, so only bounds are checked. There must be two to
            // eight, the first no earlier than the third loss, and at least one during the
            // unavailable losses.
            Assert.True(requestedAt.Count >= 2 && requestedAt.Count <= 8, string.Join(",", requestedAt));
            Assert.True(requestedAt[0] >= 3);
            Assert.Contains(requestedAt, l => l >= 9);
            NoExceptions();
        }

        [Fact]
        public void ShareSignsInWhenNeededAndPostsTheScoreWithTheLevelsName()
        {
            Play();
            Level.IncreaseScore(8);
            LoseAllBoxes();
            // The first Share signs in and posts; the second posts again while logged in, giving
            // two feeds.
            Assert.True(Host.Click("Share"));
            Assert.True(FB.IsLoggedIn);
            Host.Click("Share");
            Assert.Equal(2, FB.Feeds.Count);
            Assert.All(FB.Feeds, f => Assert.True(f.Contains("8 points") && f.Contains("Crate Escape"), f));

            // With login failing, nothing is posted and the error text shows, gone after 6.5 s.
            FB.LoginSucceeds = false;
            Play();
            LoseAllBoxes();
            Host.Click("Share");
            Assert.Empty(FB.Feeds);
            Assert.Equal("Connection   to  Facebook  failed", TextOf("Error"));
            Run(6.5f);
            Assert.False(Shown("Error"));
            NoExceptions();
        }

        [Fact]
        public void LeaderboardsOpenTheLevelsBoardSigningInFirst()
        {
            var log = new List<string>();
            Play();
            // The callback records Unity log messages, where the platform writes the leaderboard
            // it opens.
            Application.RegisterLogCallback((message, stack, type) => log.Add(message));
            LoseAllBoxes();
            Assert.True(Host.Click("Leaderboards"));
            // The board opened is this level's own board id.
            Assert.Contains("PlayGamesPlatform: ShowLeaderboardUI 'LEADERBOARD_ID_CRATE_ESCAPE'", log);
            Assert.True(Platform.IsSignedIn);

            GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false;
            Play();
            LoseAllBoxes();
            Host.Click("Leaderboards");
            Assert.Equal("Connection   to  Google  Play  failed", TextOf("Error"));
            // Unregistered so the callback does not outlive this run.
            Application.RegisterLogCallback(null);
            NoExceptions();
        }
    }
}
