// Stand-in for UnityEngine.Object (Unity engine): names, Instantiate, Destroy, lookups and the destroyed-equals-null rule.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets an increasing id that serves as its hash; a destroyed or missing object
    /// compares equal to null and converts to false.
    /// </summary>
    public class Object
    {
        private static int _lastId;
        private string _name;
        internal readonly int InstanceId = ++_lastId;
        internal bool Destroyed;

        /// <summary>
        /// Unlike Unity, whose name setter is public, only this assembly can set a name; a
        /// component reads and writes its GameObject's name.
        /// </summary>
        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            internal set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.KeptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                if (root.activeSelf)
                {
                    found.AddRange(root.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return InstanceId;
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.Destroyed;
        }
    }
}
