/*
 * Stamps every event with the player id, the current UTC time and a fixed "EE" value when it is
 * constructed.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DalleMex.Libraries.EventTracking.DWHEvents;

public class BaseDWHEvent : DWHEvent
{
    protected BaseDWHEvent(string eventType) : base(eventType)
    {
        SetCommonData(MainApp.Model.GameData.PlayerId, DateTime.UtcNow, "EE");
    }
}
