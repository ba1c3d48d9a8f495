// Stand-in for UnityEngine.Input (Unity engine): touches, keys, mouse and tilt, fed by the Player's commands.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where input comes from devices, values come only from the internal setters: at
    /// most one touch, held keys and tilt, with mouse button 0 down while that touch has not ended.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> Current = new List<Touch>();
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static Vector3 mouse;

        public static Vector3 acceleration { get; private set; } = new Vector3(0f, 0f, -1f);

        public static int touchCount { get { return Current.Count; } }

        public static Touch[] touches { get { return Current.ToArray(); } }

        public static Vector3 mousePosition { get { return mouse; } }

        public static Touch GetTouch(int index)
        {
            return Current[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Current.Count > 0 && Current[0].phase != TouchPhase.Ended;
        }

        internal static void SetTouch(Vector2 position, TouchPhase phase)
        {
            Current.Clear();
            Current.Add(new Touch { position = position, phase = phase });
            mouse = position;
        }

        internal static void ClearTouch()
        {
            Current.Clear();
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Held.Add(key);
            }
            else
            {
                Held.Remove(key);
            }
        }

        internal static void SetAcceleration(Vector3 a)
        {
            acceleration = a;
        }
    }
}
