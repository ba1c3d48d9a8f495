/*
 * Sends the AppsFlyer id and conversion data; the raw JSON string is converted with
 * DynamicData.FromJSon before it is stored as appsflyer_data.
 */
using UnityEngine;
using Newtonsoft.Json;
using DalleMex.Libraries.EventTracking.DataHelper;

public class AppsFlyerDWHEvent : BaseDWHEvent
{
    public AppsFlyerDWHEvent(string appsFlyerId, string appsFlyerDataJSON) : base("appsflyer")
    {
        SetDataField("appsflyer_id", appsFlyerId);
        SetDataField("appsflyer_data", DynamicData.FromJSon(appsFlyerDataJSON));
    }
}
