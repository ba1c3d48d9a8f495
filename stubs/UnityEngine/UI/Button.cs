// Stand-in for UnityEngine.UI.Button (Unity UI): onClick (pressed by the Player's `click`) runs the calls set up in the prefab.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        internal class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private ButtonClickedEvent clicked;

        /// <summary>
        /// onClick is internal and read-only here, where Unity's Button exposes it publicly with a
        /// setter.
        /// </summary>
        internal ButtonClickedEvent onClick
        {
            get
            {
                if (clicked == null)
                {
                    clicked = new ButtonClickedEvent();
                    clicked.Persistent = RunPersistentCalls;
                }
                return clicked;
            }
        }

        private void RunPersistentCalls()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                call.Invoke();
            }
        }

        internal override string Describe()
        {
            return "Button";
        }
    }
}
