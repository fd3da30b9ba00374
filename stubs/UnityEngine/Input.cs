// Stand-in for the Unity engine: Input, read by the game, and the device side (the Set calls) that
// the program or a test drives.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A, D, Q, S, W, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        // What is held, with the frame from which it was held.
        private static readonly Dictionary<string, int> sButtons = new Dictionary<string, int>();
        private static readonly Dictionary<KeyCode, int> sKeys = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<int, int> sMouseButtons = new Dictionary<int, int>();
        private static Touch[] sTouches = new Touch[0];

        public static float GetAxis(string aName) { return sAxes.TryGetValue(aName, out float value) ? value : 0; }
        public static bool GetButton(string aName) { return sButtons.ContainsKey(aName); }
        public static bool GetButtonDown(string aName) { return isDown(sButtons, aName); }
        public static bool GetKey(KeyCode aKey) { return sKeys.ContainsKey(aKey); }
        public static bool GetMouseButtonDown(int aButton) { return isDown(sMouseButtons, aButton); }

        public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }

        public static void SetAxis(string aName, float aValue) { sAxes[aName] = aValue; }
        public static void SetButton(string aName, bool aHeld) { hold(sButtons, aName, aHeld); }
        public static void SetKey(KeyCode aKey, bool aHeld) { hold(sKeys, aKey, aHeld); }
        public static void SetMouseButton(int aButton, bool aHeld) { hold(sMouseButtons, aButton, aHeld); }
        public static void SetTouches(params Touch[] aTouches) { sTouches = aTouches; }

        /// <summary>
        /// A Down is true on the first frame that it is held.
        /// </summary>
        private static bool isDown<T>(Dictionary<T, int> aHeld, T aKey)
        {
            return aHeld.TryGetValue(aKey, out int frame) && frame == Time.frameCount;
        }

        private static void hold<T>(Dictionary<T, int> aHeld, T aKey, bool aIsHeld)
        {
            if (!aIsHeld) {
                aHeld.Remove(aKey);
            }
            else if (!aHeld.ContainsKey(aKey)) {
                aHeld[aKey] = Time.frameCount + 1;
            }
        }
    }
}
