/*
 * Starts the Facebook SDK and sends app events through it, holding events back until
 * initialization finishes. Start and every resume from pause call InitFB, which activates the app
 * if the SDK is ready or otherwise requests FB.Init once. OnInitComplete then sends the queued
 * events in order.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookService : MonoBehaviour
{
    private bool WasStart = false;
    /// <summary>
    /// Static, so FB.Init is requested only once per process even if several instances start.
    /// </summary>
    private static bool WasInitRequest = false;
    private static bool Initialized;

    private struct FBEvent
    {
        public string Name;
        public int ValueToSum;
    }

    private List<FBEvent> _eventsBeforeInit;

    private void Start()
    {
        // Reset on each Start, so events logged after it are queued until OnInitComplete reports
        // the SDK is ready; after a restart the SDK is ready already and FB.Init is not asked again.
        Initialized = FB.IsInitialized;
        
        WasStart = true;
        InitFB();
    }

    private void Log(string msg)
    {
        // Logging stays silent until Start has run.
        if (WasStart)
        {
            if (MainApp.GameSettingsData.ExternalServicesData.FacebookSettings.Logging)
                Debug.Log(msg);
        }
    }
    
    private void InitFB()
    {
        if (!WasStart)
            return;
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            Log($"FB.ActivateApp");
        }
        else if (!WasInitRequest)
        {
            WasInitRequest = true;
            FB.Init(OnInitComplete, OnHideUnity);
            Log($"FB.Init");
        }
    }

    private void OnInitComplete()
    {
        string logMessage =
            $"OnInitCompleteCalled IsLoggedIn='{FB.IsLoggedIn}' IsInitialized='{FB.IsInitialized}'";
        Log($"FB.OnInitComplete: {logMessage}");
        if (FB.IsInitialized)
        {
            Initialized = true;
            if (_eventsBeforeInit != null)
            {
                foreach (var fbEvent in _eventsBeforeInit)
                {
                    // Queued events are sent in the order they were logged, each with its own
                    // valueToSum.
                    FB.LogAppEvent(fbEvent.Name, fbEvent.ValueToSum);
                }

                _eventsBeforeInit = null;
            }
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Log($"FB.OnHideUnity: {isGameShown}");
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            InitFB();
        }
    }

    public void LogEvent(string eventName, int valueToSum = 1)
    {
        if (Initialized)
        {
            Log($"FB.LogEvent: {eventName}");
            FB.LogAppEvent(eventName, valueToSum);
        }
        else
        {
            // Events logged before initialization keep their name and valueToSum; if init never
            // completes, they stay queued.
            if (_eventsBeforeInit == null)
            {
                _eventsBeforeInit = new List<FBEvent>();
            }
            _eventsBeforeInit.Add(new FBEvent()
            {
                Name = eventName,
                ValueToSum = valueToSum
            });
        }
    }
}
