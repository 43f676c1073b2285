// Stand-in for the Unity engine's player loop: object registry, Instantiate and Destroy, the
// messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnLevelWasLoaded), Invoke,
// coroutines, scene loading and input. Not Unity. Engine is the host's side: the player and the
// tests register scenes, mark prefabs, run frames and press keys, taps and buttons through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        class Invocation { public MonoBehaviour target; public string method; public float due; }
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static string pendingScene;
        static int frame;
        internal static Scene activeScene;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool tapped;
        internal static Vector3 tapPosition;

        /// <summary>Registers a scene; its build index is the registration order.</summary>
        public static void RegisterScene(string name, Action builder) {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            sceneBuilders[name] = builder;
        }

        /// <summary>Loads the scene the program starts with (no OnLevelWasLoaded).</summary>
        public static void LoadFirstScene(string name) { Load(name, false); }

        /// <summary>Marks a hierarchy built by a scene builder as a prefab asset: no messages, not found, only its copies live.</summary>
        public static void MarkPrefab(GameObject root) { root.asset = true; }

        public static void PressKey(KeyCode key) { keys.Add(key); }
        public static void Tap(float x, float y) { tapped = true; tapPosition = new Vector3(x, y, 0); }

        /// <summary>Presses the n-th active GameObject of that name (1-based) when its Button is interactable.</summary>
        public static bool Click(string name, int n = 1) {
            GameObject go = LiveObjects().Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            UI.Button button = go ? go.GetComponent<UI.Button>() : null;
            if (!button || !button.interactable || !button.enabled) return false;
            button.onClick.Invoke();
            return true;
        }

        public static List<GameObject> Objects { get { return LiveObjects(); } }

        public static void Run(float seconds, float step = 1f / 60f) {
            for (int i = 0, frames = (int) Math.Round(seconds / step); i < frames; i++) Frame(step);
        }

        /// <summary>
        /// Runs FixedUpdate and Physics2D.Step exactly once per call, using the frame's scaled
        /// delta. Unity instead runs them on a fixed timestep, zero or more times per frame.
        /// </summary>
        public static void Frame(float step = 1f / 60f) {
            frame++;
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            objects.RemoveAll(g => g.destroyed);
            foreach (MonoBehaviour b in Behaviours()) {
                if (!b.started && Alive(b)) {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Alive(b)) Send(b, "FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Alive(b)) Send(b, "Update");
            foreach (Invocation due in invocations.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList()) {
                invocations.Remove(due);
                if (!due.target.destroyed) Call(due.target, due.method);
            }
            foreach (Routine r in routines.Where(r => r.frame < frame).ToList()) {
                // Each coroutine moves one step per frame whatever it yielded, so a yielded
                // WaitForSeconds or nested coroutine waits only one frame here. Unity waits for
                // the time to pass or for the nested coroutine to end.
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !Advance(r)) routines.Remove(r);
            }
            if (pendingScene != null) {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene, true);
            }
            keys.Clear();
            tapped = false;
        }

        /// <summary>Ends every object, invocation and coroutine and sets the clock back, as a new start of the program.</summary>
        public static void Reset() {
            foreach (GameObject go in objects.ToList()) Destroy(go);
            objects.Clear();
            invocations.Clear();
            routines.Clear();
            Physics2D.Clear();
            pendingScene = null;
            activeScene = default(Scene);
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            keys.Clear();
            tapped = false;
        }

        internal static void RequestLoad(string name) {
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pendingScene = name;
        }

        static void Load(string name, bool notify) {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.persistent && !go.asset) Destroy(go);
            activeScene = new Scene(name, sceneOrder.IndexOf(name));
            building = true;
            try {
                sceneBuilders[name]();
            } finally {
                building = false;
            }
            for (int i = 0; i < objects.Count; i++) Activate(objects[i], true);
            if (notify) {
                foreach (MonoBehaviour b in Behaviours()) if (Alive(b)) Send(b, "OnLevelWasLoaded", activeScene.buildIndex);
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> LiveObjects() {
            return objects.Where(g => !g.destroyed && !g.IsAsset).ToList();
        }

        static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour b && b.awoken && b.enabled) list.Add(b);
            }
            return list;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static bool Live(GameObject go) { return !building && !go.destroyed && !go.IsAsset && go.activeInHierarchy; }

        /// <summary>Awake (once) and OnEnable for an object that has become active; onlyNew skips ones already awake.</summary>
        static void Activate(GameObject go, bool onlyNew) {
            if (!Live(go)) return;
            foreach (Component c in go.components.ToList()) {
                if (!(c is MonoBehaviour b) || c.destroyed || (onlyNew && b.awoken)) continue;
                if (!b.awoken) {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (Alive(b)) Send(b, "OnEnable");
            }
        }

        internal static void Added(Component c) {
            if (c is MonoBehaviour && Live(c.gameObject)) {
                c.awoken = true;
                Send(c, "Awake");
                if (Alive((MonoBehaviour) c)) Send(c, "OnEnable");
            }
        }

        static List<GameObject> Subtree(GameObject root) {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            return list;
        }

        internal static void SetActive(GameObject go, bool value) {
            if (go.active == value) return;
            List<GameObject> subtree = Subtree(go);
            bool[] was = subtree.Select(g => g.activeInHierarchy).ToArray();
            go.active = value;
            if (building || go.IsAsset) return;
            for (int i = 0; i < subtree.Count; i++) {
                bool now = subtree[i].activeInHierarchy;
                if (now && !was[i]) {
                    Activate(subtree[i], false);
                } else if (!now && was[i]) {
                    foreach (Component c in subtree[i].components.ToList())
                        if (c is MonoBehaviour b && b.awoken && b.enabled && !b.destroyed) Send(b, "OnDisable");
                }
            }
            if (!value) routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Destruction is immediate here: the object compares equal to null at once and gets no
        /// OnDisable or OnDestroy. Unity defers destruction to the end of the frame and sends those
        /// messages.
        /// </summary>
        internal static void Destroy(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
            } else if (obj is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }

        internal static Object Clone(Object original) {
            GameObject source = original as GameObject ?? ((Component) original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> sources = Subtree(source);
            foreach (GameObject go in sources) {
                GameObject copy = new GameObject(go.name, false) { tag = go.tag, active = go.active };
                map[go] = copy;
                foreach (Component c in go.components) map[c] = (Component) Activator.CreateInstance(c.GetType(), true);
            }
            foreach (GameObject go in sources) {
                foreach (Component c in go.components) {
                    Component copy = (Component) map[c];
                    CopyFields(c, copy, map);
                    ((GameObject) map[go]).Attach(copy);
                }
            }
            GameObject root = (GameObject) map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentTransform = null;
            root.transform.localPosition = source.transform.position;
            foreach (GameObject go in Subtree(root)) Activate(go, true);
            return map[original];
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (IsEngineType(t) || IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map) {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // A copied UnityEvent starts with no listeners here, whereas Unity's Instantiate
            // copies its persistent listeners.
            if (value is UnityEventBase) return Activator.CreateInstance(value.GetType(), true);
            if (value is Array array) {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                IList copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference, such as a [Serializable] class instance or a list item of one,
            // is shared between original and copy here. Unity copies serialized class fields by
            // value.
            return value;
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static bool IsSerialized(FieldInfo f) {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        /// <summary>As Unity's serializer: no serialized list, array, string, UnityEvent or [Serializable] class field stays null.</summary>
        internal static void FillSerializedDefaults(object target) {
            for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) {
                        f.SetValue(target, string.Empty);
                    } else if (ft.IsArray) {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    } else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        || (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
                        || (ft.IsClass && ft.IsSerializable && ft.Assembly == typeof(Engine).Assembly && !typeof(Object).IsAssignableFrom(ft)
                            && ft.GetConstructor(Type.EmptyTypes) != null)) {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount) {
            if (methods.TryGetValue((type, name, parameterCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            }
            return methods[(type, name, parameterCount)] = found;
        }

        internal static void Send(Component target, string message, params object[] args) {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null) return;
            try {
                method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        static void Call(MonoBehaviour target, string method) {
            if (FindMethod(target.GetType(), method, 0) == null) {
                Debug.Log("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            Send(target, method);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) {
            invocations.Add(new Invocation { target = target, method = method, due = Time.time + delay });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
            Routine r = new Routine { owner = owner, steps = steps, frame = frame };
            if (Advance(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Advance(Routine r) {
            try {
                return r.steps.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                return false;
            }
        }
    }
}
