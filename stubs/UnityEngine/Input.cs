// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase: keys pressed through UnityStub.Host.PressKey, touches put through Host.PutTouches; the first touch is also the mouse's left button, as on a phone.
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
        public static Vector3 mousePosition => Host.Touches.Length > 0 ? new Vector3(Host.Touches[0].position.x, Host.Touches[0].position.y, 0f) : Vector3.zero;
        public static int touchCount => Host.Touches.Length;
        public static Touch[] touches => (Touch[])Host.Touches.Clone();
        public static Touch GetTouch(int index) => Host.Touches[index];
        public static bool GetMouseButton(int button) => button == 0 && Host.Touches.Length > 0 && Host.Touches[0].phase != TouchPhase.Ended && Host.Touches[0].phase != TouchPhase.Canceled;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.Touches.Length > 0 && Host.Touches[0].phase == TouchPhase.Began;
        public static bool GetKey(KeyCode key) => Host.Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.Keys.Contains(key) && !Host.PreviousKeys.Contains(key);
        /// <summary>
        /// The name is parsed as a KeyCode member name, ignoring case, and an unknown name gives
        /// false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
    }
}
