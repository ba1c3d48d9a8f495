/*
 * Builds nested key/value payloads for tracked events and turns them into plain dictionaries.
 * Values go in through SetValue, which rewrites any DateTime as UTC text, and FromJSon builds the
 * same structure from JSON text, with each JSON object becoming a nested DynamicData. Serialize
 * walks the map once and recurses into nested serializable values and collection items. It leaves
 * out nulls and any nested objects that come out empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalleMex.Libraries.EventTracking.DataHelper
{
    public class DynamicData : IDynamicDataSerializable
    {
        Dictionary<string, object> data;

        public DynamicData()
        {
            data = new Dictionary<string, object>();
        }

        /// <summary>
        /// Copies depth-first. Each JSON object becomes a child DynamicData filled by a recursive
        /// call, while arrays and primitive values are stored as their JToken unchanged.
        /// </summary>
        static void FromJSonRecursion(JObject json, DynamicData data)
        {
            foreach (var pair in json)
            {
                if (pair.Value.Type == JTokenType.Object)
                {
                    DynamicData newData = new DynamicData();
                    data.SetValue(pair.Key, newData);
                    FromJSonRecursion(pair.Value.Value<JObject>(), newData);
                }
                else
                {
                    data.SetValue(pair.Key, pair.Value);
                }
            }
        }

        public static DynamicData FromJSon(string json)
        {
            JObject obj = JsonConvert.DeserializeObject<JObject>(json);
            DynamicData data = new DynamicData();
            FromJSonRecursion(obj, data);

            return data;
        }

        public void SetValue(string key, object value)
        {
            // DateTime values are stored as text. Local or Unspecified kinds are converted to UTC,
            // fractional seconds are dropped, and the offset is always written as +0000.
            if (value is DateTime)
            {
                value = TimeZoneInfo.ConvertTimeToUtc((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss+0000", CultureInfo.InvariantCulture);
            }

            // The indexer overwrites, so setting the same key twice keeps only the last value.
            data[key] = value;
        }

        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (string key in data.Keys)
            {
                object value = data[key];
                if (value == null)
                {
                    continue;
                }

                // Nested objects serialize recursively. A nested object with no entries is left
                // out altogether, so an empty child produces no key in the output.
                if (value is IDynamicDataSerializable)
                {
                    Dictionary<string, object> complex = ((IDynamicDataSerializable)value).Serialize();
                    if (complex.Count > 0)
                    {
                        values[key] = complex;
                    }
                }
                else if (value is IDictionary)
                {
                    values[key] = value;
                }
                else if (value is ICollection && ((ICollection)value).Count > 0)
                {
                    object[] serialized = new object[((ICollection)value).Count];
                    int index = 0;
                    foreach (object item in (ICollection)value)
                    {
                        serialized[index] = item is IDynamicDataSerializable ? ((IDynamicDataSerializable)item).Serialize() : item;
                        index++;
                    }

                    values[key] = serialized;
                }
                else
                {
                    values[key] = value;
                }


            }

            return values;
        }
    }

}
