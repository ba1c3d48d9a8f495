/*
 * Callback signature for handling a Spine Event in the Playables namespace.
 */
namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Event e);
}
