// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string nameValue = "";

        // Set once the object is destroyed; a destroyed object compares equal to null, as in the engine.
        internal bool isDestroyed;
        // Destroy was called; the object goes at the end of the frame.
        internal bool destroyPending;

        public virtual string name
        {
            get { CheckAlive(); return nameValue; }
            set { CheckAlive(); nameValue = value ?? ""; }
        }

        internal void CheckAlive()
        {
            if (isDestroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        internal string RawName { get { return nameValue; } set { nameValue = value ?? ""; } }

        public override string ToString() => isDestroyed ? "null" : nameValue + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && isDestroyed);
        public override int GetHashCode() => instanceId;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.isDestroyed;
            bool yNull = (object)y == null || y.isDestroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => (object)exists != null && !exists.isDestroyed;

        // ---- creation ----

        public static T Instantiate<T>(T original) where T : Object => (T)Cloning.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloning.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloning.Instantiate(original, null, true, position, rotation);

        // ---- destruction ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Lifecycle.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!target) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        // ---- queries ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T), false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();

        // Active scene objects (or all scene objects) of the type, GameObjects and components.
        internal static Object[] FindAll(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Registry.LiveSceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformValue;
        private bool activeSelfValue = true;
        private string tagValue = "Untagged";
        private int layerValue;
        // A template (prefab loaded from Resources, or an object being built by Instantiate) lives outside the scene.
        internal bool isTemplate;
        internal bool keptOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool template)
        {
            RawName = name;
            isTemplate = template;
            transformValue = (Transform)Lifecycle.CreateComponent(typeof(Transform), this);
            components.Add(transformValue);
            Registry.Add(this);
        }

        public GameObject gameObject => this;

        public Transform transform { get { CheckAlive(); return transformValue; } }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || isTemplate) return false;
                for (Transform t = transformValue; t != null; t = t.parentInternal)
                {
                    if (!t.gameObject.activeSelfValue || t.gameObject.isTemplate) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            CheckAlive();
            if (activeSelfValue == value) return;
            List<GameObject> before = Lifecycle.ActiveSubtree(this);
            activeSelfValue = value;
            Lifecycle.ActivationChanged(before, this);
        }

        // Used by the cloner and loader to set the flag without running lifecycle messages.
        internal void SetActiveRaw(bool value) { activeSelfValue = value; }

        public string tag
        {
            get { CheckAlive(); return tagValue; }
            // Any string is accepted here and null becomes "Untagged", whereas Unity throws a
            // UnityException for a tag that is not defined in the project.
            set { CheckAlive(); tagValue = value ?? "Untagged"; }
        }

        /// <summary>
        /// A tag that is not defined just gives false here, whereas Unity reports such a tag as not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => tagValue == tag;

        public int layer
        {
            get { return layerValue; }
            set
            {
                if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                layerValue = value;
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            CheckAlive();
            if (componentType == typeof(Transform)) return transformValue;
            if (componentType == typeof(RectTransform))
            {
                if (transformValue is RectTransform) return transformValue;
                return Transform.ReplaceWithRectTransform(this);
            }
            // [RequireComponent] types missing on the object are added first.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = req.requiredType;
                if (needed != null && !needed.IsAbstract && !needed.IsInterface && typeof(Component).IsAssignableFrom(needed) && GetComponent(needed) == null) AddComponent(needed);
            }
            Component c = Lifecycle.CreateComponent(componentType, this);
            components.Add(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            CheckAlive();
            foreach (Component c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type)
        {
            CheckAlive();
            return components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in Registry.Subtree(this, includeInactive))
            {
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in Registry.Subtree(this, includeInactive)) found.AddRange(go.GetComponents(type));
            return found.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentInternal)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parentInternal)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) => Messaging.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Messaging.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messaging.Send(this, methodName, value, true, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Messaging.Send(this, methodName, null, false, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject go in Registry.Subtree(this, false))
            {
                any |= Messaging.Deliver(go, methodName, parameter, parameter != null);
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- scene lookups ----

        public static GameObject FindGameObjectWithTag(string tag) => Registry.LiveSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tagValue == tag);
        /// <summary>
        /// Both tag lookups give null or an empty array for a tag that is not defined, whereas
        /// Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Registry.LiveSceneObjects().Where(g => g.activeInHierarchy && g.tagValue == tag).ToArray();

    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        protected Component()
        {
            gameObjectValue = Lifecycle.PendingOwner;
        }

        public GameObject gameObject { get { CheckAlive(); return gameObjectValue; } }
        public Transform transform { get { CheckAlive(); return gameObjectValue.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                CheckAlive();
                if (enabledValue == value) return;
                enabledValue = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        internal bool EnabledRaw { get { return enabledValue; } set { enabledValue = value; } }

        public bool isActiveAndEnabled => !isDestroyed && enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle bookkeeping of the frame loop.
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messaging.FindMethod(GetType(), methodName, value, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(type)) throw new ArgumentException(type + " is not a ScriptableObject");
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.ScriptableCreated(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
