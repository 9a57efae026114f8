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
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
