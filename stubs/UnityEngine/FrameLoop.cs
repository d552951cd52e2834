// Stand-in for the Unity engine's player loop (frames, Time, lifecycle messages, coroutines, SendMessage), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host drives the engine: one Step is one frame.
    public static class Host
    {
        // Raised once per frame after Time advances and before Update.
        public static event Action Tick;

        // Set by the host: builds the root objects of the scene LoadScene names.
        public static Action<string> SceneBuilder;

        // Exceptions thrown by lifecycle methods, coroutines and messages: logged and kept here, as the engine logs and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested => Application.quitRequested;

        // One frame: Time advances, Tick, Start for new components, Update, coroutines, LateUpdate,
        // end-of-frame coroutines, then the objects Destroy was called on go.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            try
            {
                Tick?.Invoke();
                Lifecycle.RunStarts();
                // Unity steps physics on a fixed timestep, possibly several times a frame, and
                // sends FixedUpdate. This stub simulates once per frame with the frame's deltaTime
                // and sends no FixedUpdate.
                Rigidbody2D.Simulate(Time.deltaTime);
                Lifecycle.RunUpdate("Update");
                Coroutines.RunFramePhase();
                Lifecycle.RunUpdate("LateUpdate");
                Coroutines.RunEndOfFramePhase();
                // Objects Destroy was called on are removed only here, after end-of-frame
                // coroutines. Unity removes them before rendering, so WaitForEndOfFrame code here
                // can still see them alive.
                Lifecycle.RunDestroyQueue();
            }
            finally
            {
                Input.EndFrame();
            }
        }

        public static void Frames(int n, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < n; i++) Step(deltaTime);
        }

        // Makes the button (a KeyCode name such as "Space", "Mouse0", or a virtual button name) down for the next frame only.
        public static void Press(string button) => Input.Press(button);

        // Where Input.mousePosition points (screen pixels).
        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePositionValue = value; } }

        // For tests: destroys every object (scene, kept and templates), clears the Resources cache, resets Time and Input (Tick handlers stay).
        public static void Reset()
        {
            // Loaded assets (templates) are not destroyed: game code may still hold them.
            foreach (GameObject go in Registry.AllGameObjects().Where(g => g.transform.parentInternal == null && !g.isTemplate).ToList())
            {
                Lifecycle.DestroyNow(go);
            }
            Coroutines.Clear();
            Lifecycle.Clear();
            Registry.Clear();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            Exceptions.Clear();
            Application.quitRequested = false;
            SceneManagement.SceneManager.ResetScene();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Unlike Unity, deltaTime is not capped by a maximum delta time: a large step passes
            // straight into deltaTime and time.
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    // All GameObjects and MonoBehaviours alive, in creation order.
    internal static class Registry
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static void Add(GameObject go) => gameObjects.Add(go);
        internal static void Add(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void Remove(GameObject go) => gameObjects.Remove(go);
        internal static void Remove(MonoBehaviour mb) => behaviours.Remove(mb);

        internal static void Clear() { gameObjects.Clear(); behaviours.Clear(); }

        internal static List<GameObject> AllGameObjects() => gameObjects.Where(g => !g.isDestroyed).ToList();
        internal static List<MonoBehaviour> Behaviours() => behaviours.ToList();

        internal static bool InTemplate(GameObject go)
        {
            for (Transform t = go.transformValue; t != null; t = t.parentInternal)
            {
                if (t.gameObject.isTemplate) return true;
            }
            return false;
        }

        // Scene objects: alive and not part of a template (loaded prefab).
        internal static IEnumerable<GameObject> LiveSceneObjects() => gameObjects.Where(g => !g.isDestroyed && !InTemplate(g)).ToList();

        internal static List<GameObject> Roots() => LiveSceneObjects().Where(g => g.transformValue.parentInternal == null).ToList();

        internal static int RootIndex(GameObject go) => Roots().IndexOf(go);

        // The object and its descendants, depth first; inactive branches are skipped unless includeInactive.
        internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(go, includeInactive, list);
            return list;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (go.isDestroyed) return;
            if (!includeInactive && !go.activeInHierarchy) return;
            list.Add(go);
            foreach (Transform c in go.transformValue.children.ToList()) Collect(c.gameObject, includeInactive, list);
        }
    }

    // Lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) and destruction.
    internal static class Lifecycle
    {
        [ThreadStatic] internal static GameObject PendingOwner;

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        private static readonly List<Object> destroyQueue = new List<Object>();

        internal static void Clear()
        {
            pendingStart.Clear();
            timedDestroys.Clear();
            destroyQueue.Clear();
        }

        // Lifecycle methods: private/protected/public instance methods without parameters, searched up the class chain.
        internal static MethodInfo Find(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition);
                    if (found != null) break;
                }
                methodCache[(type, name)] = found;
                return found;
            }
        }

        internal static object Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Host.Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Component CreateComponent(Type type, GameObject owner)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Can't add component of type " + type + " because it is not a concrete Component");
            GameObject previous = PendingOwner;
            PendingOwner = owner;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.gameObjectValue = owner;
                if (c is MonoBehaviour mb) Registry.Add(mb);
                return c;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                PendingOwner = previous;
            }
        }

        // AddComponent: serialized references get placeholders, then Awake/OnEnable if the object is active.
        internal static void ComponentAdded(Component c)
        {
            Placeholders.Fill(c);
            if (c is MonoBehaviour mb && c.gameObjectValue.activeInHierarchy) Activate(mb);
        }

        internal static void ScriptableCreated(ScriptableObject so)
        {
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        // Awake (first time), then OnEnable if enabled.
        private static void Activate(MonoBehaviour mb)
        {
            if (mb.isDestroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.isDestroyed || !mb.gameObjectValue.activeInHierarchy) return;
            }
            if (mb.EnabledRaw && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static List<GameObject> ActiveSubtree(GameObject go) => Registry.Subtree(go, false);

        // After an active-state or parent change: OnDisable (and coroutine stop) for objects that went inactive,
        // Awake/OnEnable for those that became active, in hierarchy order.
        internal static void ActivationChanged(List<GameObject> before, GameObject go)
        {
            List<GameObject> after = Registry.Subtree(go, false);
            HashSet<GameObject> afterSet = new HashSet<GameObject>(after);
            HashSet<GameObject> beforeSet = new HashSet<GameObject>(before);
            foreach (GameObject g in before)
            {
                if (afterSet.Contains(g)) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Deactivate(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (GameObject g in after)
            {
                if (beforeSet.Contains(g)) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!g.activeInHierarchy) break;
                    Activate(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObjectValue.activeInHierarchy) return;
            if (mb.EnabledRaw) Activate(mb);
            else Deactivate(mb);
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in pendingStart.ToList())
            {
                if (mb.isDestroyed || mb.started) { pendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled) continue;
                mb.started = true;
                pendingStart.Remove(mb);
                object result = Call(mb, "Start");
                if (result is IEnumerator routine && !mb.isDestroyed && mb.gameObjectValue.activeInHierarchy) Coroutines.Start(mb, routine, null);
            }
        }

        internal static void RunUpdate(string name)
        {
            // Scripts update in creation order; Unity's script execution order settings and
            // DefaultExecutionOrder have no effect in this stub.
            foreach (MonoBehaviour mb in Registry.Behaviours())
            {
                if (!mb.started || !mb.isActiveAndEnabled) continue;
                if (Find(mb.GetType(), name) == null) continue;
                Call(mb, name);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add((obj, Time.time + delay));
                return;
            }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        internal static void RunDestroyQueue()
        {
            foreach ((Object obj, float at) in timedDestroys.ToList())
            {
                if (Time.time >= at)
                {
                    timedDestroys.Remove((obj, at));
                    ScheduleDestroy(obj, 0f);
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj.isDestroyed) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Registry.Subtree(go, true);
                List<GameObject> active = Registry.Subtree(go, false);
                foreach (GameObject g in active)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Deactivate(mb);
                }
                foreach (GameObject g in subtree)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (mb.awoken && !mb.isDestroyed) Call(mb, "OnDestroy");
                    }
                }
                Transform parent = go.transformValue.parentInternal;
                if (parent != null) parent.children.Remove(go.transformValue);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToList()) Dispose(c);
                    g.isDestroyed = true;
                    Registry.Remove(g);
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (comp is MonoBehaviour mb)
                {
                    if (mb.gameObjectValue.activeInHierarchy) Deactivate(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                comp.gameObjectValue.components.Remove(comp);
                Dispose(comp);
                return;
            }
            if (obj is ScriptableObject so)
            {
                Call(so, "OnDisable");
                Call(so, "OnDestroy");
            }
            obj.isDestroyed = true;
        }

        private static void Dispose(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Registry.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.isDestroyed = true;
        }
    }

    // ---- coroutines ----

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine }
        internal Wait wait;
        internal int suspendedFrame;
        internal float resumeAt;
        internal object waitTarget;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.isDestroyed || !owner.gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObjectValue.RawName + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Resume(co);
            return co;
        }

        // Runs the coroutine until its next yield, then records what it waits for.
        private static void Resume(Coroutine co)
        {
            while (true)
            {
                if (co.finished) return;
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                    Finish(co);
                    return;
                }
                if (co.finished) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        // Coroutines waiting on this one go on at once.
                        foreach (Coroutine waiter in running.Where(w => w.wait == Coroutine.Wait.Coroutine && w.waitTarget == co).ToList()) Resume(waiter);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.suspendedFrame = Time.frameCount;
                switch (y)
                {
                    case Coroutine other:
                        co.wait = Coroutine.Wait.Coroutine;
                        co.waitTarget = other;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Seconds;
                        co.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    default:
                        co.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.finished = true;
            running.Remove(co);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine.Wait.NextFrame: return Time.frameCount > co.suspendedFrame;
                case Coroutine.Wait.Seconds: return Time.frameCount > co.suspendedFrame && Time.time >= co.resumeAt;
                case Coroutine.Wait.Coroutine: return ((Coroutine)co.waitTarget).finished;
                default: return false;
            }
        }

        internal static void RunFramePhase()
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.finished) continue;
                if (co.owner.isDestroyed || !co.owner.gameObjectValue.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co)) Resume(co);
            }
        }

        internal static void RunEndOfFramePhase()
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.finished || co.wait != Coroutine.Wait.EndOfFrame) continue;
                if (co.owner.isDestroyed || !co.owner.gameObjectValue.activeInHierarchy) { Finish(co); continue; }
                Resume(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.Where(c => c.owner == (object)owner && c.methodName == methodName).ToList()) Finish(co);
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.Where(c => c.owner == (object)owner).ToList()) Finish(co);
        }
    }

    // ---- SendMessage ----

    internal static class Messaging
    {
        private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> cache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        // The method named methodName taking the value (or nothing), searched up the class chain.
        internal static MethodInfo FindMethod(Type type, string methodName, object value, bool hasValue)
        {
            Type valueType = value?.GetType();
            var key = (type, methodName, valueType, hasValue);
            if (cache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(object) && best == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName && !m.IsGenericMethodDefinition).ToArray();
                if (candidates.Length == 0) continue;
                if (hasValue)
                {
                    best = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
                }
                if (best == null) best = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (best == null && !hasValue) best = candidates.FirstOrDefault(m => m.GetParameters().Length == 1);
            }
            cache[key] = best;
            return best;
        }

        private static bool Accepts(Type parameterType, object value)
        {
            if (value == null) return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            return parameterType.IsInstanceOfType(value);
        }

        internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            go.CheckAlive();
            bool any = go.activeInHierarchy && Deliver(go, methodName, value, hasValue);
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls the method on every MonoBehaviour of the object (enabled or not); a coroutine method is started.
        internal static bool Deliver(GameObject go, string methodName, object value, bool hasValue)
        {
            bool any = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isDestroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName, value, hasValue);
                if (m == null) continue;
                any = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { hasValue ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                object result;
                try
                {
                    result = m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Lifecycle.Report(e.InnerException ?? e);
                    continue;
                }
                if (result is IEnumerator routine && mb.gameObjectValue.activeInHierarchy) Coroutines.Start(mb, routine, null);
            }
            return any;
        }
    }

    // Finds a C# type by short or full name across the loaded assemblies.
    internal static class TypeLookup
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (cache)
            {
                if (cache.TryGetValue(name, out Type cached)) return cached;
                Type found = null;
                // Game and stand-in assemblies before the framework's.
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => IsFramework(a) ? 1 : 0))
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                    if (found != null) break;
                }
                cache[name] = found;
                return found;
            }
        }

        private static bool IsFramework(Assembly a)
        {
            string n = a.GetName().Name ?? "";
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("Newtonsoft") || n.StartsWith("YamlDotNet") || n.StartsWith("xunit");
        }
    }
}
