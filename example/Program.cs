// The start: dotnet run --project example -- [scene] [options] [commands]
// Commands are timed by seconds of real time since the start: "@2 click Start", "@3 tap 400 240",
// "@4 drag 400 240 200 240", "@4 tapobj Pole1", "@5 dragobj Phero -200 0", "@5 key Escape",
// "@6 appause", "@6.5 apresume", "@6 where BigWheel", "@7 gui SPShowInterstitialAd", "@8 screen", "@20 quit".
// Options: --signin ok|fail, --facebook ok|cancel, --friends a,b, --ads yes|no, --data DIR,
// --offline, --debug, --seed N, --run SECONDS (the same as environment variables GAME_SIGNIN, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = null;
            float runFor = -1f, last = 0f;
            List<KeyValuePair<float, string[]>> commands = new List<KeyValuePair<float, string[]>>();
            Settings.FromEnvironment();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a.StartsWith("--"))
                {
                    string value = a.Contains("=") ? a.Substring(a.IndexOf('=') + 1) : (i + 1 < args.Length ? args[++i] : "");
                    string key = a.Contains("=") ? a.Substring(2, a.IndexOf('=') - 2) : a.Substring(2);
                    if (key == "offline" || key == "debug") { if (!a.Contains("=")) i--; value = "1"; }
                    if (key == "run") runFor = F(value); else Settings.Apply(key, value);
                }
                else if (a.StartsWith("@"))
                {
                    float t = F(a.Substring(1));
                    List<string> words = new List<string>();
                    while (i + 1 < args.Length && !args[i + 1].StartsWith("@") && !args[i + 1].StartsWith("--")) words.Add(args[++i]);
                    commands.Add(new KeyValuePair<float, string[]>(t, words.ToArray()));
                    last = Math.Max(last, t);
                }
                else scene = a;
            }
            Host.Start(scene);
            foreach (var c in commands) { string[] w = c.Value; Host.At(c.Key, () => Execute(w)); }
            float end = runFor > 0f ? runFor : Math.Max(last + 3f, 5f);
            Host.Run(end - Time.realtimeSinceStartup);
            Engine.Quit();
            Debug.Print("host: run ended (" + Engine.Exceptions.Count + " exceptions logged)");
            return 0;
        }

        private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        private static void Execute(string[] w)
        {
            if (w.Length == 0) return;
            switch (w[0])
            {
                case "click": Host.Click(w[1]); break;
                case "tap": Host.Tap(F(w[1]), F(w[2])); break;
                case "drag": Host.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
                case "tapobj": { Vector3 p = Host.ScreenOf(w[1]); Host.Tap(p.x, p.y); break; }
                case "dragobj": { Vector3 p = Host.ScreenOf(w[1]); Host.Drag(p.x, p.y, p.x + F(w[2]), p.y + F(w[3])); break; }
                case "key": if (Enum.TryParse(w[1], out KeyCode k)) Host.Key(k); else Debug.Log("host: no key " + w[1]); break;
                case "appause": Host.AppPause(true); break;
                case "apresume": Host.AppPause(false); break;
                case "gui": Host.Gui(string.Join(" ", w, 1, w.Length - 1)); break;
                case "screen": Host.Screen(); break;
                case "where": { GameObject go = GameObject.Find(w[1]); Debug.Log("host: " + w[1] + (go == null ? " not active" : " at " + go.transform.position + ", turned " + go.transform.eulerAngles.z.ToString("0.0"))); break; }
                case "quit": Engine.Quit(); break;
                default: Debug.LogWarning("host: unknown command " + w[0]); break;
            }
        }
    }
}
