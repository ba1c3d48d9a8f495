#if (UNITY_IPHONE || UNITY_ANDROID)

using UnityEngine;

using System.Runtime.CompilerServices;
using UnityEngine.Networking;
using DalleMex.Libraries.EventTracking.DataHelper;
using UnityEngine.SocialPlatforms;


public class AppsFlyerService : MonoBehaviour
{
    [HideInInspector]
    public AppsflyerSettings AppsflyerSettings;

    public string ConversionData { get; private set; }
    public string AppsFlyerId { get; private set; }
    public bool ConversionDataReady { get; set; }

    void Start()
    {
        ConversionDataReady = false;
        ConversionData = null;
        AppsFlyerId = null;
        AppsflyerSettings = MainApp.GameSettingsData.ExternalServicesData.AppsflyerSettings;
        Debug.Log("AppsFlyerService Start");

        AppsFlyer.setAppsFlyerKey(AppsflyerSettings.DeveloperKey);

        AppsFlyer.setIsDebug(AppsflyerSettings.DetailedLogging);
        var callbacksGO = new GameObject("AppsFlyerTrackerCallbacks");
        callbacksGO.transform.SetParent(transform);
        callbacksGO.AddComponent<AppsFlyerTrackerCallbacks>();
        AppsFlyerTrackerCallbacks.ConversionDataReceivedEvent += OnConversionDataReceived;
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(AppsflyerSettings.DeveloperKey, "AppsFlyerTrackerCallbacks");
    }

    void OnConversionDataReceived(string appsFlyerId, string conversionData)
    {
        Debug.Log($"OnConversionDataReceived: {conversionData}");
        if (!string.IsNullOrEmpty(conversionData))
        {
            ConversionData = conversionData;
            AppsFlyerId = appsFlyerId;
            ConversionDataReady = true;
        }
    }
}
#endif
