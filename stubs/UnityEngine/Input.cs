// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase: keys pressed through UnityStub.Host.PressKey, touches put through Host.PutTouches; no mouse.
using System;
using UnityStub;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, LeftControl, RightControl,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => Host.Touches.Length;
        public static Touch[] touches => (Touch[])Host.Touches.Clone();
        public static Touch GetTouch(int index) => Host.Touches[index];
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKey(KeyCode key) => Host.Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.Keys.Contains(key) && !Host.PreviousKeys.Contains(key);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
    }
}
