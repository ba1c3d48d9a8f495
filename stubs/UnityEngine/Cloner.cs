// Stand-in for the copying behind UnityEngine.Object.Instantiate (Unity engine): hierarchy, serialized fields, remapped references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies the original's GameObject tree, then copies each component's public and
    /// SerializeField fields, pointing references to objects inside the tree at their copies. The
    /// clone's Awake and OnEnable run only after the whole copy is in place. Unity gives a null
    /// field of a custom serializable class a new instance in the clone, but this stub leaves such
    /// a field null.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (original == null || source == null)
            {
                throw new ArgumentException("Instantiate: no GameObject or Component to copy");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.Hold();
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                    }
                }
                clone.name = source.name + "(Clone)";
                SetInScene(clone);
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                else
                {
                    Engine.Roots.Add(clone);
                }
                Engine.RefreshTree(clone);
            }
            finally
            {
                Engine.Release();
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.Components)
            {
                if (c is Transform || c.Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void SetInScene(GameObject go)
        {
            go.InScene = true;
            foreach (Transform child in go.transform.Children)
            {
                SetInScene(child.gameObject);
            }
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (IsSerialized(f) && TryCopy(f.GetValue(source), map, depth, out object value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || value is decimal)
            {
                return true;
            }
            if (value is Object obj)
            {
                result = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (!TryCopy(array.GetValue(i), map, depth + 1, out object item))
                    {
                        return false;
                    }
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    if (!TryCopy(element, map, depth + 1, out object item))
                    {
                        return false;
                    }
                    copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System"))
            {
                return type.IsValueType;
            }
            result = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                result = Activator.CreateInstance(type, true);
            }
            CopyFields(value, result, type, map, depth + 1);
            return true;
        }
    }
}
