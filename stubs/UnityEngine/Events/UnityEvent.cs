// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event that runs its owner's persistent calls.
using System;

namespace UnityEngine.Events
{
    internal class UnityEvent
    {
        internal Action Persistent;

        internal void Invoke()
        {
            if (Persistent != null)
            {
                Persistent();
            }
        }
    }
}
