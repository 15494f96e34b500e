// Stand-in for Unity's Input: the mouse and keys, fed by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space, Escape,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5
    }

    public static class Input
    {
        private static Vector3 _mouse, _nextMouse;
        private static bool _button, _nextButton, _wasButton;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return _mouse; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && _button && !_wasButton; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !_button && _wasButton; }

        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

        /// <summary>Host: where the mouse is and whether button 0 is held, from the next frame on.</summary>
        public static void SetMouse(Vector3 position, bool pressed) { _nextMouse = position; _nextButton = pressed; }

        /// <summary>Host: a key pressed (and released) during the next frame.</summary>
        public static void PressKey(KeyCode key) { _nextKeys.Add(key); }

        internal static void BeginFrame()
        {
            _mouse = _nextMouse;
            _button = _nextButton;
            _keysDown.Clear();
            _keysDown.UnionWith(_nextKeys);
            _nextKeys.Clear();
        }

        internal static void EndFrame() { _wasButton = _button; }

        internal static void Reset()
        {
            _mouse = _nextMouse = Vector3.zero;
            _button = _nextButton = _wasButton = false;
            _keysDown.Clear(); _nextKeys.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }
}
