// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation finished by the engine at a later frame.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Finishes only through Complete, which sets progress to 1 and runs each handler once; unlike
    /// Unity, it has no allowSceneActivation or priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        internal AsyncOperation()
        {
        }

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    Engine.Guard(() => value(this));
                }
                else
                {
                    _completed += value;
                }
            }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            if (handlers != null)
            {
                foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
                {
                    Engine.Guard(() => handler(this));
                }
            }
        }
    }
}
