// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are builders added by the host, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _active;
        private static string _pending;
        private static AsyncOperation _pendingOperation;

        public static void AddScene(string name, Action build)
        {
            Builders[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError("SceneManager: the host added no scene " + sceneName);
                return null;
            }
            // A newer request replaces one that has not loaded yet, and the older operation is
            // marked done although its scene is never built.
            _pendingOperation?.Complete();
            _pending = sceneName;
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        internal static void LoadPending()
        {
            if (_pending == null)
            {
                return;
            }
            string name = _pending;
            AsyncOperation operation = _pendingOperation;
            _pending = null;
            _pendingOperation = null;
            LoadNow(name);
            operation.Complete();
        }

        internal static void LoadNow(string name)
        {
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                if (!root.KeptOnLoad)
                {
                    Engine.DestroyNow(root);
                }
            }
            _active = name;
            Engine.Hold();
            try
            {
                Builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.Release();
            }
        }
    }
}
