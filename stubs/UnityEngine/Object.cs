// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, ScriptableObject). Not Unity: a plain single-threaded host for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && IsNull(this); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T) Engine.Clone(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the whole root hierarchy persistent even when called on a child. Unity keeps
            // only root GameObjects and ignores a child with a warning.
            if (go) go.transform.root.gameObject.persistent = true;
        }
        public static T FindObjectOfType<T>() where T : Object {
            foreach (GameObject go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (Component c in go.components)
                    if (c is T found && (!(c is Behaviour b) || b.enabled)) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, persistent;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object") : this(name, true) { }
        internal GameObject(string name, bool withTransform) {
            this.name = name;
            if (withTransform) AddComponent<Transform>();
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return transform.root.gameObject.asset; } }

        public void SetActive(bool value) { Engine.SetActive(this, value); }
        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component) Activator.CreateInstance(type, true);
            Engine.FillSerializedDefaults(c);
            Attach(c);
            Engine.Added(c);
            return c;
        }
        internal void Attach(Component c) {
            c.gameObject = this;
            if (c is Transform t) {
                if (transform != null) {
                    t.Take(transform);
                    components.Remove(transform);
                }
                transform = t;
                components.Insert(0, t);
            } else {
                components.Add(c);
            }
        }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(string type) {
            return components.Find(c => c.GetType().Name == type);
        }
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() {
            List<T> result = new List<T>();
            Collect(result);
            return result.ToArray();
        }
        void Collect<T>(List<T> result) {
            foreach (Component c in components) if (c is T t) result.Add(t);
            foreach (Transform child in transform.children)
                if (child.gameObject.active) child.gameObject.Collect(result);
        }

        public static GameObject Find(string name) {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string value) { return gameObject.CompareTag(value); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour && awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine((IEnumerator) Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject {
            // The new instance gets no Awake or OnEnable here, unlike in Unity.
            T instance = (T) Activator.CreateInstance(typeof(T), true);
            Engine.FillSerializedDefaults(instance);
            return instance;
        }
    }

    public class Transform : Component {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;

        public Vector3 position {
            // Adds only the parent's world position, ignoring its rotation and scale, and
            // eulerAngles stays local. In Unity, position and eulerAngles apply the parent's full
            // transform.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        internal void Take(Transform old) {
            localPosition = old.localPosition;
            eulerAngles = old.eulerAngles;
            localScale = old.localScale;
            children = old.children;
            parentTransform = old.parentTransform;
            foreach (Transform child in children) child.parentTransform = this;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        /// <summary>
        /// The type is ignored, so AddComponent adds no required component here, whereas Unity adds
        /// it first.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute {
        public string fileName;
    }
}
