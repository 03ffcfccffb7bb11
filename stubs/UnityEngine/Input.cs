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
            // Down and up edges compare against the previous SetKeys call, not against an engine
            // frame.
            previous = held;
            held = new HashSet<KeyCode>(keys);
        }

        /// <summary>Host: the fingers on the screen during the next frame. A finger that stays put is the same finger;
        /// the others continue the last frame's remaining fingers in order, and any more are new fingers.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            List<Touch> left = touches.ToList();
            int newId = touches.Select(t => t.fingerId + 1).DefaultIfEmpty(0).Max();
            var from = new Touch?[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                int same = left.FindIndex(t => t.position == positions[i]);
                if (same >= 0)
                {
                    from[i] = left[same];
                    left.RemoveAt(same);
                }
            }
            for (int i = 0; i < positions.Length && left.Count > 0; i++)
            {
                if (from[i] == null)
                {
                    from[i] = left[0];
                    left.RemoveAt(0);
                }
            }
            touches = positions.Select((p, i) => new Touch
            {
                fingerId = from[i]?.fingerId ?? newId++,
                position = p,
                deltaPosition = p - (from[i]?.position ?? p),
            }).ToArray();
        }

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        public static bool GetButton(string buttonName) => GetKey(ButtonKey(buttonName));
        public static bool GetButtonDown(string buttonName) => GetKeyDown(ButtonKey(buttonName));
        public static bool GetButtonUp(string buttonName) => GetKeyUp(ButtonKey(buttonName));

        /// <summary>
        /// Any name other than "Horizontal" reads W/S and the up and down arrows, where Unity
        /// throws for an axis that is not set up; the result is only ever -1, 0 or 1.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            bool horizontal = axisName == "Horizontal";
            bool positive = GetKey(horizontal ? KeyCode.D : KeyCode.W) || GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow);
            bool negative = GetKey(horizontal ? KeyCode.A : KeyCode.S) || GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow);
            return (positive ? 1f : 0f) - (negative ? 1f : 0f);
        }

        /// <summary>
        /// Only "Jump" maps to a key; any other button reads as never pressed, where Unity throws
        /// for an undefined button.
        /// </summary>
        private static KeyCode ButtonKey(string buttonName) => buttonName == "Jump" ? KeyCode.Space : KeyCode.None;
    }
}
