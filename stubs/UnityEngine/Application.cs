// Stand-in for UnityEngine.Application (Unity engine): app identity, data path, language, log event, ad id.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        [ThreadStatic]
        private static bool raising;

        public static string version { get; internal set; } = "1.0.0";

        public static string identifier { get; internal set; } = "com.example.game";

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".config", "unity3d", identifier);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Parent.Equals(CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
                string name = culture.EnglishName;
                int cut = name.IndexOf(" (", StringComparison.Ordinal);
                name = (cut < 0 ? name : name.Substring(0, cut)).Replace(" ", "");
                SystemLanguage language;
                return Enum.TryParse(name, true, out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Gives a random GUID kept in a file under persistentDataPath, with tracking always
        /// enabled; Unity asks the platform for the device's advertising id and returns false where
        /// that is unsupported.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string file = Path.Combine(persistentDataPath, "advertising_id");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, Guid.NewGuid().ToString());
            }
            string id = File.ReadAllText(file).Trim();
            Engine.Post(() => delegateMethod(id, true, ""));
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null || raising)
            {
                return;
            }
            raising = true;
            try
            {
                foreach (LogCallback handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(condition, stackTrace, type);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("[Exception] " + e);
                    }
                }
            }
            finally
            {
                raising = false;
            }
        }
    }
}
