// Stand-in for the Unity engine (UnityEngine): the object model, the component lifecycle that Unity
// runs by method name, coroutines, scenes and the frame loop. It draws nothing. Unity's own names and
// signatures are kept; what Unity does not have (the Engine class and a few marked members) is the
// part the host and the tests need to play the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName; }
            set
            {
                if (this is Component c && c.go != null) c.go.name = value;
                else objectName = value;
            }
        }

        public override string ToString()
        {
            // Gives the short type name, as in "Player (GameObject)"; Unity puts the
            // namespace-qualified name in the brackets, as in "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            // Between frames the object goes at once, whereas Unity always defers a destroy until
            // after the current update loop. Code here can therefore find an object gone sooner
            // than it would in Unity.
            if (t <= 0f && !Engine.inFrame) Engine.DestroyNow(obj);
            else Engine.destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object makes its whole root survive scene loads; Unity instead logs a
            // warning for a non-root object and keeps nothing.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (Component c in go.components)
                    if (c is T found) return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                // Only components are collected, so FindObjectsOfType<GameObject>() gives an empty
                // array, while Unity returns the active GameObjects.
                foreach (Component c in go.components)
                    if (c is T found) list.Add(found);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, true, position, rotation);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keepOnLoad;
        // A prefab asset: active in itself, but outside every scene (stand-in for an asset file).
        [NonSerialized] internal bool isPrefabAsset;
        [NonSerialized] bool active = true;

        /// <summary>
        /// Any tag string and any layer number are accepted; Unity throws for a tag that is not
        /// defined and rejects layers outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.go = this;
            components.Add(t);
            transform = t;
            Engine.objects.Add(this);
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || isPrefabAsset || destroyed) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> before = Engine.ActiveSubtree(this);
            active = value;
            Engine.DispatchActivation(this, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) transform = Engine.ReplaceTransform(this, type);
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Engine.Walk(this, go =>
            {
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) list.Add(t);
            });
            return list.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && Engine.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && go.activeInHierarchy && mb.awoken)
                {
                    if (value) Engine.SendEnable(mb);
                    else Engine.SendDisable(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }

    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal bool stopped;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool loaded;

        public bool allowSceneActivation = true;
        public float progress { get; internal set; }

        public bool isDone
        {
            get { return loaded; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // A fixed 1/30 second at all times, even outside a frame; Unity measures the length of
            // each frame.
            get { return Engine.FrameTime; }
        }

        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Print("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.exceptions.Add(exception);
            string trace = exception.StackTrace ?? string.Empty;
            int cut = trace.IndexOf('\n');
            Engine.Print("Exception: " + exception.GetType().Name + ": " + exception.Message + (trace.Length > 0 ? " " + (cut > 0 ? trace.Substring(0, cut) : trace).Trim() : string.Empty));
        }

        // Draws in the editor only; there is no editor here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }

    public static class Application
    {
        /// <summary>
        /// A writable field set to "1.0"; in Unity it is a read-only property taken from the player
        /// settings.
        /// </summary>
        public static string version = "1.0";

        // The device would open a browser; the stand-in prints the address.
        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL: " + url);
        }
    }

    /// <summary>
    /// Stand-in addition, not Unity's API: what the host and the tests need to play the engine. Frames
    /// runs the frame loop, Run executes a call on the main thread (where task continuations of the
    /// game come back to), ApplicationPause sends OnApplicationPause, Reset clears the world.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Component> pendingActivation = new List<Component>();
        internal static int loadingDepth;
        internal static bool inFrame;
        internal static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int mainThread = -1;

        /// <summary>Every exception the engine caught and logged, for the tests.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Where printed lines go; standard output unless the host or a test points it elsewhere.</summary>
        public static Action<string> output = line => Console.WriteLine(line);

        internal static void Print(string line)
        {
            lock (objects) output(line);
        }

        public static void Frames(int count)
        {
            Run(() =>
            {
                for (int i = 0; i < count; i++) Frame();
            });
        }

        /// <summary>Runs the call on the main thread, then every task continuation it queued.</summary>
        public static void Run(Action action)
        {
            mainThread = Environment.CurrentManagedThreadId;
            Task task = new Task(action);
            task.RunSynchronously(scheduler);
            scheduler.Drain();
            if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
        }

        /// <summary>Runs Start on every component waiting for it, as Unity does before the next input.</summary>
        public static void RunPendingStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started || !mb.awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    any = true;
                    object result = Call(mb, "Start");
                    if (result is IEnumerator routine) StartRoutine(mb, routine);
                }
            }
        }

        public static void ApplicationPause(bool paused)
        {
            Run(() =>
            {
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
            });
        }

        /// <summary>Destroys every object, kept ones too, and sets the clock back; for the tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            routines.Clear();
            destroyQueue.Clear();
            pendingActivation.Clear();
            exceptions.Clear();
            loadingDepth = 0;
            Time.time = 0f;
            SceneManager.ResetActive();
        }

        static void Frame()
        {
            inFrame = true;
            Time.time += FrameTime;
            RunPendingStarts();
            Physics2D.StepCollisions();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "Update");
            StepRoutines(false);
            foreach (Action hook in frameHooks.ToArray()) hook();
            SceneManager.StepLoading();
            StepRoutines(true);
            inFrame = false;
            foreach (KeyValuePair<float, Object> entry in destroyQueue.ToArray())
            {
                if (entry.Key > Time.time) continue;
                destroyQueue.Remove(entry);
                if (!entry.Value.destroyed) DestroyNow(entry.Value);
            }
            scheduler.Drain();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.ToArray();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void Walk(GameObject root, Action<GameObject> visit)
        {
            visit(root);
            foreach (Transform child in root.transform.children.ToArray()) Walk(child.gameObject, visit);
        }

        internal static List<GameObject> ActiveSubtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Walk(root, go =>
            {
                if (go.activeInHierarchy) list.Add(go);
            });
            return list;
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.</summary>
        internal static void DispatchActivation(GameObject root, List<GameObject> before)
        {
            List<GameObject> after = ActiveSubtree(root);
            foreach (GameObject go in before)
            {
                if (after.Contains(go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.awoken) continue;
                    foreach (Coroutine r in routines)
                        if (r.owner == mb) r.stopped = true;
                    SendDisable(mb);
                }
            }
            foreach (GameObject go in after)
            {
                if (before.Contains(go)) continue;
                foreach (Component c in go.components.ToArray()) Activate(c);
            }
        }

        internal static void Activate(Component c)
        {
            if (loadingDepth > 0)
            {
                if (!pendingActivation.Contains(c)) pendingActivation.Add(c);
                return;
            }
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) SendEnable(mb);
        }

        internal static void SendEnable(MonoBehaviour mb)
        {
            if (mb.onEnableSent) return;
            mb.onEnableSent = true;
            Call(mb, "OnEnable");
        }

        internal static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.onEnableSent) return;
            mb.onEnableSent = false;
            Call(mb, "OnDisable");
        }

        internal static void FlushActivation()
        {
            while (pendingActivation.Count > 0)
            {
                Component c = pendingActivation[0];
                pendingActivation.RemoveAt(0);
                Activate(c);
            }
        }

        static MethodInfo Find(Type type, string name, object arg, bool withArg)
        {
            string key = type.FullName + "." + name + (withArg ? "(" + (arg == null ? "null" : arg.GetType().FullName) + ")" : "()");
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool fits = ps.Length == 0 || (withArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)));
                    if (fits)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a lifecycle or message method by name, as Unity does; exceptions are logged.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name, arg, arg != null);
            if (m == null) return null;
            return Invoke(mb, m, arg);
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name, arg, true);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            while (c.stack.Count > 0)
            {
                bool more;
                try
                {
                    more = c.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.stack.Clear();
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = c.stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = current ?? c;
                if (current is WaitForSeconds wait) c.resumeTime = Time.time + wait.seconds;
                return;
            }
            c.done = true;
            routines.Remove(c);
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.stopped || c.owner.destroyed)
                {
                    routines.Remove(c);
                    continue;
                }
                object wait = c.waitingFor;
                if (wait is WaitForEndOfFrame != endOfFrame) continue;
                bool ready;
                if (wait is WaitForSeconds) ready = Time.time >= c.resumeTime;
                else if (wait is WWW www) ready = www.WaitDone();
                else if (wait is AsyncOperation op) ready = op.isDone;
                else if (wait is Coroutine other && other != c) ready = other.done || other.stopped;
                else ready = true;
                if (ready) Advance(c);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DispatchDeactivation(go);
                Walk(go, each =>
                {
                    foreach (Component c in each.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                        c.destroyed = true;
                    }
                    each.destroyed = true;
                    objects.Remove(each);
                });
                go.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored; Unity refuses it with an error and
                // asks for the GameObject to be destroyed instead.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    SendDisable(mb);
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DispatchDeactivation(GameObject go)
        {
            Walk(go, each =>
            {
                if (!each.activeInHierarchy) return;
                foreach (Component c in each.components.ToArray())
                    if (c is MonoBehaviour mb) SendDisable(mb);
            });
        }

        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.go = go;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = t;
            }
            t.children.AddRange(old.children);
            foreach (Transform child in t.children) child.parentTransform = t;
            go.components[go.components.IndexOf(old)] = t;
            old.destroyed = true;
            return t;
        }

        /// <summary>Stand-in addition: a prefab asset, active in itself but in no scene, for Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefabAsset = true;
            return go;
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be cloned: a ScriptableObject also throws here,
            // though Unity's Instantiate copies it.
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loadingDepth++;
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            loadingDepth--;
            pendingActivation.RemoveAll(c => c.go != null && map.ContainsKey(c) == false && map.ContainsValue(c));
            foreach (GameObject each in ActiveSubtree(copy))
                foreach (Component c in each.components.ToArray()) Activate(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : string.Empty));
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            if (source.transform.GetType() != typeof(Transform)) copy.AddComponent(source.transform.GetType());
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]); references inside the copied tree point at the copies.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Other reference values are shared between original and copy, such as a button's
            // onClick event or the Entry objects in a copied EventTrigger list. A listener added
            // to the copy's button therefore also fires for the original. Unity's serializer gives
            // the copy its own instances and does not carry over listeners added at run time.
            return value;
        }

        internal sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task)
            {
                lock (queue) queue.Enqueue(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return Environment.CurrentManagedThreadId == mainThread && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queue) return queue.ToArray();
            }

            internal void Drain()
            {
                while (true)
                {
                    Task task;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        task = queue.Dequeue();
                    }
                    TryExecuteTask(task);
                    if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
                }
            }
        }
    }
}
