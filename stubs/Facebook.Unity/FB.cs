// Stand-in for Facebook.Unity.FB (Facebook SDK): initializes on the next frame, prints app events.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Always false here; the SDK reports whether a user is logged in.
        /// </summary>
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Console.WriteLine("FB.Init");
            Engine.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Console.WriteLine("FB.ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum)
        {
            Console.WriteLine($"FB.LogAppEvent {logEvent} {valueToSum}");
        }
    }
}
