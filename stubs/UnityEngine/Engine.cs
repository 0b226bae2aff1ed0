// Stand-in for the game engine's player loop: sends the script messages, runs frames (Start, FixedUpdate and
// physics, input, Update, coroutines, Invoke timers, tweens, LateUpdate, destruction) and clears the scene.
// Engine itself is not engine API: it is the call the start (example/) makes to act as the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static float fixedAccumulator;

        /// <summary>Every Debug.LogError and every exception thrown inside a message.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Application.Quit was called.</summary>
        public static bool HasQuit { get; internal set; }

        public static void PressKey(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void SetPointer(Vector3 position, bool held)
        {
            Input.pendingPosition = position;
            Input.pendingHeld = held;
        }

        public static void SendApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.awoken && b.isActiveAndEnabled)
                {
                    Send(b, message, args);
                }
            }
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.realtimeSinceStartup += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            fixedAccumulator += Time.deltaTime;
            // A long frame runs every fixed step it covers, with no cap: a 1-second frame at the
            // 0.02 default gives 50 FixedUpdate and physics steps here, where the engine first
            // limits the frame's delta to Time.maximumDeltaTime and so runs fewer.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Run("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            if (Input.BeginFrame())
            {
                var data = new PointerEventData { position = Input.mousePosition };
                // Each started, active and enabled behaviour that implements IPointerDownHandler
                // gets the press, wherever the pointer is; the engine's event system raycasts and
                // sends it only to the object under the pointer, and only when an event system is
                // in the scene.
                foreach (var b in behaviours.ToArray())
                {
                    if (b is IPointerDownHandler handler && b.started && b.isActiveAndEnabled)
                    {
                        Guard(() => handler.OnPointerDown(data));
                    }
                }
            }

            Run("Update");
            foreach (var c in coroutines.ToArray())
            {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var i in invokes.ToArray())
            {
                if (i.time <= Time.time && invokes.Remove(i) && !i.target.destroyed)
                {
                    Send(i.target, i.method);
                }
            }

            Guard(() => LeanTween.Tick(Time.deltaTime));
            Run("LateUpdate");

            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.time <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
        }

        /// <summary>Destroys every object at once and resets the engine's state: a fresh scene.</summary>
        public static void ClearScene()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            fixedAccumulator = 0;
            HasQuit = false;
            Time.Clear();
            Input.Clear();
            Physics.Clear();
            Application.Clear();
            RenderSettings.fogColor = Color.gray;
            LeanTween.Clear();
        }

        private static void Run(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message, args.Length);
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogException(inner);
            }
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b)
            {
                behaviours.Add(b);
            }
            if (component is Collider c)
            {
                colliders.Add(c);
            }
            if (component is Rigidbody r)
            {
                bodies.Add(r);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                Send(b, "OnEnable");
            }
        }

        /// <summary>The object and its active children became active or inactive in the hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || go.activeInHierarchy != nowActive)
                {
                    continue;
                }
                if (nowActive)
                {
                    Wake(b);
                }
                else
                {
                    StopCoroutines(b);
                    if (b.awoken && b.enabled)
                    {
                        Send(b, "OnDisable");
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroyQueue.Add((target, Time.time + delay));
        }

        private static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }
            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    ActivationChanged(go, false);
                }
                Destroyed(go);
                go.transform.Reparent(null);
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour b && b.awoken && b.isActiveAndEnabled)
                {
                    Send(b, "OnDisable");
                }
                Destroyed(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void Destroyed(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Destroyed(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Destroyed(child.gameObject);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void Destroyed(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                StopCoroutines(b);
                invokes.RemoveAll(i => i.target == b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
            colliders.Remove(c as Collider);
            bodies.Remove(c as Rigidbody);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name));
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
            {
                if (c.owner == owner)
                {
                    c.done = true;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-5f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private object waitingFor;
        private float resumeTime;
        private int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (done || owner.destroyed)
            {
                done = true;
                return;
            }
            bool ready;
            switch (waitingFor)
            {
                case null:
                    ready = Time.frameCount > yieldFrame;
                    break;
                case WaitForSeconds _:
                    ready = Time.time >= resumeTime - 1e-5f;
                    break;
                case Coroutine other:
                    ready = other.done;
                    break;
                case CustomYieldInstruction custom:
                    ready = !Guarded(() => custom.keepWaiting, false);
                    break;
                default:
                    ready = Time.frameCount > yieldFrame;
                    break;
            }
            if (ready)
            {
                Advance();
            }
        }

        internal void Advance()
        {
            bool more = Guarded(() => routine.MoveNext(), false);
            if (!more)
            {
                done = true;
                return;
            }
            waitingFor = routine.Current;
            yieldFrame = Time.frameCount;
            if (waitingFor is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }

        private T Guarded<T>(Func<T> action, T onError)
        {
            T result = onError;
            Engine.Guard(() => result = action());
            return result;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        internal static bool inFixedStep;
        private static float frameDelta;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
            internal set { frameDelta = value; }
        }

        internal static void Clear()
        {
            // Unlike the engine, whose Time.time keeps counting across scene loads, clearing the
            // scene here sets time back to zero.
            time = 0;
            unscaledDeltaTime = 0;
            frameDelta = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
