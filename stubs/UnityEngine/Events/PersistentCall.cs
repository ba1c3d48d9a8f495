// Stand-in for UnityEngine.Events.PersistentCall (Unity engine): a call set up in a prefab, a public method without parameters on the target's components.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity, which binds a call to one chosen object, this runs the first matching
    /// parameterless public method on the target's components.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        public GameObject target;
        public string method;

        internal void Invoke()
        {
            if (target == null)
            {
                Debug.LogWarning("Persistent call " + method + ": the target is missing");
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (m.Name != method || m.GetParameters().Length != 0)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(component, new object[0]);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
            Debug.LogWarning("Persistent call: no public method " + method + " on " + target.name);
        }
    }
}
