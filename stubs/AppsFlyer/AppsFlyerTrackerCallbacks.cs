// Stand-in for AppsFlyer's AppsFlyerTrackerCallbacks (AppsFlyer SDK): the object the SDK reports conversion data to.
using System;
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static event Action<string, string> ConversionDataReceivedEvent;

    internal void didReceiveConversionData(string appsFlyerId, string conversionData)
    {
        Console.WriteLine("AppsFlyerTrackerCallbacks.didReceiveConversionData " + conversionData);
        if (ConversionDataReceivedEvent != null)
            ConversionDataReceivedEvent(appsFlyerId, conversionData);
    }
}
