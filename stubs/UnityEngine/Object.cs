// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with Unity's lifecycle (Awake, OnEnable, Start, OnDisable,
// OnDestroy), Instantiate that clones a whole hierarchy, deferred Destroy, and the
// serializer's defaults. The frame loop that drives them is in UnityHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Object
    {
        internal bool _destroyed;
        [NonSerialized] string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Plain reference equality in this stub, so a destroyed object's Equals(null) gives false,
        /// whereas Unity's Equals treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name here, whereas Unity's ToString adds the type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, (position, rotation));

        public static void Destroy(Object obj)
        {
            if (obj) UnityHost.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Only MonoBehaviours registered with the host are searched, so asking for GameObjects,
        /// Transforms, colliders or other non-behaviour types gives an empty array in this stub,
        /// whereas Unity finds every active loaded object of the type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            UnityHost.behaviours.OfType<T>().Where(b => (b as Component)?.gameObject.activeInHierarchy ?? true).ToArray();

        static T Clone<T>(T original, Transform parent, bool worldStays, (Vector3, Quaternion)? placement) where T : Object
        {
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) Serialization.CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            if (parent) clone.transform.SetParent(parent, worldStays);
            if (placement is var (position, rotation))
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            if (clone.activeInHierarchy) UnityHost.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { layer = source.layer };
            go._activeSelf = source._activeSelf;
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = c is Transform && c.GetType() == go.transform.GetType() ? go.transform : go.Attach(c.GetType(), false);
                map[c] = copy;
                if (copy is Behaviour b) b._enabled = ((Behaviour)c)._enabled;
            }
            foreach (var child in source.transform._children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool _activeSelf = true;
        public int layer;

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform), false);
            if (register) UnityHost.sceneObjects?.Add(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was && !activeInHierarchy) UnityHost.Deactivate(this);
            if (!was && activeInHierarchy) UnityHost.Activate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
                foreach (var c in components)
                    if (c is T t) return t;
            foreach (var child in transform._children)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)Attach(typeof(T), true);

        internal Component Attach(Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serialization.FillDefaults(c);
            if (c is Transform t && transform != null)
            {
                // A RectTransform takes the place of the plain Transform, as Unity does for UI objects.
                t.TakeOver(transform);
                components[components.IndexOf(transform)] = t;
                transform = t;
            }
            else components.Add(c);
            if (c is MonoBehaviour mb) UnityHost.behaviours.Add(mb);
            if (c is Collider2D col) UnityHost.colliders.Add(col);
            if (c is Rigidbody2D rb) UnityHost.bodies.Add(rb);
            if (wake && activeInHierarchy) UnityHost.Wake(c);
            return c;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string type) : base("The object of type '" + type + "' has been destroyed but you are still trying to access it.") { }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool _enabled = true;

        // A destroyed behaviour's engine side is gone: setting enabled throws, as in Unity.
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_destroyed) throw new MissingReferenceException(GetType().Name);
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour mb)
                {
                    if (value) UnityHost.Wake(mb);
                    else UnityHost.Sleep(mb);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy && !_destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _enabledCalled, _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            UnityHost.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in UnityHost.coroutines.Where(c => c.owner == this).ToList()) c.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so);
            // Unity leaves a new ScriptableObject's name empty; this stub sets it to the type's
            // name.
            so.name = type.Name;
            return so;
        }
    }

    // What Unity's serializer does to a component's fields: fills the defaults and copies on Instantiate.
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && IsSerializable(f.FieldType))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Any value type passes here, even a struct without [Serializable], so Instantiate
            // copies such fields where Unity would leave them at their defaults; custom
            // [Serializable] classes fail this test, so they are neither filled nor copied and a
            // clone keeps what its own constructor gave, whereas Unity serializes and deep-copies
            // them.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        internal static void FillDefaults(object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(o, "");
                else if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsValueType) f.SetValue(o, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Copy(item, map));
                    return list;
                case Events.UnityEventBase e: return e.CloneFor(map);
                default: return value;
            }
        }
    }
}
