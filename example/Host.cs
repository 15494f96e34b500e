// The host: registers the scenes in build order, starts the game, steps the frame loop and feeds
// timed input (clicks, taps, drags, keys, app pause, OnGUI buttons), printing the active UI on request.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        private static readonly List<KeyValuePair<float, Action>> events = new List<KeyValuePair<float, Action>>();
        private static bool registered;

        private static void Register()
        {
            if (registered) return;
            registered = true;
            Engine.RegisterScene("Loading", LoadingScene.Build);
            Engine.RegisterScene("MainMenu", MainMenuScene.Build);
            Engine.RegisterScene("W01C01", SnakeSmashScene.Build);
            Engine.RegisterScene("W01C02", WheelOfMisfortuneScene.Build);
            Engine.RegisterScene("W02C01", CrateEscapeScene.Build);
            Engine.RegisterScene("W02C02", BungeeBlastScene.Build);
        }

        /// <summary>A fresh world at build index 0, or at the named scene after the loading scene's persistent objects.</summary>
        public static void Start(string scene = null)
        {
            Register();
            Engine.Reset();
            events.Clear();
            if (scene == null || scene == "Loading")
            {
                Engine.LoadLevelNow(0);
                return;
            }
            Engine.BeginBuild();
            LoadingScene.BuildPersistent();
            Engine.EndBuild();
            Engine.LoadLevelNow(scene);
        }

        /// <summary>Runs frames for the given seconds of real (unscaled) time, applying due input.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - 1e-4f;
            while (Time.realtimeSinceStartup < end && !Engine.QuitRequested) Frame();
        }

        public static void Frame()
        {
            foreach (var e in events.FindAll(e => e.Key <= Time.realtimeSinceStartup + 1e-4f))
            {
                events.Remove(e);
                e.Value();
            }
            Engine.Step();
        }

        public static void At(float delay, Action action)
        {
            events.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + delay, action));
        }

        // ---- input ----

        /// <summary>Clicks the active UI Button whose GameObject has this name.</summary>
        public static bool Click(string name)
        {
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
                if (b.gameObject.name == name && b.isActiveAndEnabled)
                {
                    Debug.Log("host: click " + name);
                    // As Unity's event system does, an exception in a click handler is logged, not thrown.
                    try { b.onClick.Invoke(); }
                    catch (Exception e) { Debug.LogException(e); }
                    return true;
                }
            Debug.Log("host: no active button " + name);
            return false;
        }

        /// <summary>Press and release at a screen point, one frame apart.</summary>
        public static void Tap(float x, float y)
        {
            Debug.Log("host: tap " + x + " " + y);
            Input.SetMouse(new Vector3(x, y, 0f), true);
            At(0.05f, () => Input.SetMouse(new Vector3(x, y, 0f), false));
        }

        /// <summary>Press at one point, move to the other over 0.3 s, release.</summary>
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Debug.Log("host: drag " + x1 + " " + y1 + " -> " + x2 + " " + y2);
            Input.SetMouse(new Vector3(x1, y1, 0f), true);
            const int steps = 10;
            for (int i = 1; i <= steps; i++)
            {
                Vector3 p = Vector3.Lerp(new Vector3(x1, y1, 0f), new Vector3(x2, y2, 0f), i / (float)steps);
                At(0.03f * i, () => Input.SetMouse(p, true));
            }
            At(0.03f * steps + 0.05f, () => Input.SetMouse(new Vector3(x2, y2, 0f), false));
        }

        /// <summary>The screen point of a named active object, seen by the main camera.</summary>
        public static Vector3 ScreenOf(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("no active object " + name);
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        public static void Key(KeyCode key) { Debug.Log("host: key " + key); Input.PressKey(key); }

        public static void AppPause(bool paused)
        {
            Debug.Log("host: application " + (paused ? "paused" : "resumed"));
            Engine.ApplicationPause(paused);
        }

        public static void Gui(string label) { Debug.Log("host: gui " + label); GUI.QueueClick(label); }

        /// <summary>Prints the active UI: each active Text's object name and text, each active Image and Button.</summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>())
            {
                if (!g.isActiveAndEnabled) continue;
                string sprite = g is Image im && im.sprite != null ? " (" + im.sprite.name + ")" : "";
                if (g is Text t) lines.Add("Text " + g.gameObject.name + ": \"" + t.text + "\"");
                else if (g.GetComponent<Button>() != null) lines.Add("Button " + g.gameObject.name + sprite);
                else if (g is Image) lines.Add("Image " + g.gameObject.name + sprite);
            }
            foreach (string l in lines) Debug.Log("screen: " + l);
            return lines;
        }
    }
}
