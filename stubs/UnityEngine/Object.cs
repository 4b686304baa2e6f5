// Stand-in for the Unity engine (UnityEngine): objects, components, the hierarchy and Instantiate.
// Not the engine: only the members that the game's scripts call, doing the plain work they need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal readonly int id = ++s_nextId;
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.kept = true;
        }

        /// <summary>Copies a GameObject (or a component's GameObject) with its children and components.
        /// References inside the copied tree point at the copy; an active copy wakes at once.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            EngineHost.roots.Add(copy);
            if (copy.activeInHierarchy && !EngineHost.building)
                EngineHost.Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), false) { activeSelfField = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (s is RectTransform rs) ((RectTransform)t).anchoredPosition = rs.anchoredPosition;
            if (parent != null) { t.parentField = parent; parent.children.Add(t); }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = copy.AddComponent(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in s.children)
                CloneTree(child.gameObject, t, map);
            return copy;
        }

        // Copies what Unity serializes: a script's public and [SerializeField] fields, an engine
        // component's whole state, and Behaviour.enabled.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool awakened, kept, isAsset, live;
        string m_name;

        public Transform transform { get; }
        public override string name { get => m_name; set => m_name = value; }

        public GameObject(string name) : this(name, typeof(Transform), true) { }

        /// <summary>A UI object is made with typeof(RectTransform), as in Unity.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool isRoot)
        {
            m_name = name;
            transform = (Transform)AddComponent(transformType);
            if (isRoot) EngineHost.roots.Add(this);
        }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && !isAsset && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (EngineHost.building) return;
            if (!was && activeInHierarchy) EngineHost.Activate(this);
            else if (was && !activeInHierarchy) EngineHost.Deactivate(this);
        }

        /// <summary>An active object by its path from the scene's roots ("/Canvas/MoneyPanel").</summary>
        public static GameObject Find(string path)
        {
            Transform found = Transform.FindPath(EngineHost.roots.ConvertAll(g => g.transform), path.TrimStart('/'));
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent => parentField;
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Rotate(parent.rotation.z, Vector3.Scale(parent.lossyScale, localPosition));
            set => localPosition = parent == null ? value : Vector3.Unscale(Rotate(-parent.rotation.z, value - parent.position), parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : Quaternion.Euler(parent.rotation.euler + localRotation.euler);
            set => localRotation = parent == null ? value : Quaternion.Euler(value.euler - parent.rotation.euler);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        static Vector3 Rotate(float degrees, Vector3 v)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : Rotate(rotation.z, translation);

        public void Rotate(float x, float y, float z) => localRotation = Quaternion.Euler(localRotation.euler + new Vector3(x, y, z));

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            if (parent != null) parent.children.Remove(this); else EngineHost.roots.Remove(gameObject);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this); else EngineHost.roots.Add(gameObject);
            position = world;
            rotation = worldRotation;
        }

        /// <summary>Finds a child by name or by a path ("a/b"); a leading "/" starts from the scene's roots.
        /// Inactive objects are found too.</summary>
        public Transform Find(string path) => path.StartsWith("/")
            ? FindPath(EngineHost.roots.ConvertAll(g => g.transform), path.Substring(1)) : FindPath(children, path);

        internal static Transform FindPath(IEnumerable<Transform> level, string path)
        {
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                found = null;
                foreach (Transform t in level)
                    if (t.name == part && !t.destroyed) { found = t; break; }
                if (found == null) return null;
                level = found.children;
            }
            return found;
        }

        public Transform FindChild(string path) => Find(path);
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
