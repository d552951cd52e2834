// Stand-in for the Unity engine's Resources loading and TextAsset (assets read from the Resources folder beside the program), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>
        /// This is a writable field here; in Unity, TextAsset.text is a read-only property.
        /// </summary>
        public string text = "";

        public TextAsset(string text) { this.text = text ?? ""; }

        public override string ToString() => text;
    }

    // Files under AppContext.BaseDirectory/Resources, addressed by path without extension:
    // - a TextAsset is any file read as text;
    // - any other asset is a .json file of its serialized fields (an optional "$type" names the C# class); a field holding an
    //   engine object is written as the other asset's Resources path ("#child/path" points inside the same prefab);
    // - a prefab (GameObject) is {"name", "active", "tag", "layer", "components":[{"type":"ClassName", fields...}], "children":[...]}
    //   (a component with a field named "type" names its class as "$type" instead);
    // - a Sprite, AudioClip, Texture, Material or prefab with no file is a blank placeholder named after the path.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        private static string FileStem(string file) => Path.GetFileNameWithoutExtension(file);

        private static string RelativeNoExtension(string file)
        {
            string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
            string dir = Path.GetDirectoryName(rel)?.Replace('\\', '/');
            string stem = FileStem(rel);
            return string.IsNullOrEmpty(dir) ? stem : dir + "/" + stem;
        }

        private static IEnumerable<string> FilesAt(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir).Where(f => FileStem(f) == stem && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
        }

        // ---- public API ----

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string[] files = FilesAt(path).ToArray();
            foreach (string file in files)
            {
                Object o = LoadFile(file, path, systemTypeInstance);
                if (o != null) return o;
            }
            // For these types, a path with no matching asset gives a named blank object, where
            // Unity's Resources.Load gives null.
            if (IsPlaceholderType(systemTypeInstance)) return Placeholder(path, systemTypeInstance);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        // Every asset in the folder and its subfolders that loads as the type.
        internal static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            List<Object> found = new List<Object>();
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
            {
                Object o = LoadFile(file, RelativeNoExtension(file), systemTypeInstance);
                if (o != null) found.Add(o);
            }
            return found.ToArray();
        }

        // ---- loading ----

        private static Object LoadFile(string file, string path, Type type)
        {
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            bool textWanted = type.IsAssignableFrom(typeof(TextAsset));
            // Any file, whatever its extension, can load as a TextAsset here, while Unity makes
            // TextAssets only from files with text-asset extensions such as .txt, .json or .bytes.
            if (textWanted && (!json || type == typeof(TextAsset))) return LoadText(file, path);
            if (!json) return null;
            string key = "json:" + path;
            if (cache.TryGetValue(key, out Object cached)) return type.IsInstanceOfType(cached) ? cached : null;
            JObject data;
            try
            {
                data = JObject.Parse(File.ReadAllText(file));
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
            Type actual = ResolveType(data, type);
            if (actual == null) return textWanted ? LoadText(file, path) : null;
            if (!type.IsAssignableFrom(actual)) return null;
            Object asset = actual == typeof(GameObject) ? BuildPrefab(data, FileStem(file)) : BuildAsset(data, actual, FileStem(file));
            cache[key] = asset;
            return asset;
        }

        private static Object LoadText(string file, string path) => Cached("text:" + path, () => new TextAsset(File.ReadAllText(file)) { RawName = FileStem(file) });

        private static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out Object o))
            {
                o = make();
                cache[key] = o;
            }
            return o;
        }

        private static Type ResolveType(JObject data, Type requested)
        {
            string typeName = (string)data["$type"];
            if (typeName != null) return TypeLookup.Find(typeName);
            if (data["components"] != null || requested == typeof(GameObject)) return typeof(GameObject);
            if (requested.IsAbstract || requested == typeof(Object)) return null;
            return requested;
        }

        private static bool IsPlaceholderType(Type t) =>
            t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Texture) ||
            t == typeof(Texture2D) || t == typeof(Material) || t == typeof(AnimationClip) || t == typeof(RuntimeAnimatorController);

        private static Object Placeholder(string path, Type type)
        {
            string name = path.Contains("/") ? path.Substring(path.LastIndexOf('/') + 1) : path;
            return Cached("blank:" + type.Name + ":" + path, () => type == typeof(GameObject) ? (Object)new GameObject(name, true) : BlankAsset(type == typeof(Texture) ? typeof(Texture2D) : type, name));
        }

        internal static Object BlankAsset(Type type, string name)
        {
            Object o = (Object)Activator.CreateInstance(type, true);
            o.RawName = name;
            if (o is ScriptableObject so) Lifecycle.ScriptableCreated(so);
            return o;
        }

        private static Object BuildAsset(JObject data, Type type, string name)
        {
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.RawName = name;
            Populate(asset, data, null);
            EmptyCollections(asset);
            if (asset is ScriptableObject so) Lifecycle.ScriptableCreated(so);
            return asset;
        }

        // As the engine loads it, a serialized array or list that the file leaves out is empty, not null.
        private static void EmptyCollections(Object asset)
        {
            foreach (FieldInfo f in Cloning.SerializedFields(asset.GetType()))
            {
                if (f.IsInitOnly || f.GetValue(asset) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(asset, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(asset, Activator.CreateInstance(t));
            }
        }

        // A prefab: an inactive template hierarchy that Instantiate copies.
        private static GameObject BuildPrefab(JObject data, string fileName)
        {
            List<(Component, JObject)> pending = new List<(Component, JObject)>();
            GameObject root = BuildNode(data, null, pending, fileName);
            foreach ((Component c, JObject fields) in pending) Populate(c, fields, root);
            foreach ((Component c, JObject fields) in pending) Placeholders.Fill(c, fields.Properties().Where(p => p.Value.Type == JTokenType.Null).Select(p => p.Name).ToList());
            return root;
        }

        private static GameObject BuildNode(JObject node, Transform parent, List<(Component, JObject)> pending, string fallbackName)
        {
            GameObject go = new GameObject((string)node["name"] ?? fallbackName, parent == null);
            if (parent != null) { go.transformValue.parentInternal = parent; parent.children.Add(go.transformValue); }
            if (node["active"] != null) go.SetActiveRaw((bool)node["active"]);
            if (node["tag"] != null) go.tag = (string)node["tag"];
            JToken layer = node["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? Math.Max(0, LayerMask.NameToLayer((string)layer)) : (int)layer;
            if (node["components"] is JArray comps)
            {
                foreach (JObject entry in comps.OfType<JObject>())
                {
                    string typeName = (string)(entry["$type"] ?? entry["type"]);
                    Type t = TypeLookup.Find(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogWarning("Prefab " + go.RawName + ": unknown component type " + typeName);
                        continue;
                    }
                    Component c;
                    if (t == typeof(Transform)) c = go.transformValue;
                    else if (t == typeof(RectTransform)) c = go.transformValue as RectTransform ?? Transform.ReplaceWithRectTransform(go);
                    else
                    {
                        c = Lifecycle.CreateComponent(t, go);
                        go.components.Add(c);
                    }
                    pending.Add((c, entry));
                }
            }
            if (node["children"] is JArray children)
            {
                foreach (JObject child in children.OfType<JObject>()) BuildNode(child, go.transformValue, pending, "GameObject");
            }
            return go;
        }

        // ---- fields ----

        private static void Populate(object target, JObject data, GameObject prefabRoot)
        {
            Type type = target.GetType();
            foreach (KeyValuePair<string, JToken> kv in data)
            {
                if (kv.Key == "$type" || (kv.Key == "type" && data["$type"] == null)) continue;
                FieldInfo field = FindField(type, kv.Key);
                if (field != null)
                {
                    field.SetValue(target, Convert(kv.Value, field.FieldType, prefabRoot));
                    continue;
                }
                PropertyInfo prop = Cloning.IsStubsType(type) ? type.GetProperty(kv.Key, BindingFlags.Instance | BindingFlags.Public) : null;
                if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(kv.Value, prop.PropertyType, prefabRoot));
            }
        }

        private static FieldInfo FindField(Type type, string key)
        {
            IEnumerable<FieldInfo> fields = typeof(Object).IsAssignableFrom(type) ? Cloning.SerializedFields(type) : SerializableClassFields(type);
            foreach (FieldInfo f in fields)
            {
                // A stand-in property with logic of its own keeps its value in a field named after it plus "Value".
                if (f.Name == key || (Cloning.IsStubsType(f.DeclaringType) && f.Name == key + "Value")) return f;
                foreach (Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
                {
                    if (a.oldName == key) return f;
                }
            }
            return null;
        }

        private static IEnumerable<FieldInfo> SerializableClassFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || Cloning.IsStubsType(t)) yield return f;
                }
            }
        }

        private static object Convert(JToken token, Type type, GameObject prefabRoot)
        {
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)token, type, prefabRoot);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JArray items = token as JArray ?? new JArray(token);
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], element, prefabRoot), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in token as JArray ?? new JArray(token)) list.Add(Convert(item, element, prefabRoot));
                return list;
            }
            if (token is JObject obj && !type.IsPrimitive && type != typeof(string) && (type.IsSerializable || Cloning.IsStubsType(type)) && !type.IsGenericType)
            {
                object instance = Activator.CreateInstance(type, true);
                Populate(instance, obj, prefabRoot);
                return instance;
            }
            return token.ToObject(type);
        }

        private static Object Reference(string value, Type type, GameObject prefabRoot)
        {
            if (string.IsNullOrEmpty(value)) return null;
            if (value.StartsWith("#") && prefabRoot != null)
            {
                string inner = value.Substring(1).Trim('/');
                Transform t = inner.Length == 0 ? prefabRoot.transformValue : prefabRoot.transformValue.Find(inner);
                if (t == null) return null;
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            return Load(value, type);
        }
    }
}
