// The host of the engine stand-in: runs frames, scenes, prefabs and input for the player and the tests (no Unity counterpart).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static string ResourcesPath = "Resources";
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStub", "Persistent");
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static SystemLanguage SystemLanguage =
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool Quiet;
        public static bool QuitRequested;
        /// Runs after FixedUpdate in each physics step: the player's physics messages (OnCollisionStay, OnTriggerStay).
        public static Action FixedStep;
        /// The touches on the screen during this frame (Input.touches).
        public static Touch[] Touches = new Touch[0];
        static Touch[] nextTouches = new Touch[0];
        static int seed;

        public static int Seed
        {
            get => seed;
            set { seed = value; UnityEngine.Random.rng = new System.Random(value); }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly List<MonoBehaviour> built = new List<MonoBehaviour>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static int building, suspended, assetMode;
        static double fixedClock;
        static (string name, LoadSceneMode mode, AsyncOperation operation)? pendingLoad;
        internal static string ActiveScene = "";
        internal static HashSet<KeyCode> Keys = new HashSet<KeyCode>(), PreviousKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

        internal static bool AssetMode => assetMode > 0;
        internal static IEnumerable<GameObject> LiveObjects => objects.Where(go => !go.destroyed);

        /// All live root objects, those kept by DontDestroyOnLoad included.
        public static IEnumerable<GameObject> SceneObjects => LiveObjects.Where(go => go.transform.parent is null);

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        /// What the engine sends when the application quits: OnApplicationQuit to the live scripts, then their OnDisable and OnDestroy.
        public static void Quit()
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.onEnableCalled && !mb.destroyed) Messages.Call(mb, "OnApplicationQuit");
            foreach (var go in SceneObjects.ToArray()) DestroyNow(go);
        }

        public static void Frame()
        {
            Time.Advance();
            (PreviousKeys, Keys, nextKeys) = (Keys, nextKeys, new HashSet<KeyCode>());
            (Touches, nextTouches) = (nextTouches, new Touch[0]);
            if (pendingLoad is var (name, mode, operation)) { pendingLoad = null; Load(name, mode, operation); }
            foreach (var mb in Behaviours.ToArray())
                if (mb.onEnableCalled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    if (Messages.Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
            {
                Time.inFixedUpdate = true;
                Broadcast("FixedUpdate");
                FixedStep?.Invoke();
                Time.inFixedUpdate = false;
            }
            Broadcast("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Due) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var i in Invocations.ToArray())
            {
                if (!Invocations.Contains(i) || Time.now < i.due) continue;
                if (i.rate > 0f && i.target) i.due += i.rate;
                else Invocations.Remove(i);
                if (i.target) Messages.Call(i.target, i.method);
            }
            Broadcast("LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.due <= Time.now) { destroys.Remove(d); DestroyNow(d.target); }
            objects.RemoveAll(go => go.destroyed);
            Behaviours.RemoveAll(mb => mb.destroyed);
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.started && mb.onEnableCalled && !mb.destroyed) Messages.Call(mb, message);
        }

        /// Calls a message (e.g. OnCollisionEnter with a Collision) on every enabled script of an active object.
        public static void SendMessageTo(GameObject target, string message, object arg)
        {
            if (!target || !target.activeInHierarchy) return;
            // Disabled scripts get no message here, while Unity still sends collision and trigger
            // messages such as OnCollisionEnter to disabled scripts on an active object.
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToArray())
                if (mb.enabled && !mb.destroyed) Messages.Call(mb, message, arg);
        }

        /// Holds a key down during the next frame only.
        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        /// Puts these touches on the screen during the next frame only.
        public static void PutTouches(params Touch[] touches) => nextTouches = touches;

        /// While building, new components get no Awake/OnEnable; EndBuild runs them in creation order.
        public static void BeginBuild() => building++;

        public static void EndBuild()
        {
            if (--building > 0) return;
            var list = built.ToArray();
            built.Clear();
            foreach (var mb in list) mb.Sync();
        }

        /// Loads a scene at once (the boot scene); SceneManager loads at the start of the next frame.
        public static void LoadScene(string name)
        {
            if (RequestLoad(name, LoadSceneMode.Single) is null) return;
            var (n, mode, operation) = pendingLoad.Value;
            pendingLoad = null;
            Load(n, mode, operation);
        }

        /// Destroys every object and clears the stand-in's state so that a new game can start in this process.
        public static void Reset()
        {
            pendingLoad = null;
            foreach (var go in SceneObjects.ToArray()) DestroyNow(go);
            objects.Clear();
            Behaviours.Clear();
            Invocations.Clear();
            coroutines.Clear();
            destroys.Clear();
            built.Clear();
            prefabCache.Clear();
            building = suspended = assetMode = 0;
            fixedClock = 0;
            ActiveScene = "";
            Keys.Clear();
            PreviousKeys.Clear();
            nextKeys.Clear();
            Touches = nextTouches = new Touch[0];
            QuitRequested = false;
            Seed = seed;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
        }

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            pendingLoad = (name, mode, operation);
            return operation;
        }

        static void Load(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var go in SceneObjects.Where(go => !go.keep).ToArray()) DestroyNow(go);
            ActiveScene = name;
            BeginBuild();
            try { Scenes[name](); }
            finally { EndBuild(); }
            SceneManager.RaiseLoaded(new Scene(name), mode);
            operation.isDone = true;
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabCache.TryGetValue(path, out var prefab)) return prefab;
            if (!Prefabs.TryGetValue(path, out var build)) return null;
            assetMode++;
            try { prefab = build(); }
            finally { assetMode--; }
            return prefabCache[path] = prefab;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Wake(MonoBehaviour mb)
        {
            if (suspended > 0 || mb.gameObject.asset) return;
            if (building > 0) built.Add(mb);
            else mb.Sync();
        }

        internal static void SyncTree(GameObject root)
        {
            if (root.asset) return;
            foreach (var mb in root.Descendants(true).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray()) Wake(mb);
        }

        /// Holds back Awake/OnEnable while a clone is put together.
        internal static IDisposable Suspend()
        {
            suspended++;
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            public void Dispose() => suspended--;
        }

        internal static Coroutine Run(Coroutine c)
        {
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == owner) c.done = true;
        }

        internal static void ScheduleDestroy(Object target, float t)
        {
            if (target) destroys.Add((target, Time.now + t));
        }

        // OnDisable then OnDestroy on the object's scripts (the whole hierarchy for a GameObject), then it is null.
        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var gameObjects = target is GameObject root ? root.Descendants(true).ToArray() : new GameObject[0];
            var components = target is Component single ? new[] { single } : gameObjects.SelectMany(go => go.components).ToArray();
            var scripts = components.OfType<MonoBehaviour>().ToArray();
            foreach (var mb in scripts)
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
            foreach (var mb in scripts)
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            foreach (var mb in scripts)
            {
                StopCoroutines(mb);
                Invocations.RemoveAll(i => i.target == mb);
            }
            foreach (var c in components) c.destroyed = true;
            foreach (var go in gameObjects) go.destroyed = true;
            if (target is GameObject g) g.transform.Attach(null, false);
            else if (target is Component component) component.gameObject.components.Remove(component);
            else target.destroyed = true;
        }
    }
}
