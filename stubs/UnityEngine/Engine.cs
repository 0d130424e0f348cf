// Stands in for the Unity engine's player loop: lifecycle messages, coroutines, scenes, prefabs,
// time and the log. The host (the example, the tests) registers the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame of game time at a time scale of 1.</summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static bool BuildingScene;
        internal static double Clock;
        internal static SceneManagement.Scene Active;

        static readonly List<SceneManagement.Scene> scenes = new List<SceneManagement.Scene>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int? pendingLoad;
        static AsyncOperation pendingAsync;
        static bool endPhase;

        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static void AddScene(int buildIndex, string name, Action build)
        {
            scenes.RemoveAll(s => s.buildIndex == buildIndex);
            scenes.Add(new SceneManagement.Scene { buildIndex = buildIndex, name = name });
            builders[buildIndex] = build;
        }

        /// <summary>Ends everything a run made, as if the app were closed: objects, scenes, time, sound, network.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray()) DestroyNow(go);
            Objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Prefabs.Clear();
            scenes.Clear();
            builders.Clear();
            pendingLoad = null;
            pendingAsync = null;
            Active = default(SceneManagement.Scene);
            FrameCount = 0;
            Clock = 0;
            QuitRequested = false;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            AudioListener.volume = 1;
            PlayerPrefs.Reload();
            Physics.Clear();
            PhotonNetwork.ResetCloud();
            AppodealAds.Unity.Api.Appodeal.ResetService();
        }

        /// <summary>Loads a scene at once, as the player does with the first scene of the build.</summary>
        public static void LoadScene(int buildIndex)
        {
            Load(buildIndex);
        }

        /// <summary>Makes an asset of a hierarchy built in code: no message reaches it, and Resources.Load finds it by name.</summary>
        public static void MakePrefab(GameObject root)
        {
            MarkAsset(root);
            Prefabs[root.name] = root;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            Objects.Remove(go);
            built.Remove(go);
            foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
        }

        /// <summary>The scene's root objects, in creation order.</summary>
        public static GameObject[] Roots()
        {
            return Objects.Where(go => go.transform.parent == null).ToArray();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            if (QuitRequested) return;
            FrameCount++;
            // Every frame lasts exactly Step of game time scaled by timeScale, and FixedUpdate
            // runs exactly once per frame. In Unity, deltaTime follows the real frame time, and a
            // frame may have zero or several fixed steps.
            Time.deltaTime = Step * Time.timeScale;
            Clock += Time.deltaTime;
            RunStarts();
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            // Unlike Unity, no LateUpdate follows Update, and OnEnable and OnDisable are never
            // sent.
            Broadcast("Update");
            ResumeCoroutines(false);
            endPhase = true;
            ResumeCoroutines(true);
            foreach (Object o in doomed.ToArray())
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            doomed.Clear();
            bool loaded = AdvanceLoad();
            endPhase = false;
            coroutines.RemoveAll(c => c.done);
            // A new scene is drawn only after its first frame, so its objects have had Start.
            if (loaded) Frame();
        }

        /// <summary>Leaving the app: every behaviour gets OnApplicationPause.</summary>
        public static void LeaveApp()
        {
            foreach (GameObject go in Objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && !c.destroyed) Send(c, "OnApplicationPause", true);
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
            if (BuildingScene) built.Add(go);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !doomed.Contains(obj)) doomed.Add(obj);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            // The object goes without the OnDestroy message that Unity would send.
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            Objects.Remove(go);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        internal static void WakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) WakeTree(child.gameObject);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in Objects.ToArray())
                    foreach (Component c in go.components.ToArray())
                        if (c.awoken && !c.started && !c.destroyed && go.activeInHierarchy)
                        {
                            c.started = true;
                            any = true;
                            Send(c, "Start");
                        }
            }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in Objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.started && !c.destroyed && go.activeInHierarchy) Send(c, message);
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Message(c.GetType(), message);
            if (m == null) return;
            Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        /// <summary>A script's exception, written with its stack to stderr as the engine's console shows it.</summary>
        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            messages[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && c.routine == routine) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = Clock + w.seconds;
            // Any other yielded object waits one frame. That includes a Coroutine, which in Unity
            // makes the caller wait until that coroutine has ended.
            c.readyFrame = c.wait is WaitForEndOfFrame && !endPhase ? FrameCount : FrameCount + 1;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                // A coroutine stops with its object, and when the object is deactivated.
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (c.wait is WaitForSeconds ? Clock + 1e-6 < c.resumeAt
                    : c.wait is AsyncOperation op ? !op.isDone
                    : FrameCount < c.readyFrame)
                    continue;
                Advance(c);
            }
        }

        internal static void RequestLoad(string name)
        {
            pendingLoad = scenes.First(s => s.name == name).buildIndex;
        }

        internal static AsyncOperation RequestLoadAsync(int buildIndex)
        {
            pendingAsync = new AsyncOperation { target = buildIndex };
            return pendingAsync;
        }

        static bool AdvanceLoad()
        {
            bool loaded = pendingLoad.HasValue;
            if (pendingAsync != null)
            {
                // The progress rises over a few frames, then the scene switches.
                if (pendingAsync.progress < 0.9f || !pendingAsync.allowSceneActivation)
                {
                    // Progress does not follow real loading as in Unity. It rises to 0.3, 0.6 and
                    // 0.9 at the ends of three frames, and the switch comes at the end of the
                    // fourth.
                    pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
                }
                else
                {
                    AsyncOperation op = pendingAsync;
                    pendingAsync = null;
                    Load(op.target);
                    op.progress = 1f;
                    op.isDone = true;
                    loaded = true;
                }
            }
            if (pendingLoad.HasValue)
            {
                int index = pendingLoad.Value;
                pendingLoad = null;
                Load(index);
            }
            return loaded;
        }

        static void Load(int buildIndex)
        {
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Active = scenes.First(s => s.buildIndex == buildIndex);
            built.Clear();
            BuildingScene = true;
            try
            {
                builders[buildIndex]();
            }
            finally
            {
                BuildingScene = false;
            }
            // Awake was held back while the scene was built, as when the engine reads a scene file.
            foreach (GameObject go in built.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Wake(c);
            built.Clear();
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> prepare)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            root.transform.localPos = position;
            root.transform.localRot = rotation;
            prepare?.Invoke(root);
            if (!BuildingScene && root.activeInHierarchy) WakeTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPos = src.transform.localPos;
            go.transform.localRot = src.transform.localRot;
            if (src.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            if (parent != null) go.transform.SetParentLocal(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy, false);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Every field is copied here, private and unserialized ones too. Unity's Instantiate
            // copies only serialized fields and leaves the rest as a fresh instance has them.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>A reference into the copied hierarchy points at its copy; any other stays.</summary>
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object copy)) return copy;
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Remap(item, map));
                return result;
            }
            if (value is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object target))
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            return value;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int readyFrame;
        internal double resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        internal int target;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>
        /// This draws nothing, whereas Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only hierarchies registered with Engine.MakePrefab are found, by their exact name,
            // in place of assets in Resources folders. A miss gives null, as in Unity.
            return Engine.Prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Engine.Active;
        }

        /// <summary>The switch happens at the end of this frame.</summary>
        public static void LoadScene(string sceneName)
        {
            // A name not added with AddScene throws here at once, whereas Unity logs an error and
            // loads nothing.
            Engine.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.RequestLoadAsync(sceneBuildIndex);
        }
    }
}
