/*
 * The game's service wrappers are driven here, including leaderboards, Facebook sign-in and
 * sharing, adverts, analytics events, the file log, music and sound effects, the activity
 * indicator, screenshots and the FPS counter. Each is checked through what it leaves behind:
 * console text, GameAnalytics.Events, PlayerPrefs, files under DataPath, or audio source state.
 * The constructor redirects Console into a StringWriter, and disposal puts the old writer back,
 * clears the two static leaderboard callbacks and then calls Dispose().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using GameAnalyticsSDK;
using GooglePlayGames;
using SponsorPay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

namespace Tests
{
    public class ServicesTests : GameTest, IDisposable
    {
        /// <summary>
        /// The console writer is kept so disposal can restore it after the redirect.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly StringWriter output = new StringWriter();

        public ServicesTests() { Console.SetOut(output); }

        void IDisposable.Dispose()
        {
            // The console is restored and the static callbacks cleared before Dispose() runs, so
            // handlers set by one test cannot fire in a later one.
            Console.SetOut(console);
            LeaderboardController.OnLoggedIn = null;
            LeaderboardController.OnFailedToShowLeaderboard = null;
            Dispose();
        }

        /// <summary>
        /// Holds everything written to Console since this test's constructor ran.
        /// </summary>
        string Output { get { return output.ToString(); } }

        [Fact]
        public void LeaderboardsTakeNonZeroScoresPerLevelAndSignInBeforeShowing()
        {
            Start(null);
            Dictionary<string, long> boards = PlayGamesPlatform.Instance.Scores;
            // Enum values come in order of their numbers and the first one is skipped.
            foreach (LevelName level in Enum.GetValues<LevelName>().Skip(1))
            {
                // A zero score is submitted first; the check that no "ReportScore 0 " line ever
                // appears shows zeros are not sent.
                LeaderboardController.SubmitScore(level, 0);
                LeaderboardController.SubmitScore(level, 10 + (int)level);
                LeaderboardController.OpenLeaderboards(level);
                // Board ids are matched with underscores removed: BungeeBlast gives
                // LEADERBOARDIDBUNGEEBLAST, which matches LEADERBOARD_ID_BUNGEE_BLAST.
                string id = boards.Keys.Single(b => b.Replace("_", "") == "LEADERBOARDID" + level.ToString().ToUpperInvariant());
                Assert.Equal(10 + (int)level, boards[id]);
                Assert.Contains("ShowLeaderboardUI '" + id + "'" + Environment.NewLine, Output);
            }
            LeaderboardController.OpenLeaderboards(LevelName.None);
            Assert.Contains("ShowLeaderboardUI (all leaderboards)" + Environment.NewLine, Output);
            Assert.DoesNotContain("ReportScore 0 ", Output);

            // SignOut reports true while signed in and false when already signed out; a score
            // submitted while signed out is not recorded.
            Assert.True(Platform.SignOut());
            Assert.False(Platform.SignOut());
            LeaderboardController.SubmitScore(LevelName.SnakeSmash, 99);
            Assert.NotEqual(99, boards.Values.Max());
            int loggedIn = 0, failed = 0;
            LeaderboardController.OnLoggedIn = () => loggedIn++;
            LeaderboardController.OnFailedToShowLeaderboard = () => failed++;
            PlayGamesPlatform.SignInSucceeds = false;
            LeaderboardController.OpenLeaderboards(LevelName.BungeeBlast);
            // A failed sign-in calls only the failure callback; a successful one calls only
            // OnLoggedIn and goes on to show the board.
            Assert.Equal(new[] { 0, 1 }, new[] { loggedIn, failed });
            PlayGamesPlatform.SignInSucceeds = true;
            LeaderboardController.OpenLeaderboards(LevelName.BungeeBlast);
            Assert.Equal(new[] { 1, 1 }, new[] { loggedIn, failed });
            // Splitting on the line and subtracting 1 counts its occurrences: one from the loop
            // and one from the successful retry.
            Assert.Equal(2, Output.Split("ShowLeaderboardUI 'LEADERBOARD_ID_BUNGEE_BLAST'" + Environment.NewLine).Length - 1);
        }

        [Fact]
        public void FacebookSignsInAfterItsInitAndSharesTheScore()
        {
            Host.Start(null);
            FacebookSignIn facebook = GameManager.Instance.Facebook;
            List<string> results = new List<string>();
            facebook.SignIn(() => results.Add("in"), () => results.Add("failed"));
            Assert.Empty(results);
            // Sign-in completes only after a frame has run, not inside the SignIn call.
            Run(0.1f);
            Assert.Equal(new[] { "in" }, results);
            facebook.SignOut();
            Assert.False(facebook.IsSignedIn);
            FB.LoginSucceeds = false;
            // A cancelled login and an offline attempt each reach only their failure callback,
            // giving the three results in call order.
            facebook.SignIn(() => results.Add("in"), () => results.Add("cancelled"));
            FB.LoginSucceeds = true;
            Engine.InternetReachable = false;
            facebook.SignIn(() => results.Add("in"), () => results.Add("error"));
            Engine.InternetReachable = true;
            Assert.Equal(new[] { "in", "cancelled", "error" }, results);

            FacebookHandler handler = facebook._FBActions;
            handler.PostRandomFacebookMessage(42, LevelName.WheelOfMisfortune);
            // The message must contain the score and the level's name with spaces, in either
            // order.
            Assert.Matches("42 points.* Wheel Of Misfortune|Wheel Of Misfortune.* 42 points", FB.Feeds.Last());
            int posted = 0;
            handler.WallFeed("", "Title", "Caption", "Scored", "", () => posted++);
            handler.WallFeed("Short", onSuccess: () => posted++);
            Assert.Equal(2, posted);
            Assert.Contains("'Scored' link http://game.example/challenges/ picture http://studio.example/", Output);
            Assert.Contains("'Short' link game.example/challenges/ picture http://studio.example/", Output);

            FB.Recipients.AddRange(new[] { "ann", "bob" });
            int invited = -1;
            // The friend-selector callback receives the number of recipients, 2.
            handler.AppRequestAsFriendSelector(n => invited = n);
            Assert.Equal(2, invited);

            // Feed answers: an error, an empty one and one without a post id do not call back.
            Engine.InternetReachable = false;
            // Offline, the post logs a network error and does not call back.
            handler.WallFeed("Offline", onSuccess: () => posted++);
            Assert.Contains("Error: Error Response: Network unavailable", Output);
            MethodInfo callback = typeof(FacebookHandler).GetMethod("Callback", BindingFlags.NonPublic | BindingFlags.Instance);
            // Exactly one of the four answers reaches the success callback, taking posted from 2
            // to 3.
            foreach (string text in new[] { "", "{\"cancelled\":true}", "{\"id\":\"7\"}" })
                callback.Invoke(handler, new object[] { new FBResult(text, null) });
            Assert.Equal(3, posted);
            Assert.Contains("Empty Response", Output);
        }

        [Fact]
        public void AdvertTestButtonsShowAnInterstitialAndARewardedVideo()
        {
            // DebugBuild is needed for the test GUI buttons used below.
            Engine.DebugBuild = true;
            SponsorPayPlugin.AdsAvailable = true;
            Start(null, 1f);
            Assert.Contains("SponsorPay: SetLogLevel Verbose", Output);
            string id = PlayerPrefs.GetString("UserID");
            // The user id saved in PlayerPrefs is 32 lowercase letters.
            Assert.Matches("^[a-z]{32}$", id);
            Host.Gui("SPShowInterstitialAd");
            Host.Gui("SPShowRewardedVideo");
            Run(0.1f);
            Assert.Contains("OnDoneInterstitial: True ... Info: Interstitial Ads: Ad Closed.", Output);
            Assert.Contains("OnDoneRewardedVideo: True ... Info: CLOSE_FINISHED", Output);

            SponsorPayPlugin.AdsAvailable = false;
            Host.Gui("SPShowInterstitialAd");
            Host.Gui("SPShowRewardedVideo");
            Run(0.1f);
            Assert.Contains("OnDoneInterstitial: False ... Info: Interstitial Ad: Ad NOT available!", Output);
            Assert.Contains("OnDoneRewardedVideo: False ... Info: Rewarded Videos: Video NOT", Output);

            Start(null, 1f);
            // Starting again logs the same user id, so the saved id is reused rather than
            // replaced.
            Assert.Equal(2, Output.Split("SponsorPay: Start app YOUR_APP_ID user " + id).Length - 1);
        }

        [Fact]
        public void OnlyAFinishedVideoOrAClosedInterstitialIsASuccess()
        {
            SponsorPayPlugin.AdsAvailable = true;
            Start(null, 1f);
            AdvertManager adverts = GameManager.Instance.AdvertManager;
            List<string> done = new List<string>();
            // With ads available the show itself reports "True CLOSE_FINISHED"; CLOSE_ABORTED and
            // ERROR are reported as failures, and SOMETHING_ELSE is not reported at all.
            adverts.SPShowRewardedVideo((ok, info) => done.Add(ok + " " + info));
            foreach (string result in new[] { "CLOSE_ABORTED", "ERROR", "SOMETHING_ELSE" })
                adverts.OnMBEResultReceived(result);
            Engine.InternetReachable = false;
            // Offline, the interstitial fails at once with the no-network message.
            adverts.SPShowInterstitialAd((ok, info) => done.Add(ok + " " + info));
            Assert.Equal(new[] { "True CLOSE_FINISHED", "False CLOSE_ABORTED", "False ERROR",
                "False Interstitial Ad: Error receiving Ad. Message: No network connection" }, done);
            // "Shown" is sent four times in all.
            Assert.Equal(4, GameAnalytics.Events.Count(e => e == "design Adverts:RewardedVideo:Shown"));
        }

        [Fact]
        public void AnalyticsTestButtonAndEveryEventMethodSendTheirOwnEvent()
        {
            Engine.DebugBuild = true;
            Start(null);
            // The "Test 5" and "1" buttons each send one GameStarted event.
            Host.Gui("Test 5");
            Host.Gui("1");
            Run(0.1f);
            Assert.Equal(new[] { "design GameStarted", "design GameStarted" }, GameAnalytics.Events);

            var prefixes = new Dictionary<string, string> { { "SnakeSmash", "SS:" }, { "BungeeBlast", "BB:" }, { "CrateEscape", "CE:" }, { "WheelOfMisfortune", "WOM:" } };
            GameAnalytics.Events.Clear();
            foreach (MethodInfo m in typeof(GA).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                int before = GameAnalytics.Events.Count;
                // Each public static GA method is called with the boxed int 7 for every parameter.
                m.Invoke(null, m.GetParameters().Select(p => (object)7).ToArray());
                List<string> sent = GameAnalytics.Events.Skip(before).ToList();
                // The level is the name before its first underscore; for names that are not in the
                // map, such as "Game", the expected prefix is empty.
                string level = m.Name.Split('_')[0];
                Assert.StartsWith("design " + prefixes.GetValueOrDefault(level, ""), sent[0]);
                // The first event ends in " 7" exactly when the method takes one parameter.
                Assert.Equal(m.GetParameters().Length == 1, sent[0].EndsWith(" 7"));
                if (m.Name.EndsWith("_Started") && level != "Game" || m.Name.EndsWith("_Finished"))
                    Assert.Equal("progression " + (m.Name.EndsWith("_Started") ? "Start:" + level + ":Started" : "Complete:" + level + ":Finished"), sent[1]);
            }
            // Across all the methods, no event string is sent twice.
            Assert.Equal(GameAnalytics.Events.Count, GameAnalytics.Events.Distinct().Count());
        }

        [Fact]
        public void LogHandlerWritesEachLineToLogTxtAndForwardsWarnings()
        {
            Start(null);
            Debug.Log("hello log");
            Debug.LogWarning("careful");
            // The app is paused before Log.txt is read.
            Host.AppPause(true);
            string path = Path.Combine(DataPath, "Log.txt");
            string log = File.ReadAllText(path);
            Assert.StartsWith("\n\n=============== Game started ================\n\n", log);
            Assert.Contains(" Log \n hello log\n", log);
            Assert.Contains(" Warning \n careful\n", log);
            // A warning is also sent to analytics as "error Warning careful".
            Assert.Contains("error Warning careful", GameAnalytics.Events);
            Debug.Log("last words");
            Application.Quit();
            Assert.Contains("last words", File.ReadAllText(path));
            Debug.Log("after the quit");                           // throws if the closed writer is still logged to
        }

        [Fact]
        public void ALogOverFiveMegabytesIsCutToItsNewestHalfAtStart()
        {
            string path = Path.Combine(DataPath, "Log.txt");
            // 6,000,000 characters are over five megabytes, so at start the file is cut to its
            // newest half: the 3,000,000 b's, followed by the new start banner.
            File.WriteAllText(path, new string('a', 3000000) + new string('b', 3000000));
            Start(null);
            Host.AppPause(true);
            string log = File.ReadAllText(path);
            Assert.StartsWith(new string('b', 3000000) + "\n\n=============== Game started", log);
            Assert.DoesNotContain("aaa", log);
        }

        [Fact]
        public void SceneMusicUsesTheSavedVolumesRepeatsAndChanges()
        {
            // The audio jobs run in a world holding only the objects they need.
            DataManager.Instance.GameSettings.Set("MusicVolume", 0.5f);
            DataManager.Instance.GameSettings.Set("SoundsVolume", 0.25f);
            Engine.Reset();
            SceneAudioManager music = Common.SceneAudio().GetComponent<SceneAudioManager>();
            AudioSource source = music.audio;
            Assert.True(source.isPlaying);
            Assert.Equal(new[] { 0.5f, 0.25f }, new[] { source.volume, music.SoundEffectsVolume });

            float start = Time.time, again = 0f;
            bool ended = false;
            // Frames run until the music stops and then plays again, giving up after 6 s; the
            // restart must come 2.99 to 5.05 s after the start.
            while (again == 0f && Time.time < start + 6f)
            {
                Host.Frame();
                if (!source.isPlaying) ended = true;
                else if (ended) again = Time.time - start;
            }
            Assert.InRange(again, 2.99f, 5.05f);

            SoundEffectManager effect = Common.Sound<SoundEffectManager>("Hit", null);
            effect.Play();
            // Muting zeros the music, the effect and the listener and stores 1 under "Sound";
            // unmuting sets all three to 1 and stores 0.
            music.EnableSound(false);
            Assert.Equal(new[] { 0f, 0f, 0f }, new[] { source.volume, effect.AudioSource.volume, AudioListener.volume });
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            music.EnableSound(true);
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { source.volume, effect.AudioSource.volume, AudioListener.volume });
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));

            AudioClip next = Clip("Next");
            music.ChangeBackgroundMusic(next);
            float lowest = 1f;
            // Frames run until the new clip is in place, recording the lowest volume on the way;
            // the volume must drop to 0.1 or less before the switch.
            while (source.clip != next) { Host.Frame(); lowest = Math.Min(lowest, source.volume); }
            Assert.InRange(lowest, 0f, 0.1f);
            Assert.True(source.isPlaying);
            Run(1.5f);
            // 1.5 s after the change the music is back to full volume.
            Assert.Equal(1f, source.volume);
            // One playback loop remains: each start comes the clip's length and 2 s or more after the last.
            var starts = new List<float>();
            float last = source.time;
            bool was = source.isPlaying;
            for (float end = Time.time + 12f; Time.time < end; was = source.isPlaying, last = source.time)
            {
                Host.Frame();
                // A start is a frame where the source is playing and either was stopped the frame
                // before or its time went backwards, i.e. it wrapped round.
                if (source.isPlaying && (!was || source.time < last)) starts.Add(Time.time);
            }
            for (int i = 1; i < starts.Count; i++) Assert.True(starts[i] - starts[i - 1] > 2.9f, string.Join(" ", starts));
        }

        [Fact]
        public void SoundEffectsUseTheirRangePlayOnceFadeAndPlayOnCollisions()
        {
            Engine.Reset();
            Engine.BeginBuild();
            SceneAudioManager music = Common.SceneAudio().GetComponent<SceneAudioManager>();
            SoundEffectManager medium = Common.Sound<SoundEffectManager>("Medium", null), far = Common.Sound<SoundEffectManager>("Far", null),
                custom = Common.Sound<SoundEffectManager>("Custom", null);
            SoundEffectPlayRandom random = Common.Sound<SoundEffectPlayRandom>("Random", null);
            // Medium keeps the default range; VeryLong and Custom are set here, with Custom taking
            // its distance and spread from the custom fields.
            far._soundRange = SoundEffectsManager.SoundRange.VeryLong;
            custom._soundRange = SoundEffectsManager.SoundRange.Custom;
            custom.customRange = 7;
            custom.customSpread = 45;
            custom._randomizePitch = true;
            Add<BoxCollider>(Obj("Floor", null, new Vector3(0f, -3f, 0f), layer: "Poles")).size = new Vector3(20f, 1f, 20f);
            SoundEffectPlayOnCollide[] bells = { Common.Sound<SoundEffectPlayOnCollide>("Bell0", null), Common.Sound<SoundEffectPlayOnCollide>("Bell1", null) };
            for (int i = 0; i < 2; i++)
            {
                bells[i].transform.position = new Vector3(i * 5f, 0f, 0f);
                // Bell0 listens for the "Poles" layer, which the floor is on; Bell1 listens only
                // for "Player", so landing on the floor plays only Bell0.
                bells[i]._collideWith = Mask(i == 0 ? "Poles" : "Player");
                bells[i].GetComponent<AudioSource>().clip.length = 5f;
                Add<SphereCollider>(bells[i].gameObject);
                Add<Rigidbody>(bells[i].gameObject);
            }
            // medium plays on awake, and afterwards it is playing with playOnAwake switched off.
            medium.GetComponent<AudioSource>().playOnAwake = true;
            Engine.EndBuild();

            AudioSource m = medium.AudioSource, f = far.AudioSource, c = custom.AudioSource;
            // Expected values in order: medium min distance and spread, far's, custom's, then
            // medium's max distance and Doppler level.
            Assert.Equal(new[] { 10f, 180f, 50f, 360f, 7f, 45f, 800f, 0f },
                new[] { m.minDistance, m.spread, f.minDistance, f.spread, c.minDistance, c.spread, m.maxDistance, m.dopplerLevel });
            Assert.True(medium.IsPlaying && !m.playOnAwake);
            medium.Play();
            // Playing an already playing sound leaves exactly one entry for its source in
            // PlayingAudioSources.
            Assert.Single(music.PlayingAudioSources, m);
            medium.Stop();
            Assert.False(medium.IsPlaying || music.PlayingAudioSources.Contains(m));
            custom.Play();
            // With randomized pitch the pitch lands above 1 and at most 1.5.
            Assert.InRange(c.pitch, 1.0001f, 1.5f);
            random.Play();
            Assert.Contains(random.AudioSource.clip, random._soundEffects);
            // The delayed sound has not started at 0.3 s and has started by 0.7 s; the 0.5 s fade
            // has stopped far, with its volume near 0, by 1.7 s.
            medium.PlayDelayed(0.5f);
            far.FadoOut(0.5f);
            Run(0.3f);
            Assert.Equal(0f, m.time);
            Run(0.4f);
            Assert.True(m.time > 0f);
            Run(1f);
            Assert.True(!far.IsPlaying && f.volume < 0.01f);
            Assert.True(bells[0].IsPlaying && !bells[1].IsPlaying);
        }

        [Fact]
        public void DeviceIndicatorScreenshotKeyAndFpsCounter()
        {
            Engine.DebugBuild = true;
            Start(null);
            Device.ShowActivityIndicator();
            // Showing the indicator uses the Large style, and hiding it clears the shown flag.
            Assert.True(Handheld.activityIndicatorShown);
            Assert.Equal(AndroidActivityIndicatorStyle.Large, Handheld.activityIndicatorStyle);
            Device.HideActivityIndicator();
            Assert.False(Handheld.activityIndicatorShown);

            for (int i = 1; i <= 2; i++)
            {
                // Each Space press writes the next numbered screenshot, starting at
                // Screenshot1.png.
                Host.Key(KeyCode.Space);
                Run(0.1f);
                Assert.True(File.Exists(Path.Combine(DataPath, "Screenshot" + i + ".png")));
            }

            Engine.Reset();
            GameObject counter = Obj("FPS");
            Text text = Add<Text>(counter);
            Add<FPS>(counter).uiText = text;
            float frameTime = Engine.FrameTime;
            try
            {
                // Frame steps of 0.02, 0.05 and 0.2 s read 50, 20 and 5 FPS with two decimals,
                // shown green, yellow and red.
                foreach (var (step, shown, colour) in new[] { (0.02f, "50.00 FPS", Color.green), (0.05f, "20.00 FPS", Color.yellow), (0.2f, "5.00 FPS", Color.red) })
                {
                    Engine.FrameTime = step;
                    Run(1.5f);
                    Assert.Equal((shown, colour), (text.text, text.color));
                }
            }
            finally { Engine.FrameTime = frameTime; }
        }
    }
}
