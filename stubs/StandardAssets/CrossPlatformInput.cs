// Stand-in for Unity Standard Assets' CrossPlatformInput (CrossPlatformInputManager, the project's AxisTouchButton, ButtonHandler).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Virtual axes and buttons, set by on-screen controls (or a test) and read by the game.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> pressedFrame = new Dictionary<string, int>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0f;
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetButton(string name) => pressedFrame.ContainsKey(name);
        /// <summary>True only during the frame after the one in which the button went down.</summary>
        public static bool GetButtonDown(string name) => pressedFrame.TryGetValue(name, out var frame) && frame + 1 == Time.frameCount;

        public static void SetButtonDown(string name)
        {
            if (!pressedFrame.ContainsKey(name)) pressedFrame[name] = Time.frameCount;
        }

        public static void SetButtonUp(string name) => pressedFrame.Remove(name);
    }

    /// <summary>On-screen button driving an axis while pressed; <see cref="downButton"/> is called on each press.</summary>
    public class AxisTouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string axisName = "Horizontal";
        public float axisValue = 1f;
        public UnityAction downButton;

        public void OnPointerDown(PointerEventData data)
        {
            CrossPlatformInputManager.SetAxis(axisName, axisValue);
            downButton?.Invoke();
        }

        public void OnPointerUp(PointerEventData data) => CrossPlatformInputManager.SetAxis(axisName, 0f);
    }

    /// <summary>On-screen button holding the virtual button <see cref="Name"/> down while pressed.</summary>
    public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string Name;

        public void OnPointerDown(PointerEventData data) => CrossPlatformInputManager.SetButtonDown(Name);

        public void OnPointerUp(PointerEventData data) => CrossPlatformInputManager.SetButtonUp(Name);
    }
}

namespace UnityStandardAssets.Vehicles.Car
{
    // Imported by one file; nothing in it is used.
    internal static class SdkNamespaceMarker { }
}
