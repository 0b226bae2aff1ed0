// Stand-in for the game engine's UnityEvent: persistent calls (what the inspector wires, serialized so that
// Instantiate copies and re-points them) invoked by reflection, then runtime listeners. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
        public bool hasArgument;
        public bool boolArgument;

        internal void Invoke()
        {
            if (target == null)
            {
                return;
            }
            // Only a bool argument or none is matched here; the engine's persistent calls can also
            // carry int, float, string or object arguments.
            int count = hasArgument ? 1 : 0;
            MethodInfo method = null;
            for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count
                        && (count == 0 || m.GetParameters()[0].ParameterType == typeof(bool)));
            }
            if (method == null)
            {
                Debug.LogError(string.Format("UnityEvent: no method {0} on {1}", methodName, target.GetType().Name));
                return;
            }
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, hasArgument ? new object[] { boolArgument } : new object[0], null);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<UnityAction> m_Listeners;

        private List<UnityAction> Listeners => m_Listeners ?? (m_Listeners = new List<UnityAction>());

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        /// <summary>Not engine API: what the inspector wires, a target's method with no argument or a bool.</summary>
        public void AddPersistentListener(UnityEngine.Object target, string methodName, bool? argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = argument.HasValue, boolArgument = argument ?? false });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
            foreach (UnityAction listener in Listeners.ToArray())
            {
                listener();
            }
        }
    }
}
