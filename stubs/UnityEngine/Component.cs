// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with the lookups it forwards.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed component still reaches its old GameObject through these members, unlike Unity,
    /// which throws MissingReferenceException.
    /// </summary>
    public class Component : Object
    {
        internal GameObject Owner;
        internal bool Awoken;
        internal bool Live;
        internal bool Started;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        internal Component GetComponent(Type type)
        {
            return Owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return Owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>();
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal virtual string Describe()
        {
            return null;
        }
    }
}
