/*
 * Lets an object turn itself into a string-keyed dictionary for event payloads.
 */
namespace DalleMex.Libraries.EventTracking.DataHelper
{
    public interface IDynamicDataSerializable
    {
        System.Collections.Generic.Dictionary<string, object> Serialize();
    }
}
