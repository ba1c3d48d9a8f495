using System;
using System.Collections.Generic;
using DalleMex.Libraries.EventTracking.DataHelper;

namespace DalleMex.Libraries.EventTracking.DWHEvents
{
    /// <summary>
    /// Wrapper for DataWarehouse events. It makes sure that all required
    /// data is present when tracking events.
    /// </summary>
    public abstract class DWHEvent : IDynamicDataSerializable
    {
        public string EventType;
        DynamicData data;
        DynamicData eventData;

        public DWHEvent(string eventType)
        {
            this.EventType = eventType;
            data = new DynamicData();
            eventData = new DynamicData();
            data.SetValue("event_type", eventType);
            data.SetValue("event_data", eventData);
        }

        /// <summary>
        /// Sets specified data field which will be serialized when event requests
        /// its data to be serialized.
        /// </summary>
        /// <param name="key">Name of the key in event data</param>
        /// <param name="value">Value of the key, can be any object (including IDynamicDataSerializable)</param>
        protected void SetDataField(string key, object value)
        {
            eventData.SetValue(key, value);
        }

        /// <summary>
        /// Sets some of the common event data that has to be in all events.
        /// Should only be set by the outside code, event itself should never call this method.
        /// </summary>
        /// <param name="playerId">Player-id.</param>
        /// <param name="createTime">Time when event was created.</param>
        /// <param name="project">Name of the application, should follow dev_version convention. E.g.: eero_dev, eero_rel.</param>
        public void SetCommonData(string playerId, DateTime createTime, string project)
        {
            data.SetValue("player_id", playerId);
            data.SetValue("timestamp", createTime);
            data.SetValue("project", project);
        }

        public Dictionary<string, object> Serialize()
        {
            return data.Serialize();
        }
    }

}
