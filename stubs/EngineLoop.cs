// Stand-in for the Unity engine's player loop (UnityEngine): the host drives it. It sends the
// engine's messages by name (Awake, Start, Update, FixedUpdate, OnGUI, OnDestroy, ...), runs
// coroutines, Invoke and delayed Destroy, loads the scenes that the host registered, and clones
// objects for Instantiate. An exception from a script's message is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static int loading;
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static object pendingScene;

        /// <summary>Set by Application.Quit: the host ends after this frame.</summary>
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; }
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string guiClick;

        /// <summary>Forgets every object, scene and resource: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects = new List<GameObject>(); components = new List<Component>(); coroutines = new List<Coroutine>();
            invokes = new List<(MonoBehaviour, string, float)>(); destroyQueue = new List<(Object, float)>();
            loading = 0; scenes.Clear(); pendingScene = null; QuitRequested = false; ActiveScene = null;
            keysDown.Clear(); guiClick = null; Resources.registry.Clear(); Resources.cache.Clear();
            Time.timeScale = 1f; Time.time = 0f; Time.frameCount = 0;
        }

        /// <summary>The live root objects of the loaded scenes, inactive ones too.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && !o.isAsset && o.transform.parent == null).ToList();

        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        internal static void RequestLoad(object scene)
        {
            bool known = scene is int i ? scenes.ContainsKey(i) : scenes.Values.Any(s => s.name == (string)scene);
            if (known) pendingScene = scene;
            else if (scene is int index) Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + index);
            else Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
        }

        /// <summary>Loads a scene now: destroys what is not kept, then builds and wakes the new one.</summary>
        public static void LoadNow(object scene)
        {
            var entry = scene is int i ? scenes[i] : scenes.Values.First(s => s.name == (string)scene);
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Compact();
            int first = objects.Count;
            loading++;
            try { entry.build(); } finally { loading--; }
            ActiveScene = entry.name;
            Debug.Log("Loaded scene " + (scene is int n ? n + " " : "") + entry.name);
            foreach (GameObject go in objects.Skip(first).ToList())
                if (!go.isAsset && go.transform.parent == null && go.activeSelf) AwakeTree(go);
        }

        /// <summary>Runs one frame of 0.02 s × Time.timeScale; input (the host's events) comes after Start, as the event system's.</summary>
        public static void Frame(Action input = null)
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live()) if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            input?.Invoke();
            // What is made from here on has not started, so one list serves the rest of the frame.
            List<MonoBehaviour> live = Live();
            // FixedUpdate runs exactly once per frame here, before Update; Unity runs it zero or
            // more times a frame, once for each fixed time step that has passed.
            foreach (MonoBehaviour b in live) if (Running(b)) Send(b, "FixedUpdate");
            foreach (MonoBehaviour b in live) if (Running(b)) Send(b, "Update");
            StepCoroutines();
            foreach (var inv in invokes.ToList())
            {
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.due) continue;
                invokes.Remove(inv);
                Send(inv.owner, inv.method);
            }
            // Each script on an enabled camera gets two new screen-size RenderTextures as source
            // and destination; in Unity the source holds what the camera rendered.
            foreach (Camera cam in components.OfType<Camera>().ToList())
                if (!cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour b in cam.gameObject.GetComponents<MonoBehaviour>())
                        if (Running(b)) Send(b, "OnRenderImage", new RenderTexture(Screen.width, Screen.height), new RenderTexture(Screen.width, Screen.height));
            // OnGUI is sent once per frame here; Unity sends it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in live) if (Running(b)) Send(b, "OnGUI");
            guiClick = null;
            keysDown.Clear();
            // Due destroys happen here after rendering and OnGUI; Unity carries them out after the
            // Update loop and before rendering.
            foreach (var d in destroyQueue.ToList())
            {
                if (Time.time + 1e-5f < d.due) continue;
                destroyQueue.Remove(d);
                if (d.obj is GameObject g) DestroyNow(g);
                else if (d.obj is Component c && c) { if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy"); c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            if (pendingScene != null) { object s = pendingScene; pendingScene = null; LoadNow(s); }
            Compact();
        }

        static bool Running(MonoBehaviour b) => !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Live() => components.OfType<MonoBehaviour>().Where(b => !b.destroyed && !b.gameObject.isAsset).ToList();
        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Sends a message to every live script that has woken, as the engine does for application events.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Live()) if (b.awoken) Send(b, message, args);
        }

        /// <summary>Sends a message by name to the scripts on one object.</summary>
        public static void SendTo(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (b.awoken && b.enabled) Send(b, message, args);
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messageCache.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length);
                messageCache[key] = m;
            }
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, args.Take(m.GetParameters().Length).ToArray());
                // A message method that returns IEnumerator runs as a coroutine whatever its name;
                // Unity does this for Start and some event messages but not for Awake or Update.
                if (r is IEnumerator e) StartCoroutine(b, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && !b.destroyed) { b.awoken = true; Send(b, "Awake"); }
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToList()) Awake(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            // Only OnDestroy is sent here; Unity first sends OnDisable to each enabled script on
            // an active object.
            foreach (Component c in go.components.ToList()) if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            go.transform.parentField?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Time.frameCount <= co.waitFrame) continue;
                if (co.waitFor is WaitForSeconds && Time.time + 1e-5f < co.resumeAt) continue;
                if (co.waitFor is WWW www && !www.WaitFrame()) continue;
                if (co.waitFor is Coroutine inner && !inner.done) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        /// <summary>Marks a built object and its children as an asset (a prefab): it gets no messages.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            if (obj is GameObject go) MarkAsset(go);
            return obj;
        }
        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform c in go.transform.children) MarkAsset(c.gameObject);
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject copy;
            try
            {
                copy = CloneTree(src, map);
                foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            finally { loading--; }
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (loading == 0 && copy.activeInHierarchy) AwakeTree(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
                { tag = src.tag, layer = src.layer, activeField = src.activeField };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentField = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool script = typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour);
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && (f.Name == nameof(Transform.parentField) || f.Name == "children")) continue;
                    // Public fields not marked NonSerialized, and private ones with
                    // SerializeField, are copied whatever their type and even when readonly; Unity
                    // copies only fields of types it can serialize and skips readonly ones.
                    if (script && !(f.IsPublic && !f.IsNotSerialized) && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : v;
            if (v is Array a && !a.GetType().GetElementType().IsValueType)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && !v.GetType().GetGenericArguments()[0].IsValueType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list) copy.Add(Remap(x, map));
                return copy;
            }
            if (v is Array va) return va.Clone();
            // A List of value types, a Dictionary or any other plain object reaches the clone as
            // the same instance, so original and clone share it; Unity gives the clone its own
            // copy of serializable lists and classes.
            return v;
        }

        /// <summary>Host input for the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void ClickGui(string label) => guiClick = label;
    }
}
