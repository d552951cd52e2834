// Stand-in for the Unity engine's Instantiate (copying objects and their serialized fields) and the placeholders for unfilled scene references, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloning
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.isDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, worldSpace, position, rotation);
            if (original is Component c)
            {
                CloneGameObject(c.gameObjectValue, parent, worldSpace, position, rotation, out Dictionary<object, object> map);
                return (Component)map[c];
            }
            return CloneAsset(original);
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            return CloneGameObject(original, parent, worldSpace, position, rotation, out _);
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject root = BuildCopy(original, null, map, pairs);
            root.RawName = original.RawName + "(Clone)";
            foreach ((Component src, Component dst) in pairs) CopySerializedFields(src, dst, map);

            Vector3 worldPos = position ?? original.transformValue.position;
            Quaternion worldRot = rotation ?? original.transformValue.rotation;
            if (parent != null)
            {
                root.transformValue.parentInternal = parent;
                parent.children.Add(root.transformValue);
            }
            if (position.HasValue || (parent != null && worldSpace) || parent == null)
            {
                root.transformValue.position = worldPos;
                root.transformValue.rotation = worldRot;
            }

            // The copy joins the scene: Awake/OnEnable for everything active in it.
            root.isTemplate = false;
            Lifecycle.ActivationChanged(new List<GameObject>(), root);
            return root;
        }

        // Copies the hierarchy and components (as a template, so no messages run yet).
        private static GameObject BuildCopy(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject dst = new GameObject(src.RawName, true);
            dst.SetActiveRaw(src.activeSelf);
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            if (src.transformValue is RectTransform srcRt)
            {
                RectTransform rt = Transform.ReplaceWithRectTransform(dst);
                rt.CopyRectFrom(srcRt);
            }
            dst.transformValue.CopyLocalFrom(src.transformValue);
            map[src.transformValue] = dst.transformValue;
            if (parent != null)
            {
                dst.transformValue.parentInternal = parent;
                parent.children.Add(dst.transformValue);
                dst.isTemplate = false;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component copy = Lifecycle.CreateComponent(c.GetType(), dst);
                dst.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).EnabledRaw = b.EnabledRaw;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transformValue.children)
            {
                if (!child.isDestroyed) BuildCopy(child.gameObject, dst.transformValue, map, pairs);
            }
            return dst;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
            }
            else
            {
                copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopySerializedFields(original, copy, map);
            copy.RawName = original.RawName + "(Clone)";
            if (copy is ScriptableObject so) Lifecycle.ScriptableCreated(so);
            return copy;
        }

        // Engine bookkeeping lives in these classes; their fields are not copied.
        private static bool IsBookkeeping(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject) || t == typeof(object);

        internal static bool IsStubsType(Type t) => t.Assembly == typeof(Object).Assembly;

        // The fields the engine serializes: in game classes public or [SerializeField] fields of serializable types;
        // in the stand-in classes (this assembly) every field not marked [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && !IsBookkeeping(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (IsStubsType(t))
                    {
                        yield return f;
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Unlike Unity, which does not serialize nested collections, an array or list whose
            // elements are themselves arrays or lists counts as serializable here and is
            // deep-copied.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType) return IsStubsType(t) || t.IsSerializable;
            return (t.IsSerializable || (IsStubsType(t) && SerializableBase(t))) && !t.IsGenericType;
        }

        internal static void CopySerializedFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        // Deep copy of serialized data; references to objects inside the copied hierarchy point at their copies.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is Delegate) return value;
            // Shared references survive the copy here: an object reached twice maps to one copy,
            // and cycles close on themselves. Unity instead serializes plain classes inline, so
            // each field gets its own copy.
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (t.IsValueType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("System")) return value;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(boxed, f.IsNotSerialized ? f.GetValue(value) : CopyValue(f.GetValue(value), map));
                }
                return boxed;
            }
            if (!(t.IsSerializable || (IsStubsType(t) && SerializableBase(t)))) return value;
            object instance = RuntimeHelpers.GetUninitializedObject(t);
            map[value] = instance;
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) ctor.Invoke(instance, null);
            foreach (FieldInfo f in AllFields(t))
            {
                if (f.IsNotSerialized || f.IsLiteral) continue;
                bool serialized = IsStubsType(f.DeclaringType) || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                if (serialized) f.SetValue(instance, CopyValue(f.GetValue(value), map));
            }
            return instance;
        }

        // A stand-in class counts as serialized data when it or a base class is [Serializable] (e.g. a UnityEvent subclass).
        internal static bool SerializableBase(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsSerializable) return true;
            }
            return false;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
            }
        }
    }

    // Placeholders for references a scene or prefab would fill: when a component is created (AddComponent, before Awake),
    // each null public or [SerializeField] field of a game class whose type is an engine object type (defined in the stand-in
    // assembly: GameObject, Transform, Sprite, Image, ...) gets a blank one -- a GameObject field a new inactive child named
    // after the field, a Component field a new child named after the field holding that component, an asset field a blank
    // asset; null serialized arrays and lists become empty. Game types stay null; placeholders get no placeholders of their own.
    internal static class Placeholders
    {
        [ThreadStatic] private static int depth;

        // A field the layout names as null stays null, as the engine leaves an unassigned reference.
        internal static void Fill(Component c, ICollection<string> keepNull = null)
        {
            if (depth > 0) return;
            depth++;
            try
            {
                for (Type t = c.GetType(); t != null && !Cloning.IsStubsType(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (f.GetValue(c) != null || (keepNull != null && keepNull.Contains(f.Name))) continue;
                        // Unity leaves such a reference null on a component added at run time.
                        // This stub sets a placeholder instead, and for GameObject and Component
                        // fields that adds a child object under the owner.
                        object value = Make(f, c);
                        if (value != null) f.SetValue(c, value);
                    }
                }
            }
            finally
            {
                depth--;
            }
        }

        private static object Make(FieldInfo f, Component owner)
        {
            Type t = f.FieldType;
            if (t.IsArray && t.GetArrayRank() == 1 && Cloning.IsSerializableType(t.GetElementType())) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Cloning.IsSerializableType(t.GetGenericArguments()[0])) return Activator.CreateInstance(t);
            if (!typeof(Object).IsAssignableFrom(t) || !Cloning.IsStubsType(t) || t.IsAbstract) return null;
            if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) return null;
            if (t == typeof(GameObject))
            {
                GameObject go = new GameObject(f.Name);
                go.SetActiveRaw(false);
                go.transform.SetParent(owner.gameObjectValue.transform, false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = new GameObject(f.Name);
                go.transform.SetParent(owner.gameObjectValue.transform, false);
                return go.AddComponent(t);
            }
            return Resources.BlankAsset(t, f.Name);
        }
    }
}
