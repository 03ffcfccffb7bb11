// A plain stand-in for the Unity engine: Input from key, mouse and touch states that the host sets before each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3,
        A = 97, D = 100, M = 109, S = 115, W = 119, X = 120, Z = 122,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> previous = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        public static bool touchSupported { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Length;

        /// <summary>Host: the keys held during the next frame.</summary>
        public static void SetKeys(params KeyCode[] keys)
        {
            previous = held;
            held = new HashSet<KeyCode>(keys);
        }

        /// <summary>Host: the fingers on the screen during the next frame; finger i continues finger i of the last frame.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Touch[] last = touches;
            touches = positions.Select((p, i) => new Touch
            {
                fingerId = i,
                position = p,
                deltaPosition = i < last.Length ? p - last[i].position : Vector2.zero,
            }).ToArray();
        }

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        public static bool GetButton(string buttonName) => GetKey(ButtonKey(buttonName));
        public static bool GetButtonDown(string buttonName) => GetKeyDown(ButtonKey(buttonName));
        public static bool GetButtonUp(string buttonName) => GetKeyUp(ButtonKey(buttonName));

        public static float GetAxisRaw(string axisName)
        {
            bool horizontal = axisName == "Horizontal";
            bool positive = GetKey(horizontal ? KeyCode.D : KeyCode.W) || GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow);
            bool negative = GetKey(horizontal ? KeyCode.A : KeyCode.S) || GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow);
            return (positive ? 1f : 0f) - (negative ? 1f : 0f);
        }

        private static KeyCode ButtonKey(string buttonName) => buttonName == "Jump" ? KeyCode.Space : KeyCode.None;
    }
}
