// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.Events): scenes and UnityEvent.
// Scene files are not rebuilt: the host registers a builder for each scene name, and loading a scene
// destroys the objects of the one before (but those kept by DontDestroyOnLoad), runs the builder, then
// sends Awake and OnEnable to what it built.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>The root objects, active or not; those kept by DontDestroyOnLoad are listed too.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.transform.parent == null && !go.isPrefabAsset) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static string active = string.Empty;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in addition: the host registers the code that builds each scene.</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>Loads at the end of the current frame, or at once when called between frames.</summary>
        public static void LoadScene(string sceneName)
        {
            AsyncOperation op = LoadSceneAsync(sceneName);
            if (op != null && !Engine.inFrame) StepLoading();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            loading.Add(op);
            return op;
        }

        /// <summary>Run by the frame loop: a loading scene is ready (0.9) at once and switches once allowed.</summary>
        internal static void StepLoading()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loading.Remove(op);
                Switch(op.sceneName);
                op.progress = 1f;
                op.loaded = true;
            }
        }

        static void Switch(string sceneName)
        {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) Engine.DestroyNow(go);
            active = sceneName;
            Engine.loadingDepth++;
            try
            {
                builders[sceneName]();
            }
            finally
            {
                Engine.loadingDepth--;
            }
            Engine.FlushActivation();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void ResetActive()
        {
            active = string.Empty;
            loading.Clear();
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
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
