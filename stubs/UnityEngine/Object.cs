// Stand-in for UnityEngine.Object, GameObject, Component and Behaviour: the object model with Unity's
// lifecycle rules (destroyed objects == null, Destroy at frame end, DontDestroyOnLoad, Instantiate as a deep
// copy of serialized fields with references inside the copy remapped).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // Marks the root of the hierarchy, so a child or one of its components keeps its whole
            // tree across loads, while Unity applies DontDestroyOnLoad only to root objects and
            // warns when given a child.
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T c = (T)Cloner.Clone(original, null);
            Transform t = c is GameObject ? ((GameObject)(Object)c).transform : ((Component)(Object)c).transform;
            t.position = position;
            t.rotation = rotation;
            return c;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T c = Instantiate(original, position, rotation);
            Transform t = c is GameObject ? ((GameObject)(Object)c).transform : ((Component)(Object)c).transform;
            t.SetParent(parent, true);
            return c;
        }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (t == typeof(GameObject)) return go;
                foreach (var c in go.components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T && !c.destroyed) list.Add((T)(Object)c);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool persistent;
        /// <summary>True for a prefab asset loaded from Resources: it lives outside every scene and runs nothing.</summary>
        internal bool isAsset;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            if (!asset) Engine.Register(this);
        }
        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (var t in types) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now && !isAsset) Engine.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return tr;
            if (t == typeof(RectTransform))
            {
                if (!(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
            var c = (Component)Activator.CreateInstance(t, true);
            c.Attach(this);
            components.Add(c);
            if (!isAsset) Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            foreach (var c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string typeName)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == typeName) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return tr.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return tr.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return tr.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return tr.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return tr.GetComponentInParent<T>(); }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.root == go.transform && name.TrimStart('/').StartsWith(go.name + "/"))
                    {
                        var t = go.transform.Find(name.TrimStart('/').Substring(go.name.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>Calls every method of that name on this object's scripts, as a native plug-in does by name.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = Engine.FindMethod(c.GetType(), methodName);
                // A method found on no script is skipped silently, unlike Unity, whose default
                // RequireReceiver option logs an error when nothing receives the message.
                if (m == null) continue;
                Engine.Safe(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }), c);
            }
        }
        public void SendMessage(string methodName) { SendMessage(methodName, null); }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal virtual void Attach(GameObject g) { go = g; }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return go.tag == t; }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (go != null && !go.isAsset && go.activeInHierarchy) Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }

    /// <summary>Instantiate: copies a hierarchy and the serialized fields of its components.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject) return CloneTree((GameObject)original, parent, true);
            if (original is Component)
            {
                var c = (Component)original;
                var copy = CloneTree(c.gameObject, parent, true);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            if (original is ScriptableObject)
            {
                var so = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, so, new Dictionary<Object, Object>());
                so.name = original.name + "(Clone)";
                return so;
            }
            // Any other kind of object, such as a Material, comes back as the original itself,
            // unlike Unity, which returns a new copy.
            return original;
        }

        static GameObject CloneTree(GameObject src, Transform parent, bool isRoot)
        {
            var map = new Dictionary<Object, Object>();
            var newRoot = CopyObjects(src, map);
            if (isRoot) newRoot.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (pair.Key is Transform) ((Transform)pair.Value).CopyLocal((Transform)pair.Key);
                var rs = pair.Key as RectTransform;
                if (rs != null)
                {
                    var rd = (RectTransform)pair.Value;
                    rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot;
                }
            }
            if (parent != null) newRoot.transform.SetParent(parent, false);
            Engine.Instantiated(newRoot);
            return newRoot;
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.activeSelfFlag = src.activeSelfFlag;
            map[src] = dst;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform)
                {
                    if (c is RectTransform) dst.tr.ReplaceWith(new RectTransform());
                    nc = dst.tr;
                }
                else
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.Attach(dst);
                    dst.components.Add(nc);
                    if (c is Behaviour) ((Behaviour)nc).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyObjects(child.gameObject, map);
                cc.transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] SerializedFields(Type t)
        {
            FieldInfo[] r;
            if (fieldCache.TryGetValue(t, out r)) return r;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
            {
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || f.Name.Contains("<")) continue;
                    // Private fields without SerializeField are still copied for classes declared
                    // in this assembly, which Unity's rule for script fields does not do.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && x.Assembly != typeof(Object).Assembly) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) continue;
                    list.Add(f);
                }
            }
            r = list.ToArray();
            fieldCache[t] = r;
            return r;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object)
            {
                Object o;
                return map.TryGetValue((Object)v, out o) ? o : v;
            }
            // Structs are returned as they are, so an object reference held inside a struct still
            // points at the original hierarchy, unlike Unity, which remaps references inside
            // serializable structs too.
            if (v is string || type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
            if (v is Array)
            {
                var a = (Array)v;
                var et = type.GetElementType() ?? typeof(object);
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var nl = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var e in (System.Collections.IList)v) nl.Add(CopyValue(e, et, map));
                return nl;
            }
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).CloneEmpty();
            if (type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                var n = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, n, map);
                return n;
            }
            // A class without Serializable is shared, so the original and the clone hold the same
            // instance, unlike Unity, which does not serialize such a field and leaves the clone
            // with its initial value.
            return v;
        }
    }
}
