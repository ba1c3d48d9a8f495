// Stand-in for UnityEngine.Transform (Unity engine): the object tree and positions (world = parent's position + local).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Vector3 localEulerAngles;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return _parent; }
        }

        internal Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        /// <summary>
        /// Unlike Unity, the world position ignores every parent's rotation and scale and simply
        /// adds the local offsets up the tree.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.Children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Unity's default Space.Self turns the translation by the object's rotation, but this stub
        /// adds it straight to localPosition.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            Vector3 world = position;
            GameObject go = gameObject;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            else
            {
                Engine.Roots.Remove(go);
            }
            _parent = p;
            if (p != null)
            {
                p.Children.Add(this);
                if (!p.gameObject.InScene)
                {
                    Engine.LeaveScene(go);
                }
            }
            else if (go.InScene)
            {
                Engine.Roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.RefreshTree(go);
        }
    }
}
