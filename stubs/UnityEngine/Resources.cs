// Stand-in for UnityEngine.Resources and the asset types: views (prefabs) from .view files, TextAssets from
// .csv/.txt, ScriptableObjects from field-per-line .asset files, animator controllers from .controller files,
// and blank placeholders for art (Sprite, Texture, AudioClip, Material) named by their path.
// The Resources folder is UNITY_RESOURCES, or Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root
        {
            get { return Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        static string FileFor(string path, params string[] exts)
        {
            foreach (var e in exts)
            {
                string f = Path.Combine(Root, path + e);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            o = LoadUncached(path, type);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object LoadUncached(string path, Type type)
        {
            string f;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                f = FileFor(path, ".view");
                if (f != null) return ViewLoader.Load(f, Path.GetFileName(path));
                if (type == typeof(GameObject)) return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                f = FileFor(path, ".csv", ".txt", ".json", ".bytes");
                if (f != null) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                f = FileFor(path, ".asset");
                return f == null ? null : ViewLoader.LoadAsset(f, type, Path.GetFileName(path));
            }
            if (typeof(RuntimeAnimatorController).IsAssignableFrom(type))
            {
                f = FileFor(path, ".controller");
                return f == null ? null : AnimatorController.Load(f, Path.GetFileName(path));
            }
            if (type == typeof(Object)) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                return go == null ? null : go.GetComponent(type);
            }
            // Missing art: a blank placeholder of the asked type, named by its path.
            var p = (Object)Activator.CreateInstance(type, true);
            p.name = Path.GetFileName(path);
            return p;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load finishes before this returns, unlike Unity, where the request completes
            // over later frames.
            return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1 };
        }

    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
        public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
    }

    public class Texture : Object
    {
        /// <summary>
        /// Every texture reports 1 by 1 here, even one built with a size, unlike Unity's real
        /// dimensions.
        /// </summary>
        public int width { get { return 1; } }
        public int height { get { return 1; } }
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { }
    }
    public class Sprite : Object
    {
        Texture2D tex;
        public Texture2D texture { get { return tex ?? (tex = new Texture2D { name = name }); } }
        public Rect rect { get { return new Rect(0, 0, 1, 1); } }
    }
    public class Mesh : Object { }
    /// <summary>
    /// Any name gives a new Shader here, unlike Unity, which gives null for a shader it can't find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string n) { return new Shader { name = n }; } }

    /// <summary>Keeps the values set on it; nothing is drawn.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public Material() { }
        public Material(Material m) { color = m.color; foreach (var kv in m.floats) floats[kv.Key] = kv.Value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
    }

    /// <summary>A real HTTP GET (blocking, at most a few seconds), done when constructed.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1 : 0; } }
        public byte[] bytes { get { return text == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(text); } }

        public WWW(string url)
        {
            this.url = url;
            // The request blocks the caller until it is answered or 3 seconds pass, unlike Unity's
            // WWW, which downloads in the background.
            try { text = client.GetStringAsync(url).GetAwaiter().GetResult(); }
            catch (Exception e) { error = e.Message; text = ""; }
            isDone = true;
        }
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>The answer is read whole when constructed, so nothing is held to release.</summary>
        public void Dispose() { }
    }
}
