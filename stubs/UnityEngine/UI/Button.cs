// Stand-in for UnityEngine.UI.Button (Unity UI): onClick runs its listeners, then the calls set up in the prefab.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;

        [SerializeField]
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick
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
