// Stand-in for the game engine's UnityEvent: persistent calls (what the inspector wires, serialized so that
// Instantiate copies and re-points them) invoked by reflection, then runtime listeners. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentArgumentKind
    {
        Void,
        Bool,
        Int,
        Float,
        String,
        Object
    }

    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
        public PersistentArgumentKind argumentKind;
        public bool boolArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument;
        public UnityEngine.Object objectArgument;

        internal void Invoke()
        {
            if (target == null)
            {
                return;
            }
            object argument = Argument();
            MethodInfo method = FindMethod(target.GetType(), argument);
            if (method == null)
            {
                Debug.LogError(string.Format("UnityEvent: no method {0}({1}) on {2}", methodName,
                    argumentKind == PersistentArgumentKind.Void ? "" : argumentKind.ToString(), target.GetType().Name));
                return;
            }
            object[] args = argumentKind == PersistentArgumentKind.Void ? new object[0] : new[] { argument };
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private object Argument()
        {
            switch (argumentKind)
            {
                case PersistentArgumentKind.Bool: return boolArgument;
                case PersistentArgumentKind.Int: return intArgument;
                case PersistentArgumentKind.Float: return floatArgument;
                case PersistentArgumentKind.String: return stringArgument;
                case PersistentArgumentKind.Object: return objectArgument;
                default: return null;
            }
        }

        private Type ArgumentType()
        {
            switch (argumentKind)
            {
                case PersistentArgumentKind.Bool: return typeof(bool);
                case PersistentArgumentKind.Int: return typeof(int);
                case PersistentArgumentKind.Float: return typeof(float);
                case PersistentArgumentKind.String: return typeof(string);
                default: return null;
            }
        }

        private MethodInfo FindMethod(Type type, object argument)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (argumentKind == PersistentArgumentKind.Void)
                    {
                        if (parameters.Length == 0)
                        {
                            return method;
                        }
                    }
                    else if (parameters.Length == 1 && Accepts(parameters[0].ParameterType, argument))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private bool Accepts(Type parameterType, object argument)
        {
            if (argumentKind == PersistentArgumentKind.Object)
            {
                return typeof(UnityEngine.Object).IsAssignableFrom(parameterType)
                    && (argument == null || parameterType.IsInstanceOfType(argument));
            }
            return parameterType == ArgumentType();
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.RemoveAll(l => l == call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        // Not engine API: what the inspector wires. The argument is null, a bool, int, float, string or engine Object.
        public void AddPersistentListener(UnityEngine.Object target, string methodName, object argument = null)
        {
            var call = new PersistentCall { target = target, methodName = methodName };
            switch (argument)
            {
                case null:
                    call.argumentKind = PersistentArgumentKind.Void;
                    break;
                case bool b:
                    call.argumentKind = PersistentArgumentKind.Bool;
                    call.boolArgument = b;
                    break;
                case int i:
                    call.argumentKind = PersistentArgumentKind.Int;
                    call.intArgument = i;
                    break;
                case float f:
                    call.argumentKind = PersistentArgumentKind.Float;
                    call.floatArgument = f;
                    break;
                case string s:
                    call.argumentKind = PersistentArgumentKind.String;
                    call.stringArgument = s;
                    break;
                case UnityEngine.Object o:
                    call.argumentKind = PersistentArgumentKind.Object;
                    call.objectArgument = o;
                    break;
                default:
                    throw new ArgumentException("A persistent call takes a bool, int, float, string or Object argument");
            }
            if (m_PersistentCalls == null)
            {
                m_PersistentCalls = new List<PersistentCall>();
            }
            m_PersistentCalls.Add(call);
        }

        public void Invoke()
        {
            if (m_PersistentCalls != null)
            {
                foreach (PersistentCall call in m_PersistentCalls.ToArray())
                {
                    call.Invoke();
                }
            }
            foreach (UnityAction listener in Listeners.ToArray())
            {
                listener();
            }
        }

        private List<UnityAction> Listeners => m_Listeners ?? (m_Listeners = new List<UnityAction>());
    }
}
