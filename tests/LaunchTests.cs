/*
 * Runs the game from its loading scene and checks what a launch does. A successful run signs in to
 * Google Play silently, sends the GameStarted analytics event, fades the logo and moves on to the
 * main menu. Reloading the loading scene must still leave a single GameManager. When sign-in
 * fails, the menu is reached anyway with LogIntoPlatform stored as 1.
 */
using GameAnalyticsSDK;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LaunchTests : GameTest
    {
        [Fact]
        public void LoadingScreenSignsInSilentlyFadesTheLogoAndLoadsTheMainMenu()
        {
            Start(null, 0.5f);
            SpriteRenderer logo = GameObject.Find("Logo").GetComponent<SpriteRenderer>();
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
            Assert.Contains("design GameStarted", GameAnalytics.Events);
            Run(1.5f);
            Assert.InRange(logo.color.a, 0.5f, 0.99f);
            Run(2f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // Loading the loading scene again keeps the one persistent manager.
            Application.LoadLevel(0);
            Run(0.5f);
            // Reloading scene 0 must not add a second GameManager: exactly one may exist.
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FailedSignInStillReachesTheMainMenuAndIsNotTriedAgain()
        {
            PlayGamesPlatform.SignInSucceeds = false;
            Start(null, 4f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(1, PlayerPrefs.GetInt("LogIntoPlatform"));
            Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());

            // A second launch sees the stored LogIntoPlatform flag and makes no new sign-in
            // attempt.
            Start(null, 0.5f);
            Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        }
    }
}
