// Stands in for UnityEngine.Input: the pointer and keys as the host feeds them (Engine.SetMousePosition, SetMouseButton, SetKey).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysBefore = new HashSet<KeyCode>();
        private static readonly bool[] _buttons = new bool[3], _buttonsBefore = new bool[3];
        internal static Vector3 _mousePosition;

        public static Vector3 mousePosition => _mousePosition;
        public static bool GetMouseButton(int button) => _buttons[button];
        public static bool GetMouseButtonDown(int button) => _buttons[button] && !_buttonsBefore[button];
        public static bool GetMouseButtonUp(int button) => !_buttons[button] && _buttonsBefore[button];
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key) && !_keysBefore.Contains(key);

        /// <summary>
        /// An unknown name gives false here; Unity throws an ArgumentException for a key name it
        /// does not know.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);

        internal static void Set(KeyCode key, bool down) { if (down) _keys.Add(key); else _keys.Remove(key); }
        internal static void SetButton(int button, bool down) => _buttons[button] = down;

        internal static void EndFrame()
        {
            _keysBefore.Clear(); _keysBefore.UnionWith(_keys);
            _buttons.CopyTo(_buttonsBefore, 0);
        }

        internal static void ResetAll() { _keys.Clear(); _keysBefore.Clear(); for (int i = 0; i < 3; i++) _buttons[i] = _buttonsBefore[i] = false; _mousePosition = Vector3.zero; }
    }

    public enum KeyCode
    {
        None = 0,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
