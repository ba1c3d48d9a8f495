// Stand-in for UnityEngine.DefaultExecutionOrder (Unity engine): lower orders get their messages first.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        internal int order { get; private set; }
    }
}
