// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): a plain replacement that lets the game's scripts run outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        public string name;

        public int GetInstanceID() => id;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// With no delay, this destroys the object at once and calls no OnDestroy, unlike Unity,
        /// which delays destruction to the end of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
                EngineLoop.Later(t, () => Destroy(obj));
            else if (obj is GameObject g)
                g.Kill();
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // Walks up to the root and keeps it, unlike Unity, which keeps an object only when it
            // is a root or a component on a root.
            GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
            while (g.transform.parent is not null)
                g = g.transform.parent.gameObject;
            g.persistent = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

        /// <summary>Copies the whole hierarchy with its components; references inside it point at the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component from && from is not Transform)
                {
                    // Copies every instance field, private and unserialized ones too, unlike
                    // Unity, which copies only serialized fields.
                    for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                }
            }
            copy.Awaken();
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Where(c => c is not Transform))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Events.UnityEvent e)
                return new Events.UnityEvent { listeners = (List<Events.UnityAction>)Remap(e.listeners, map) };
            if (value is Delegate d && d.Target is not null)
            {
                object target = d.Target;
                if (target is Object)
                    target = Remap(target, map);
                else
                {
                    // A listener closure: a copy of it whose captured objects are the copies.
                    target = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
                    foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        f.SetValue(target, Remap(f.GetValue(target), map));
                }
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true, persistent;
        /// <summary>Set by the host before adding components: a prefab lives outside every scene.</summary>
        public bool isPrefab;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = Attach(new Transform());
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !isPrefab && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Sends no OnEnable or OnDisable, unlike Unity.
            active = value;
            Awaken();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            // As after Unity's deserialization, a script's public lists and arrays start empty, not null.
            foreach (FieldInfo f in (c is MonoBehaviour ? typeof(T) : typeof(Component)).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                if (f.GetValue(c) is null && (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
            Awaken();
            return c;
        }

        /// <summary>
        /// Matches the name only, unlike Unity's Find, which also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Awake, at once, for every behaviour of an active object that has not had it.</summary>
        internal void Awaken()
        {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken && !destroyed)
                {
                    b.awoken = true;
                    EngineLoop.behaviours.Add(b);
                    b.Call("Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Awaken();
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Kill();
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            transform.SetParent(null);
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = new Quaternion(0, 0, 0, 1);

        public Vector3 position
        {
            // Adds parent offsets only, ignoring parent rotation and scale, unlike Unity.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, unlike Unity's
        /// one-argument SetParent, which keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal bool Live => !destroyed && gameObject.activeInHierarchy;

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, args.Select(a => a.GetType()).ToArray())
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);

        public void Invoke(string methodName, float time) =>
            EngineLoop.Later(time, () => { if (Live) Call(methodName); });

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                EngineLoop.coroutines.Add((this, routine));
            return new Coroutine();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
