// Build index 0: the logo, the loading screen, and the persistent GameManager and SponsorPay plugin objects.
using SponsorPay;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class LoadingScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0f, 0f, -10f));
            GameObject logo = Obj("Logo");
            SpriteRenderer sprite = Add<SpriteRenderer>(logo);
            Add<LoadingScreen>(Obj("LoadingScreen"))._logo = sprite;
            BuildPersistent();
        }

        /// <summary>The objects that survive every load: GameManager (with AdvertManager and LogHandler; in a debug build also the test components) and the SponsorPay plugin.</summary>
        public static void BuildPersistent()
        {
            GameObject manager = Obj("GameManager");
            Add<AdvertManager>(manager);
            Add<GameManager>(manager);
            Add<LogHandler>(manager);
            if (Debug.isDebugBuild)
            {
                // A development build also carries the developers' test components.
                Add<TestAdvertsWelvetia>(manager);
                Add<TestGameAnalytics>(manager);
                Add<ScreenshotScript>(manager);
            }
            GameObject plugin = Obj("SponsorPayPlugin");
            Add<SponsorPayPluginMonoBehaviour>(plugin);
        }
    }
}
