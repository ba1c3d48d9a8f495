// Stand-in for UnityEngine.Resources (Unity engine): loads prefabs, texts (.json), sprites (.png), sounds (.wav) and assets (.asset, .mat) from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        internal static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            List<string> files = Candidates(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Get(Pick(files, ".prefab"), typeof(GameObject)) as GameObject;
                return prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                return Get(Pick(files, ".json"), type);
            }
            if (type == typeof(Sprite))
            {
                return Get(Pick(files, ".png"), type);
            }
            foreach (string file in files)
            {
                Type kind = KindOf(Path.GetExtension(file).ToLowerInvariant());
                if (type == typeof(Object) && kind != null)
                {
                    return Get(file, kind);
                }
                if (type != typeof(Object) && kind == null)
                {
                    return Get(file, type);
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    T asset = Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file), typeof(T)) as T;
                    if (asset != null && !found.Contains(asset))
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Unity returns a ResourceRequest whose asset field holds the loaded object, but this stub
        /// returns a plain AsyncOperation, loads the path with no type asked for inside the action
        /// handed to Engine.Post, and discards what it loaded.
        /// </summary>
        public static AsyncOperation LoadAsync(string path)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.Post(() =>
            {
                Load(path);
                operation.Complete();
            });
            return operation;
        }

        // The kind of asset a file holds when no type is asked for (LoadAsync): a prefab or a text; null for the other files.
        private static Type KindOf(string extension)
        {
            switch (extension)
            {
                case ".prefab": return typeof(GameObject);
                case ".json": return typeof(TextAsset);
                default: return null;
            }
        }

        // The files whose name without extension is the path's last part (exact case first, then any case).
        private static List<string> Candidates(string path)
        {
            List<string> exact = new List<string>();
            List<string> loose = new List<string>();
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string baseName = Path.GetFileName(path);
            if (baseName.Length > 0 && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (name == baseName)
                    {
                        exact.Add(file);
                    }
                    else if (string.Equals(name, baseName, StringComparison.OrdinalIgnoreCase))
                    {
                        loose.Add(file);
                    }
                }
            }
            exact.Sort(StringComparer.Ordinal);
            loose.Sort(StringComparer.Ordinal);
            exact.AddRange(loose);
            return exact;
        }

        private static string Pick(List<string> files, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                foreach (string file in files)
                {
                    if (string.Equals(Path.GetExtension(file), extension, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        private static Object Get(string file, Type kind)
        {
            if (file == null)
            {
                return null;
            }
            string key = file + "|" + kind.FullName;
            Object asset;
            if (Cache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            try
            {
                asset = Create(file, kind);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot load " + file + ": " + e.Message);
                return null;
            }
            Cache[key] = asset;
            return asset;
        }

        private static Object Create(string file, Type kind)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (kind == typeof(GameObject))
            {
                return PrefabLoader.Load(file);
            }
            Object asset;
            if (kind == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            else if (kind == typeof(Sprite))
            {
                // Unity decodes the image into a texture, but this stub reads only the width and
                // height from the PNG header, and a file under 24 bytes gives a sprite whose size
                // stays zero.
                byte[] png = File.ReadAllBytes(file);
                asset = png.Length < 24 ? new Sprite() : new Sprite { Width = BigEndian(png, 16), Height = BigEndian(png, 20) };
            }
            else
            {
                asset = (Object)Activator.CreateInstance(kind, true);
                if (extension == ".asset" || extension == ".mat")
                {
                    JsonUtility.CreateSerializer(null, "Asset " + file).Populate(JsonUtility.Parse(File.ReadAllText(file)).CreateReader(), asset);
                }
                else if (extension == ".wav" && asset is AudioClip)
                {
                    ((AudioClip)asset).length = WaveLength(File.ReadAllBytes(file));
                }
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        private static int BigEndian(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        // Seconds of sound in a RIFF WAVE file: the data chunk's size over the byte rate.
        private static float WaveLength(byte[] data)
        {
            if (data.Length < 44)
            {
                return 1f;
            }
            int byteRate = BitConverter.ToInt32(data, 28);
            for (int at = 12; at + 8 <= data.Length && byteRate > 0;)
            {
                int size = BitConverter.ToInt32(data, at + 4);
                if (data[at] == 'd' && data[at + 1] == 'a' && data[at + 2] == 't' && data[at + 3] == 'a')
                {
                    return size / (float)byteRate;
                }
                if (size < 0)
                {
                    break;
                }
                at += 8 + size + (size & 1);
            }
            return 1f;
        }
    }
}
