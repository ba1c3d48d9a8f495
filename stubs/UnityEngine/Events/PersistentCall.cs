// Stand-in for UnityEngine.Events.PersistentCall (Unity engine): a call set up in a prefab, a public method on the target's components.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        public GameObject target;
        public string method;
        public string arg;
        public GameObject argObject;

        internal void Invoke()
        {
            if (target == null)
            {
                Debug.LogWarning("Persistent call " + method + ": the target is missing");
                return;
            }
            int wanted = arg == null ? 0 : 1;
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (Component component in target.GetComponents<Component>())
                {
                    foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                    {
                        ParameterInfo[] parameters = m.GetParameters();
                        if (m.Name != method || parameters.Length > 1 || (parameters.Length == wanted) != (pass == 0))
                        {
                            continue;
                        }
                        object[] args = parameters.Length == 0 ? new object[0] : new[] { Argument(parameters[0].ParameterType) };
                        try
                        {
                            m.Invoke(component, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                        return;
                    }
                }
            }
            Debug.LogWarning("Persistent call: no public method " + method + " on " + target.name);
        }

        private object Argument(Type type)
        {
            if (type == typeof(GameObject))
            {
                return argObject;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return argObject == null ? null : argObject.GetComponent(type);
            }
            if (arg == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, arg, true);
            }
            return type == typeof(bool) ? bool.Parse(arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }
    }
}
