// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's JSON rules (serialized fields only) on Newtonsoft.Json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Reads and writes JSON through Newtonsoft.Json with Unity's field rules. A field is
    /// serialized when it is public or marked SerializeField, is not readonly or NonSerialized, and
    /// has a primitive, enum, string, Object, one-level array or List, or Serializable class type;
    /// base-class fields come first. Parse accepts one JSON object followed by nothing but
    /// comments, and turns every syntax fault into an ArgumentException. The field list of each
    /// type is built once and cached.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> Fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly Resolver SharedResolver = new Resolver();
        private static readonly JsonSerializer Plain = CreateSerializer(null, null);

        public static T FromJson<T>(string json)
        {
            return Parse(json).ToObject<T>(Plain);
        }

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringWriter text = new StringWriter();
            Plain.Serialize(new JsonTextWriter(text), obj);
            return text.ToString();
        }

        internal static JObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException("bad JSON: the text is empty");
            }
            JToken token;
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
                token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        throw new ArgumentException("bad JSON: more text after the object");
                    }
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("bad JSON: " + e.Message, e);
            }
            if (!(token is JObject))
            {
                throw new ArgumentException("bad JSON: the text is no object");
            }
            return (JObject)token;
        }

        // A serializer with Unity's rules; an Object-typed value is a resource path, or (with a root) a path in that prefab.
        internal static JsonSerializer CreateSerializer(GameObject root, string context)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = SharedResolver,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                DateParseHandling = DateParseHandling.None,
                Error = (sender, e) =>
                {
                    if (context != null)
                    {
                        Debug.LogWarning(context + ": " + e.ErrorContext.Error.Message);
                    }
                    e.ErrorContext.Handled = true;
                }
            };
            settings.Converters.Add(new VectorConverter());
            settings.Converters.Add(new ObjectReferenceConverter(root));
            return JsonSerializer.Create(settings);
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.Name == name)
                {
                    return f;
                }
            }
            return null;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            return Fields.GetOrAdd(type, t =>
            {
                List<FieldInfo> list = new List<FieldInfo>();
                HashSet<string> names = new HashSet<string>();
                for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour)
                    && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
                {
                    List<FieldInfo> level = new List<FieldInfo>();
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                            && IsSerializable(f.FieldType, true) && names.Add(f.Name))
                        {
                            level.Add(f);
                        }
                    }
                    list.InsertRange(0, level);
                }
                return list.ToArray();
            });
        }

        private static bool IsSerializable(Type t, bool collections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return collections && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return collections && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)
                || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object EmptyValue(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            return Activator.CreateInstance(t);
        }

        private sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(SerializedFields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.Converter = null;
                p.ItemConverter = null;
                p.NullValueHandling = NullValueHandling.Include;
                p.DefaultValueHandling = DefaultValueHandling.Include;
                p.ValueProvider = new FieldValueProvider((FieldInfo)member);
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                contract.Converter = null;
                return contract;
            }
        }

        // Writes a null string, array, list or serializable class as Unity does: empty.
        private sealed class FieldValueProvider : IValueProvider
        {
            private readonly FieldInfo field;

            public FieldValueProvider(FieldInfo field)
            {
                this.field = field;
            }

            public void SetValue(object target, object value)
            {
                field.SetValue(target, value);
            }

            public object GetValue(object target)
            {
                return field.GetValue(target) ?? EmptyValue(field.FieldType);
            }
        }

        // A Vector2 of a prefab is an array [x, y]; the game writes none.
        private sealed class VectorConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Vector2);
            }

            /// <summary>
            /// A Vector2 is read only from a two-element array, so [1.5, 2] gives (1.5, 2), where
            /// Unity's JsonUtility reads it from an object with x and y fields.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JArray array = (JArray)JToken.Load(reader);
                return new Vector2(array[0].Value<float>(), array[1].Value<float>());
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        private sealed class ObjectReferenceConverter : JsonConverter
        {
            private readonly GameObject root;

            public ObjectReferenceConverter(GameObject root)
            {
                this.root = root;
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// Unlike Unity, an Object-typed value is read from a string path. For an asset it is a
            /// resource path. For a GameObject or Component it is a path under the prefab root,
            /// where "" means the root itself. Any non-string value gives null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type != JTokenType.String)
                {
                    return null;
                }
                string path = (string)token;
                if (objectType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(objectType))
                {
                    return Resources.Load(path, objectType);
                }
                Transform found = root == null ? null : path == "" ? root.transform : root.transform.Find(path);
                if (found == null)
                {
                    Debug.LogWarning("Prefab " + (root == null ? "?" : root.name) + ": no object '" + path + "' for a " + objectType.Name);
                    return null;
                }
                if (objectType == typeof(GameObject))
                {
                    return found.gameObject;
                }
                return objectType.IsInstanceOfType(found) ? found : found.GetComponent(objectType);
            }

            /// <summary>
            /// Object-typed values are written as null here, where Unity's JsonUtility writes an
            /// instance ID.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteNull();
            }
        }
    }
}
