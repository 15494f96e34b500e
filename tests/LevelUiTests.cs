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
        static UI Ui { get { return Object.FindObjectOfType<UI>(); } }
        static BoxManager Boxes { get { return Object.FindObjectOfType<BoxManager>(); } }
        static bool Shown(string name) { return GameObject.Find(name) != null; }
        static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
        static bool ActionsOn { get { return GameManager.Instance.GlobalTapGesture.enabled; } }

        static void NoExceptions() { Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions)); }

        /// <summary>Starts CrateEscape as a returning player (no tutorial) and presses Start.</summary>
        static void Play(bool firstTime = false)
        {
            if (!firstTime) PlayerPrefs.SetInt("DropBoxPlayed", 1);
            Start("W02C01", 1.5f);
            Assert.True(Host.Click("Start"));
            Run(0.5f);
        }

        /// <summary>Grabs the first box, waits until no cart can come under it, cuts the band and lets it land.</summary>
        static void DropOnTracks()
        {
            Vector3 p = Camera.main.WorldToScreenPoint(Boxes._availableBoxes[0].transform.position);
            Host.Tap(p.x, p.y);
            Run(4.5f);
            for (int i = 0; i < 500 && Object.FindObjectsOfType<Cart>().Any(c => c.transform.position.x > -25f && c.transform.position.x < 5f); i++) Host.Frame();
            int left = Boxes.boxesLeft;
            Host.Drag(340, 268, 460, 268);
            for (int i = 0; i < 200 && Boxes.boxesLeft == left; i++) Host.Frame();
            Assert.Equal(left - 1, Boxes.boxesLeft);
            Run(0.6f);
        }

        /// <summary>Loses the three boxes the way a box landing on the tracks does.</summary>
        static void LoseAllBoxes()
        {
            Run(0.5f);
            for (int i = 0; i < 3; i++) { Boxes.BoxOnTracks(); Run(0.5f); }
        }

        [Fact]
        public void FirstPlayFadesTheTutorialInOnceAndItsButtonsToggleIt()
        {
            Start("W02C01", 0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("DropBoxPlayed"));
            Assert.Contains("design CE:Started", GameAnalytics.Events);
            Assert.Contains("progression Start:CrateEscape:Started", GameAnalytics.Events);
            Assert.False(Shown("Tutorial"));
            Run(0.6f);
            Image tutorial = GameObject.Find("Tutorial").GetComponent<Image>();
            Assert.InRange(tutorial.color.a, 0.1f, 0.9f);
            Run(0.5f);
            Assert.Equal(1f, tutorial.color.a);
            Assert.Equal("TutorialCrateEscape", GameObject.Find("HideTutorial").GetComponent<Image>().sprite.name);

            Assert.True(Host.Click("HideTutorial"));
            Assert.False(Shown("Tutorial"));
            Run(0.5f);
            Host.Click("Start");
            Host.Click("Pause");
            Assert.True(Host.Click("ShowTutorial"));
            Assert.True(Shown("Tutorial"));

            Start("W02C01", 2f);
            Assert.False(Shown("Tutorial"));
            NoExceptions();
        }

        [Fact]
        public void StartAppearsAfterAMomentAndBeginsTheLevelWithActionsOn()
        {
            PlayerPrefs.SetInt("DropBoxPlayed", 1);
            Start("W02C01", 1.3f);
            Assert.False(Host.Click("Start"));
            Assert.True(Shown("Background"));
            Assert.False(Shown("InGame"));
            Assert.False(ActionsOn);
            Run(0.2f);
            Assert.True(Host.Click("Start"));
            Assert.False(Shown("Start"));
            Assert.False(Shown("Background"));
            Assert.True(Shown("InGame"));
            Assert.True(ActionsOn);
            Run(0.5f);
            Assert.Equal(0, Object.FindObjectOfType<Challenge03>()._currentStage);
            Assert.Equal(3, Boxes._availableBoxes.Count);
            NoExceptions();
        }

        [Fact]
        public void PauseShowsTheScoreAndBestAndFreezesTheGameUntilResume()
        {
            PlayerPrefs.SetInt("DropBoxHighscore", 40);
            Play();
            for (int i = 0; i < 5; i++) Boxes.BoxInsideCart(3);
            Run(3f);
            Assert.True(Shown("ComboGroup"));
            Cart cart = Object.FindObjectsOfType<Cart>().First();
            float x = cart.transform.position.x;

            Assert.True(Host.Click("Pause"));
            Assert.Equal("18", TextOf("PausedScore"));
            Assert.Equal("Best  score\n40", TextOf("PausedBestScore"));
            Assert.Equal(0f, Time.timeScale);
            Assert.False(ActionsOn);
            Assert.False(Shown("InGame"));
            Assert.False(Shown("ComboGroup"));
            Run(1f);
            Assert.Equal(x, cart.transform.position.x);

            Assert.True(Host.Click("Resume"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(ActionsOn);
            Assert.False(Shown("Paused"));
            Assert.False(Shown("Background"));
            Assert.True(Shown("ComboGroup"));
            Run(0.5f);
            Assert.NotEqual(x, cart.transform.position.x);
            NoExceptions();
        }

        [Fact]
        public void OnApplicationPausePausesOnlyARunningGame()
        {
            PlayerPrefs.SetInt("DropBoxPlayed", 1);
            Start("W02C01", 1.5f);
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
            Assert.Equal("Restart", TextOf("ContinueText"));
            Assert.True(Host.Click("Cancel"));
            Assert.False(Shown("Dialog"));
            Host.Click("Home");
            Assert.Equal("Quit", TextOf("ContinueText"));
            Assert.True(Host.Click("Continue"));
            Assert.Contains("design CE:Quit:PauseScrn:HomeBtn", GameAnalytics.Events);
            Assert.DoesNotContain("design CE:Quit:PauseScrn:RestartBtn", GameAnalytics.Events);
            Assert.True(Handheld.activityIndicatorShown);
            Run(0.5f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);

            Play();
            UI before = Ui;
            Host.Click("Pause");
            Host.Click("Restart");
            Host.Click("Continue");
            Assert.Contains("design CE:Quit:PauseScrn:RestartBtn", GameAnalytics.Events);
            Run(0.5f);
            Assert.Equal("W02C01", Application.loadedLevelName);
            Assert.True(before == null && Ui != null);
            Assert.Equal(1f, Time.timeScale);

            Run(1.5f);
            Host.Click("Start");
            LoseAllBoxes();
            Assert.True(Host.Click("GameOverRestart"));
            Assert.Contains("design CE:Quit:EndLevelScrn:RestartBtn", GameAnalytics.Events);
            Run(0.5f);
            Assert.True(Shown("Background") && !Shown("GameOver"));
            Run(1.5f);
            Host.Click("Start");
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
            Assert.Equal("SoundOn", GameObject.Find("Sound").GetComponent<Image>().sprite.name);
            Host.Click("Sound");
            Assert.All(Ui._btnSoundImage, i => Assert.Equal("SoundOff", i.sprite.name));
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, Object.FindObjectOfType<SceneAudioManager>().SoundEffectsVolume);

            Host.Click("Resume");
            LoseAllBoxes();
            Host.Click("GameOverRestart");
            Run(0.5f);
            Assert.Equal(0f, AudioListener.volume);
            Assert.All(Ui._btnSoundImage, i => Assert.Equal("SoundOff", i.sprite.name));
            Run(1.5f);
            Host.Click("Start");
            LoseAllBoxes();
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
            Assert.True(score.rectTransform.localScale.x > 1f);
            Assert.True(score.canvasRenderer.GetColor().b < 1f);
            Run(1f);
            Assert.Equal(Vector3.one, score.rectTransform.localScale);
            Assert.Equal(Color.white, score.canvasRenderer.GetColor());
            Assert.False(Shown("ComboGroup"));

            for (int i = 0; i < 4; i++) Boxes.BoxInsideCart(3);
            Assert.True(Shown("ComboGroup") && Shown("ModifierGroup"));
            Assert.Equal("5", TextOf("ComboHits"));
            Assert.Equal("2", TextOf("ComboModifier"));
            Assert.Equal("18", score.text);
            Run(1.5f);
            Assert.False(Shown("ComboGlow"));
            Assert.True(Shown("ComboHits"));

            Boxes.BoxOnTracks();
            Assert.False(Shown("ComboGroup"));
            Assert.Equal(1, ComboPanel.scoreModifier);
            NoExceptions();
        }

        [Fact]
        public void TheHitsSetTheMultiplierAtEachThresholdAndANewLevelStartsWithoutIt()
        {
            Play();
            var multipliers = new List<int>();
            for (int hit = 1; hit <= 30; hit++)
            {
                int before = Object.FindObjectOfType<Challenge03>().GetScore();
                Boxes.BoxInsideCart(3);
                multipliers.Add((Object.FindObjectOfType<Challenge03>().GetScore() - before) / 3);
            }
            int[] expected = Enumerable.Range(1, 30).Select(h => h >= 25 ? 5 : h >= 15 ? 4 : h >= 10 ? 3 : h >= 5 ? 2 : 1).ToArray();
            Assert.Equal(expected, multipliers);
            Assert.Equal("5", TextOf("ComboModifier"));

            // Quitting mid-combo: the next game's first drop scores plain points, with no combo shown.
            Host.Click("Pause");
            Host.Click("Restart");
            Host.Click("Continue");
            Play();
            Boxes.BoxInsideCart(3);
            Assert.Equal(3, Object.FindObjectOfType<Challenge03>().GetScore());
            Assert.False(Shown("ComboGroup"));
        }

        [Fact]
        public void GameOverCountsTheLossAndCountsUpToANewHighscore()
        {
            Play();
            Boxes.BoxInsideCart(5);
            Boxes.BoxInsideCart(5);
            for (int i = 0; i < 3; i++) DropOnTracks();
            Assert.True(Shown("GameOver") && Shown("Background"));
            Assert.False(Shown("InGame"));
            Assert.False(ActionsOn);
            Assert.Equal(1, PlayerPrefs.GetInt("DropBoxTimesLost"));
            Assert.DoesNotContain("design Adverts:Interstitial:Requested", GameAnalytics.Events);
            Assert.Equal(10, PlayerPrefs.GetInt("DropBoxHighscore"));
            Assert.False(Shown("LeftTrophy"));
            Assert.InRange(int.Parse(TextOf("GameOverScore")), 1, 9);
            Assert.True(Ui._scoreTick.isPlaying);
            Run(2f);
            Assert.Equal("10", TextOf("GameOverScore"));
            Assert.Equal("New highscore!", TextOf("BestScore"));
            Assert.True(Shown("LeftTrophy") && Shown("RightTrophy"));
            Assert.True(Ui.HighScore._newHighscoreSound.isPlaying);
            NoExceptions();
        }

        [Fact]
        public void AnEqualOrLowerScoreShowsTheStoredBestAndTheCountUpEndsOnTheScore()
        {
            foreach (int best in new[] { 7, 9 })
            {
                PlayerPrefs.SetInt("DropBoxHighscore", best);
                Play();
                Object.FindObjectOfType<Challenge03>().IncreaseScore(7);
                LoseAllBoxes();
                Run(2f);
                Assert.Equal("7", TextOf("GameOverScore"));
                Assert.Equal("Best  score\n" + best, TextOf("BestScore"));
                Assert.False(Shown("LeftTrophy") || Shown("RightTrophy"));
                Assert.Equal(best, PlayerPrefs.GetInt("DropBoxHighscore"));
            }
        }

        [Fact]
        public void AdvertsComeOnlyFromTheThirdLossAndTheGameOverScreenFollowsWhateverTheAnswer()
        {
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
                Assert.Equal(loss, PlayerPrefs.GetInt("DropBoxTimesLost"));
                Assert.True(Shown("GameOver"));
                Assert.False(AudioListener.pause);
                Assert.False(Handheld.activityIndicatorShown);
            }
            Assert.True(requestedAt.Count >= 2 && requestedAt.Count <= 8, string.Join(",", requestedAt));
            Assert.True(requestedAt[0] >= 3);
            Assert.Contains(requestedAt, l => l >= 9);
            NoExceptions();
        }

        [Fact]
        public void ShareSignsInWhenNeededAndPostsTheScoreWithTheLevelsName()
        {
            Play();
            Object.FindObjectOfType<Challenge03>().IncreaseScore(8);
            LoseAllBoxes();
            Assert.True(Host.Click("Share"));
            Assert.True(FB.IsLoggedIn);
            Host.Click("Share");
            Assert.Equal(2, FB.Feeds.Count);
            Assert.All(FB.Feeds, f => Assert.True(f.Contains("8 points") && f.Contains("Crate Escape"), f));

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
            Application.RegisterLogCallback((message, stack, type) => log.Add(message));
            LoseAllBoxes();
            Assert.True(Host.Click("Leaderboards"));
            Assert.Contains("PlayGamesPlatform: ShowLeaderboardUI 'LEADERBOARD_ID_CRATE_ESCAPE'", log);
            Assert.True(Platform.IsSignedIn);

            GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false;
            Play();
            LoseAllBoxes();
            Host.Click("Leaderboards");
            Assert.Equal("Connection   to  Google  Play  failed", TextOf("Error"));
            Application.RegisterLogCallback(null);
            NoExceptions();
        }
    }
}
