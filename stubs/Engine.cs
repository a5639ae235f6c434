// Plain stand-in for the Unity engine's object model and player loop (objects, hierarchy, lifecycle, coroutines, invokes, scenes), run by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Returns the name alone, while Unity's Object.ToString also appends the object's type in
        /// parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The keep mark goes on the root of the given object's hierarchy, so a child works too,
        /// while Unity applies DontDestroyOnLoad only to root objects and just warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// The search looks only through components, so FindObjectsOfType&lt;GameObject&gt;() gives
        /// an empty array here, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab, keep, selfActive = true;
        [NonSerialized] Transform myTransform;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag not defined in the project is
        /// assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => myTransform;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects that are not UI.
            myTransform = new RectTransform();
            Attach(myTransform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.EmptyLists(c);
            if (c is Behaviour b) Engine.behaviours.Add(b);
        }

        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (c is Behaviour b) Engine.Sync(b);
            return c;
        }

        IEnumerable<Component> Alive => components.Where(c => !c.destroyed);
        public T GetComponent<T>() => Alive.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Alive.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree(includeInactive))
                    yield return g;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>
        /// Inactive parents are searched as well, while Unity's parameterless GetComponentInParent
        /// skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>Calls the named method on every script of this object, as the engine delivers collisions, triggers and animation events.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A missing receiver passes silently and inactive objects still get the call, while
            // Unity's default options log an error when no script has the method and skip inactive
            // objects.
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, live, started;
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; Engine.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// On an inactive object the routine never runs and a Coroutine is still returned, while
        /// Unity logs an error instead of starting it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.owner == this && c.routine == routine);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int steppedFrame;
    }

    /// <summary>
    /// Only isDone exists here, while Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// The host's side of the stand-in: it builds scenes, keeps prefabs and steps frames. Each frame: time,
    /// Awake/OnEnable/Start, FixedUpdate, body and agent movement, Update, coroutines, invokes, LateUpdate,
    /// destroys, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        static int building;

        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static bool HasQuit { get; internal set; }

        /// <summary>Clears the whole world and the engine's static state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null; pendingLoad = null; building = 0; Errors.Clear(); HasQuit = false;
            Time.Reset(); Input.Reset(); SceneManager.Reset(); PlayerPrefs.Reset(); Settings.Reset();
        }

        /// <summary>Builds objects as a scene does: fields are set before any Awake or OnEnable runs.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (Behaviour b in behaviours.ToList()) Sync(b);
        }

        /// <summary>Keeps an object outside the scene as a prefab: no Awake, no Update; Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            go.keep = true;
            SyncTree(go);
            return go;
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (GameObject g in go.Tree(true).ToList())
                foreach (Behaviour b in g.GetComponents<Behaviour>()) Sync(b);
            if (!go.activeInHierarchy)
                foreach (GameObject g in go.Tree(true))
                    coroutines.RemoveAll(c => c.owner.go == g);
        }

        internal static void Sync(Behaviour b)
        {
            if (building > 0 || b.destroyed) return;
            if (!b.awoken && b.go.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
            }
            bool live = b.enabled && b.go.activeInHierarchy && !b.destroyed;
            if (live == b.live) return;
            b.live = live;
            Call(b, live ? "OnEnable" : "OnDisable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The method declared on the most derived class, whatever its access.</summary>
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(Object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Console.Error.WriteLine(b.GetType().Name + "." + name + ": " + e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (!owner.go.activeInHierarchy) return c;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Errors.Add(e); Console.Error.WriteLine(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            if (c.steppedFrame >= Time.frameCount) return false;
            switch (c.routine.Current)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return !coroutines.Contains(other);
                default: return true;
            }
        }

        static List<Behaviour> Live => behaviours.Where(b => b.live).ToList();

        static void Each(string name, Func<Behaviour, bool> when)
        {
            foreach (Behaviour b in Live)
                if (b.live && when(b)) Call(b, name);
        }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Step(float dt = 0.02f)
        {
            Time.Advance(dt);
            Each("Start", b => !b.started && (b.started = true));
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per Step and sees the frame's Time.deltaTime,
                // while Unity runs it zero or more times per frame at the fixed step and reports
                // fixedDeltaTime as deltaTime inside it.
                Each("FixedUpdate", b => b.started);
                foreach (GameObject g in objects.Where(o => o.activeInHierarchy).ToList())
                    foreach (ISimulated s in g.GetComponents<ISimulated>()) s.Simulate(Time.deltaTime);
            }
            Each("Update", b => b.started);
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && !c.owner.destroyed && Ready(c)) Advance(c);
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
            Each("LateUpdate", b => b.started);
            Input.EndFrame();
            DestroyQueued();
            if (pendingScene != null) LoadPending();
        }

        /// <summary>Runs frames for the given scaled seconds.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds; t += dt) Step(dt);
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 5000, float dt = 0.02f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Step(dt);
            return condition();
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g)
                {
                    g.transform.SetParent(null, true);
                    foreach (GameObject d in g.Tree(true).ToList()) Kill(d);
                }
                else if (o is Component c) Kill(c);
                else o.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToList()) Kill(c);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        static void LoadPending()
        {
            string scene = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
                Object.Destroy(g);
            DestroyQueued();
            SceneManager.active = scene;
            if (op != null) op.isDone = true;
            Build(() => SceneManager.Loaded(scene));
        }

        internal static void Quit()
        {
            Each("OnApplicationQuit", b => true);
            HasQuit = true;
        }

        /// <summary>The engine serializes a script's public lists and arrays: they start empty, never null.</summary>
        internal static void EmptyLists(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && typeof(IList).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { building--; }
            if (building == 0) SyncTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.prefab || source.transform.parent == null ? source.name + "(Clone)" : source.name)
            {
                tag = source.tag,
                layer = source.layer,
                selfActive = source.selfActive
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(clone);
                    map[c] = clone;
                }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Every field without NonSerialized is copied, private ones included, and a Dictionary or
        /// other object that is not an array, a generic list or a Serializable class keeps the
        /// original's reference, while Unity's Instantiate copies only serialized fields, so
        /// private fields without SerializeField keep their defaults.
        /// </summary>
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && !(value is string) && !(value is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }

    internal interface ISimulated
    {
        void Simulate(float dt);
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity lets scripts change it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.pendingScene = sceneName;
            return Engine.pendingLoad = new AsyncOperation();
        }

        /// <summary>
        /// The mode is always Single and no load call takes a mode, while Unity can also load
        /// scenes additively.
        /// </summary>
        internal static void Loaded(string scene) => sceneLoaded?.Invoke(new Scene { name = scene }, LoadSceneMode.Single);

        internal static void Reset()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        [NonSerialized] UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        [NonSerialized] UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}
