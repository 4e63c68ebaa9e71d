// Stand-in for Unity's Input: keys, acceleration and gyro are set by the host (SetKey, acceleration, gyro.attitude).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        static readonly Dictionary<string, int> held = new Dictionary<string, int>();
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        /// <summary>
        /// Arrow keys get names such as "uparrow" here, while Unity's string names for them are
        /// "up", "down", "left" and "right".
        /// </summary>
        static string Name(KeyCode key) { return key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 ? ((int)key - 48).ToString() : key.ToString().ToLowerInvariant(); }
        // Host: press (held from the next frame, "down" in that frame) or release a key.
        public static void SetKey(KeyCode key, bool down) { SetKey(Name(key), down); }
        public static void SetKey(string name, bool down)
        {
            if (!down) held.Remove(name);
            else if (!held.ContainsKey(name)) held[name] = Time.frameCount + 1;
        }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        public static bool GetKey(string name) { return held.ContainsKey(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        public static bool GetKeyDown(string name) { return held.TryGetValue(name, out var f) && f == Time.frameCount; }

        internal static void Reset() { held.Clear(); acceleration = Vector3.zero; gyro = new Gyroscope(); }
    }
}
