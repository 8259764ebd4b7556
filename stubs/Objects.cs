// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour and the inspector attributes. Only what the
// game's scripts and the host use. A destroyed object equals null and tests false, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        public HideFlags hideFlags;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => EngineLoop.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => EngineLoop.Clone(original, parent, position, rotation);
        /// <summary>Destroys the object at the end of the frame, or t seconds (scaled) later.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) EngineLoop.destroyQueue.Add((obj, Time.time + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The constructor drops its argument, so the header text cannot be read back; Unity keeps it
    /// in the attribute's public header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// Both limits are dropped here; Unity keeps them in the attribute's public min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type passed in is dropped, so it cannot be read back; Unity adds the required component
    /// when a script with this attribute is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, keepOnLoad, isAsset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
            EngineLoop.objects.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            EngineLoop.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (!isAsset && EngineLoop.loading == 0 && activeInHierarchy) EngineLoop.Awake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        /// <summary>Depth first, on active objects only, as the engine does.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too; Unity's GetComponentInParent skips inactive
            // parents unless includeInactive is true.
            for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            if (value && !isAsset && EngineLoop.loading == 0 && activeInHierarchy) EngineLoop.AwakeTree(this);
        }
        public bool CompareTag(string t) => tag == t;

        /// <summary>The first active object with that tag, in creation order.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted, and one that no object carries gives null; Unity throws
            // for a tag not defined in its tag list.
            foreach (GameObject go in EngineLoop.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it runs no OnEnable or OnDisable, unlike Unity's enabled
        /// property, which does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        /// <summary>Calls the named method after time seconds (scaled).</summary>
        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Transform parent { get => parentField; set => SetParent(value); }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            // Only position and rotation are restored, and the local scale is kept as it was;
            // Unity also keeps the world scale as far as it can.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// An object without a parent gives 0 here; Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        /// <summary>Finds a child by name or by a path of names, inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);
        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPos);
            set
            {
                if (parentField == null) { localPos = value; return; }
                Vector3 s = parentField.lossyScale, l = Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
                localPos = new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
            }
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int waitFrame;
        internal bool done;
    }
}
