// Stand-in for Unity's prefab assets (Unity engine): builds a prefab's GameObject tree from its JSON (design "Prefab and asset JSON").
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Builds a prefab's GameObject tree from JSON rather than from Unity's serialized assets. It
    /// creates every object and component first, then sets each component's fields with one
    /// serializer made for the finished root.
    /// </summary>
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            string context = "Prefab " + Path.GetFileNameWithoutExtension(file);
            List<KeyValuePair<Component, JObject>> fills = new List<KeyValuePair<Component, JObject>>();
            GameObject root = Build(JsonUtility.Parse(File.ReadAllText(file)), null, fills, context);
            JsonSerializer serializer = JsonUtility.CreateSerializer(root, context);
            foreach (KeyValuePair<Component, JObject> fill in fills)
            {
                Fill(fill.Key, fill.Value, serializer, context);
            }
            return root;
        }

        private static GameObject Build(JObject json, Transform parent, List<KeyValuePair<Component, JObject>> fills, string context)
        {
            GameObject go = Engine.NewPrefabObject((string)json["name"] ?? "GameObject");
            Transform transform = go.transform;
            if (parent != null)
            {
                transform.SetParent(parent, false);
            }
            transform.localPosition = ReadVector(json["position"], Vector3.zero);
            transform.localScale = ReadVector(json["scale"], Vector3.one);
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                rect.sizeDelta = ReadVector(json["size"], rect.sizeDelta);
            }
            foreach (JToken entry in (json["components"] as JArray) ?? new JArray())
            {
                string typeName = (string)entry["type"];
                Type type = FindType(typeName);
                if (type == null)
                {
                    Debug.LogError(context + ": no component type " + typeName);
                    // Unity keeps a missing-script entry in this case. Here the component is
                    // logged and left out.
                    continue;
                }
                Component component = go.AddComponent(type);
                fills.Add(new KeyValuePair<Component, JObject>(component, (JObject)entry));
            }
            foreach (JToken child in (json["children"] as JArray) ?? new JArray())
            {
                Build((JObject)child, transform, fills, context);
            }
            if (json["active"] != null && !(bool)json["active"])
            {
                go.SetActive(false);
            }
            return go;
        }

        private static void Fill(Component component, JObject json, JsonSerializer serializer, string context)
        {
            Button button = component as Button;
            foreach (JProperty property in json.Properties())
            {
                if (property.Name == "type")
                {
                    continue;
                }
                if (button != null && property.Name == "onClick")
                {
                    foreach (JToken call in property.Value)
                    {
                        button.persistentCalls.Add(ReadCall(call, serializer));
                    }
                    continue;
                }
                FieldInfo field = JsonUtility.FindField(component.GetType(), property.Name);
                if (field == null)
                {
                    // Unity skips unknown serialized data silently; this stub warns instead.
                    Debug.LogWarning(context + ": " + component.GetType().Name + " has no serialized field " + property.Name);
                    continue;
                }
                field.SetValue(component, property.Value.ToObject(field.FieldType, serializer));
            }
        }

        private static PersistentCall ReadCall(JToken json, JsonSerializer serializer)
        {
            // Only target and method are read, so persistent calls that pass arguments, which
            // Unity supports, cannot be described here.
            PersistentCall call = new PersistentCall();
            call.target = (json["target"] ?? "").ToObject<GameObject>(serializer);
            call.method = (string)json["method"];
            return call;
        }

        // A position or scale [x, y, z], or a size [x, y] (z is kept).
        private static Vector3 ReadVector(JToken json, Vector3 value)
        {
            JArray array = json as JArray;
            if (array != null)
            {
                value = new Vector3((float)array[0], (float)array[1], array.Count > 2 ? (float)array[2] : value.z);
            }
            return value;
        }

        // A component class of the game (assembly "Game") or of a stand-in, by simple or full name.
        private static Type FindType(string name)
        {
            Type found = null;
            if (name == null || Types.TryGetValue(name, out found))
            {
                return found;
            }
            List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            assemblies.Sort((a, b) => (b.GetName().Name == "Game").CompareTo(a.GetName().Name == "Game"));
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        Types[name] = t;
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
