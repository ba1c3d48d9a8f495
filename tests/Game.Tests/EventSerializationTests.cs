/*
 * Checks the event-tracking library's serialization: a DWHEvent subclass fills its data fields,
 * SetCommonData adds a player, a UTC time and a third value, and Serialize turns it all into
 * nested dictionaries; DynamicData.FromJSon output is checked the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DalleMex.Libraries.EventTracking.DataHelper;
using DalleMex.Libraries.EventTracking.DWHEvents;
using Xunit;

public class EventSerializationTests
{
    /// <summary>
    /// One field of each shape: a value that may be null, a nested DynamicData and an empty one.
    /// </summary>
    private class TestEvent : DWHEvent
    {
        public TestEvent(object value, DynamicData nested) : base("test")
        {
            SetDataField("value", value);
            SetDataField("nested", nested);
            SetDataField("empty", new DynamicData());
        }
    }

    [Fact]
    public void EventSerializesNestedDataAndUtcDatesAndLeavesOutNulls()
    {
        DynamicData nested = new DynamicData();
        nested.SetValue("level", 3);
        TestEvent ev = new TestEvent(null, nested);
        ev.SetCommonData("player", new DateTime(2026, 12, 18, 10, 5, 7, DateTimeKind.Utc), "EE");

        Dictionary<string, object> data = ev.Serialize();

        Assert.Equal("test", data["event_type"]);
        Assert.Equal("2026-12-18T10:05:07+0000", data["timestamp"]);
        Dictionary<string, object> eventData = (Dictionary<string, object>)data["event_data"];
        // Both the null value and the empty DynamicData are left out of event_data, while the
        // nested one stays as a dictionary.
        Assert.False(eventData.ContainsKey("value"));
        Assert.False(eventData.ContainsKey("empty"));
        Assert.Equal(3, ((Dictionary<string, object>)eventData["nested"])["level"]);
        // The current culture is swapped for the Thai one and restored in finally, so later tests
        // keep theirs.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // A device whose culture has another calendar still sends the Gregorian year.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            ev.SetCommonData("player", new DateTime(2026, 12, 18, 10, 5, 7, DateTimeKind.Utc), "EE");
            Assert.Equal("2026-12-18T10:05:07+0000", ev.Serialize()["timestamp"]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void FromJSonBuildsNestedData()
    {
        DynamicData json = DynamicData.FromJSon("{\"a\":1,\"b\":{\"c\":\"x\"},\"d\":[2,3]}");
        json.SetValue("e", new Dictionary<string, int> { { "f", 4 } });
        Dictionary<string, object> data = json.Serialize();

        // Parsed scalars come back as JToken and parsed objects as dictionaries; an array and a
        // dictionary set afterwards serialize back to the same JSON.
        Assert.Equal(1, (int)(Newtonsoft.Json.Linq.JToken)data["a"]);
        Assert.Equal("x", (string)(Newtonsoft.Json.Linq.JToken)((Dictionary<string, object>)data["b"])["c"]);
        Assert.Equal("[2,3]", Newtonsoft.Json.JsonConvert.SerializeObject(data["d"]));
        Assert.Equal("{\"f\":4}", Newtonsoft.Json.JsonConvert.SerializeObject(data["e"]));
    }
}
