/*
 * Keeps one persistent host object for the service components and exposes them through static
 * accessors. The first instance to run Start survives scene loads, and later copies destroy their
 * whole GameObject.
 */
using UnityEngine;

[DefaultExecutionOrder(-200)]
public class ExternalServices : MonoBehaviour
{
    private static ExternalServices instance;
    
    private void Start()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each accessor calls GetComponent on the surviving host every time, so Start must have run
    /// first, and it returns null if that component is missing.
    /// </summary>
    public static FacebookService Facebook => instance.GetComponent<FacebookService>();
    public static AdsService AdsService => instance.GetComponent<AdsService>();
    public static DWHService DWH => instance.GetComponent<DWHService>();
    public static AppsFlyerService Appsflyer => instance.GetComponent<AppsFlyerService>();
    public static ApplogsService Applogs => instance.GetComponent<ApplogsService>();
}
