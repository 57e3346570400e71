// Stand-in for Unity's engine: Resources.Load, AssetBundle and the prefab (JSON template) reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // Root: <AppContext.BaseDirectory>/Assets/Resources.
    public static class Resources
    {
        private static readonly AssetLoader loader = new AssetLoader(ReadFile);

        private static byte[] ReadFile(string relativePath)
        {
            // Unity's Resources.Load reads assets built into the player from any folder named
            // Resources. This stub reads loose files from the one Assets/Resources folder under
            // the app's base directory. As in Unity, a missing asset gives null.
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", relativePath);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public static Object Load(string path)
        {
            return loader.Load(path);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity unloads unreferenced assets over later frames. This stub unloads nothing and
            // returns an operation that is already marked done.
            AsyncOperation operation = new AsyncOperation();
            operation.done = true;
            return operation;
        }

        internal static void ClearCache()
        {
            loader.cache.Clear();
        }
    }

    // A zip archive whose entries are laid out like Assets/Resources (name.prefab, name.txt ...).
    public sealed class AssetBundle : Object
    {
        private ZipArchive zip;
        private readonly AssetLoader loader;

        internal AssetBundle(byte[] data)
        {
            // Unity asset bundles use Unity's own build format, but this stub reads the given
            // bytes as a zip archive.
            zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
            loader = new AssetLoader(ReadEntry);
        }

        private byte[] ReadEntry(string path)
        {
            ZipArchiveEntry entry = zip == null ? null : zip.GetEntry(path);
            if (entry == null)
                return null;
            using (Stream s = entry.Open())
            {
                MemoryStream m = new MemoryStream();
                s.CopyTo(m);
                return m.ToArray();
            }
        }

        public Object Load(string name)
        {
            return loader.Load(name);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            // The asset is loaded synchronously before the request is made, where Unity loads it
            // in the background over later frames.
            Object asset = Load(name);
            if (asset != null && type != null && !type.IsInstanceOfType(asset))
                asset = null;
            return new AssetBundleRequest(asset);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loader.cache.Values)
                    DestroyNow(asset);
            }
            loader.cache.Clear();
            if (zip != null)
                zip.Dispose();
            zip = null;
        }
    }

    // The loading code shared by Resources and AssetBundle: path + extension, first match wins.
    internal sealed class AssetLoader
    {
        private static readonly string[] extensions = { ".prefab", ".txt", ".json", ".bytes", ".png", ".jpg", ".wav", ".ogg", ".mp3" };
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        private readonly Func<string, byte[]> read;
        internal readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal AssetLoader(Func<string, byte[]> read)
        {
            this.read = read;
        }

        internal Object Load(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            Object asset;
            if (cache.TryGetValue(path, out asset) && asset != null)
                return asset;
            foreach (string ext in extensions)
            {
                byte[] data = read(path + ext);
                if (data == null)
                    continue;
                string name = Path.GetFileName(path);
                // A .bytes file is decoded as text into the TextAsset, unlike Unity, where
                // TextAsset.bytes keeps the file's raw bytes. Image and audio files give an empty
                // Texture2D or AudioClip, and their bytes are never read, whereas Unity holds the
                // decoded pixels and samples.
                if (ext == ".prefab")
                    asset = new PrefabReader().Read(Text(data), name);
                else if (ext == ".txt" || ext == ".json" || ext == ".bytes")
                    asset = new TextAsset(Text(data));
                else if (ext == ".png" || ext == ".jpg")
                    asset = new Texture2D();
                else
                    asset = new AudioClip();
                asset.name = asset.name ?? name;
                cache[path] = asset;
                return asset;
            }
            return null;
        }

        // UTF-8, byte order mark skipped.
        internal static string Text(byte[] data)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(data), true))
                return reader.ReadToEnd();
        }

        internal static Type FindComponentType(string name)
        {
            Type type;
            if (componentTypes.TryGetValue(name, out type))
                return type;
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in loaded)
            {
                type = type ?? FindIn(a, name);
            }
            // Not found: load the assemblies the loaded ones refer to, and look there.
            foreach (Assembly a in loaded)
            {
                foreach (AssemblyName reference in a.GetReferencedAssemblies())
                {
                    if (type != null)
                        break;
                    try
                    {
                        type = FindIn(Assembly.Load(reference), name);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (type != null)
                componentTypes[name] = type;
            return type;
        }

        private static Type FindIn(Assembly assembly, string name)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type t in types)
            {
                if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
                    return t;
            }
            return null;
        }
    }

    // Builds a template GameObject from the .prefab JSON described in the team contract.
    internal sealed class PrefabReader
    {
        private GameObject root;
        private readonly List<Action> fixups = new List<Action>();

        internal GameObject Read(string json, string fileName)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                root = Build(doc.RootElement, null, fileName);
                foreach (Action fixup in fixups)
                    fixup();
            }
            return root;
        }

        private GameObject Build(JsonElement e, Transform parent, string fallbackName)
        {
            JsonElement v;
            GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : fallbackName, true);
            if (parent != null)
                go.transform.SetParent(parent);
            if (e.TryGetProperty("active", out v))
                go.active = v.GetBoolean();
            if (e.TryGetProperty("position", out v))
                go.transform.localPosition = (Vector3)ToValue(v, typeof(Vector3));
            if (e.TryGetProperty("scale", out v))
                go.transform.localScale = (Vector3)ToValue(v, typeof(Vector3));
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = AssetLoader.FindComponentType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName);
                        continue;
                    }
                    Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    foreach (JsonProperty p in c.EnumerateObject())
                    {
                        if (p.Name != "type")
                            SetMember(component, p.Name, p.Value);
                    }
                }
            }
            if (e.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                    Build(child, go.transform, "GameObject");
            }
            return go;
        }

        private void SetMember(object target, string key, JsonElement value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(key, flags);
                if (f != null)
                {
                    Assign(value, f.FieldType, x => f.SetValue(target, x));
                    return;
                }
                PropertyInfo p = t.GetProperty(key, flags);
                if (p != null && p.CanWrite)
                {
                    Assign(value, p.PropertyType, x => p.SetValue(target, x));
                    return;
                }
            }
            Debug.LogWarning("Prefab " + root.name + ": " + target.GetType().Name + " has no member " + key);
        }

        // Converts the JSON value to the member's type; "@path" references are set after the whole tree exists.
        private void Assign(JsonElement value, Type type, Action<object> set)
        {
            if (value.ValueKind == JsonValueKind.String && value.GetString().StartsWith("@"))
            {
                // "@path:Type" names the component when the member's type would fit several.
                string[] reference = value.GetString().Substring(1).Split(':');
                string path = reference[0];
                Type wanted = reference.Length > 1 ? AssetLoader.FindComponentType(reference[1]) : type;
                fixups.Add(() => set(Adapt(path.Length == 0 ? root : Player.Descend(root, path.Split('/'), 0, true), wanted)));
                return;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                // A plain serializable class, such as NGUI's EventDelegate, with its members.
                object instance = Activator.CreateInstance(type, true);
                foreach (JsonProperty p in value.EnumerateObject())
                    SetMember(instance, p.Name, p.Value);
                set(instance);
                return;
            }
            if (value.ValueKind == JsonValueKind.Array && type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Color))
            {
                bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
                Type element = type.IsArray ? type.GetElementType() : isList ? type.GetGenericArguments()[0] : null;
                if (element == null)
                {
                    Debug.LogWarning("Prefab " + root.name + ": an array can't be set to a " + type.Name);
                    return;
                }
                IList items = type.IsArray ? (IList)Array.CreateInstance(element, value.GetArrayLength()) : (IList)Activator.CreateInstance(type);
                int index = 0;
                foreach (JsonElement item in value.EnumerateArray())
                {
                    int i = index++;
                    if (isList)
                        items.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
                    Assign(item, element, x => items[i] = x);
                }
                set(items);
                return;
            }
            object converted = ToValue(value, type);
            try
            {
                set(converted);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning("Prefab " + root.name + ": " + value + " can't be set to a " + type.Name);
            }
        }

        private static object ToValue(JsonElement value, Type type)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return value.GetBoolean();
                case JsonValueKind.Number:
                    if (type.IsEnum)
                        return Enum.ToObject(type, value.GetInt64());
                    return Convert.ChangeType(value.GetDouble(), type == typeof(object) ? typeof(double) : type, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    string s = value.GetString();
                    if (s.StartsWith("res:"))
                        return Adapt(Resources.Load(s.Substring(4)), type);
                    if (type.IsEnum)
                        return Enum.Parse(type, s);
                    return s;
                case JsonValueKind.Array:
                    float[] n = new float[4];
                    int count = 0;
                    foreach (JsonElement item in value.EnumerateArray())
                    {
                        if (count < 4)
                            n[count++] = item.GetSingle();
                    }
                    if (type == typeof(Vector2))
                        return new Vector2(n[0], n[1]);
                    if (type == typeof(Color))
                        return count < 4 ? new Color(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n[3]);
                    return new Vector3(n[0], n[1], n[2]);
                default:
                    return null;
            }
        }

        // A GameObject reference becomes the GameObject, its Transform or its component of the member's type.
        private static object Adapt(Object target, Type type)
        {
            if (target == null)
                return null;
            if (type.IsInstanceOfType(target))
                return target;
            Component component = target as Component;
            GameObject go = component != null ? component.gameObject : target as GameObject;
            if (go == null)
                return null;
            if (type == typeof(GameObject))
                return go;
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }
    }
}
