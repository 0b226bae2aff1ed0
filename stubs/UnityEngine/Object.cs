// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject), written from the game's calls. Renders nothing; runs the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Serializer.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Serializer.Instantiate(original, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // One scene: nothing unloads.
        }

        /// <summary>
        /// Gives the bare name in this stub, whereas Unity's Object.ToString adds the type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillNulls(instance, 0);
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        private string objectTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.owner = this;
            components.Add(t);
            transform = t;
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept in this stub, whereas Unity accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return objectTag; }
            // Any string is kept in this stub, unlike Unity, which reports an error when the tag
            // is not one defined in the project; CompareTag likewise just compares the strings
            // here.
            set { objectTag = value; }
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value)
        {
            return objectTag == value;
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !was);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Serializer.FillNulls(component, 0);
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            Engine.Register(component);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>The object's own components count whatever its state, as in the engine.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var own = GetComponent<T>();
            return own != null ? own : GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToList())
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string value) => owner.CompareTag(value);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy && !destroyed)
                {
                    Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            isEnabled = value;
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => i.target == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }
}
