// Stand-in for the AppsFlyer SDK: prints its setup calls; init reports an organic install a frame later.
using System;
using System.IO;
using UnityEngine;

public class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Console.WriteLine("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void setIsDebug(bool shouldEnable)
    {
        Console.WriteLine("AppsFlyer.setIsDebug " + shouldEnable);
    }

    public static void setAppID(string appleAppId)
    {
        Console.WriteLine("AppsFlyer.setAppID " + appleAppId);
    }

    /// <summary>
    /// The real SDK gets attribution from AppsFlyer's servers; this stub only prints its calls and
    /// always reports an organic install.
    /// </summary>
    public static void init(string key, string callbackObject)
    {
        Console.WriteLine($"AppsFlyer.init {key} {callbackObject}");
        string id = getAppsFlyerId();
        Engine.Post(() =>
        {
            var callbacks = UnityEngine.Object.FindObjectOfType<AppsFlyerTrackerCallbacks>();
            if (callbacks != null && callbacks.name == callbackObject)
                callbacks.didReceiveConversionData(id, "{\"af_status\":\"Organic\"}");
        });
    }

    private static string getAppsFlyerId()
    {
        string path = Path.Combine(Application.persistentDataPath, "appsflyer_id");
        if (File.Exists(path))
            return File.ReadAllText(path).Trim();
        string id = Guid.NewGuid().ToString();
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(path, id);
        return id;
    }
}
