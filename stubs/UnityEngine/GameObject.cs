// Stand-in for UnityEngine.GameObject (Unity engine): active state, components and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, every object here gets a RectTransform, so GetComponent&lt;RectTransform&gt;
    /// finds one on any live object. SendMessage silently does nothing when no component has the
    /// method, where Unity logs a missing-receiver error.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool InScene;
        internal bool KeptOnLoad;
        private bool _activeSelf = true;
        private readonly RectTransform _transform;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            InScene = inScene;
            _transform = new RectTransform();
            Attach(_transform);
            if (inScene)
            {
                Engine.Roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return !Destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.Owner = this;
            Components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T t && !c.Destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        internal T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Components)
            {
                if (c is T t && !c.Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        internal T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list)
        {
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.Children)
            {
                if (child.gameObject.activeSelf)
                {
                    Collect(child.gameObject, list);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in Components.ToArray())
            {
                if (!c.Destroyed)
                {
                    Engine.Call(c, methodName);
                }
            }
        }
    }
}
