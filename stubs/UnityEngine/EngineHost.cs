// Stand-in for the Unity player loop: the frame loop, lifecycle calls, coroutines, 2D trigger
// checks, deferred destruction and scene loading. The host (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scenes;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal int resumeFrame;
        internal float resumeAt = float.MinValue, resumeRealtime = float.MinValue;
        internal Func<bool> waitUntil;
        internal bool done;
    }

    public static class EngineHost
    {
        /// <summary>
        /// Every frame advances time by exactly this step, however long it really took, whereas
        /// Unity measures the real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<GameObject> pendingDestroy = new HashSet<GameObject>();
        static readonly List<Action> later = new List<Action>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building, buildingAsset;
        static string pendingScene;
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; set; }
        public static int FrameCount { get; private set; }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Start(string firstScene)
        {
            LoadSceneNow(firstScene);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;

            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action a in due) Call(a);

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || b.started || !b.awoken || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Invoke(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (coroutines.Contains(co) && Ready(co)) Step(co);

            // Triggers are checked here after Update and coroutines, whereas Unity sends
            // OnTriggerEnter2D from its physics step before Update.
            CheckTriggers();

            foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
            pendingDestroy.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Queues a call for the next frame (how the ad and sign-in services answer).</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>OnApplicationFocus on every active behaviour, as when the app leaves or returns.</summary>
        public static void SendFocus(bool focus)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "OnApplicationFocus", focus);
        }

        /// <summary>Active objects in creation order.</summary>
        public static IEnumerable<GameObject> ActiveObjects
        {
            get { return objects.Where(o => !o.destroyed && o.activeInHierarchy).ToArray(); }
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            if (op != null) pendingLoads.Add(op);
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            int first = objects.Count;
            building = true;
            try { SceneBook.Build(name); }
            finally { building = false; }
            ActiveScene = name;
            ActivateNew(first);
            foreach (AsyncOperation op in pendingLoads) op.isDone = true;
            pendingLoads.Clear();
        }

        internal static GameObject LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out GameObject asset)) return asset;
            buildingAsset = true;
            try { asset = SceneBook.Prefab(path); }
            finally { buildingAsset = false; }
            if (asset != null) asset.prefabPath = path;
            assets[path] = asset;
            return asset;
        }

        internal static GameObject InstantiatePrefab(GameObject original)
        {
            // Only objects built from a prefab can be copied, whereas Unity's Instantiate clones
            // any object, scene objects included.
            if (original == null || original.prefabPath == null)
                throw new NotSupportedException("Instantiate is only supported on prefabs");
            int first = objects.Count;
            GameObject copy;
            building = true;
            try { copy = SceneBook.Prefab(original.prefabPath); }
            finally { building = false; }
            copy.name = original.name + "(Clone)";
            copy.prefabPath = original.prefabPath;
            ActivateNew(first);
            return copy;
        }

        static void ActivateNew(int first)
        {
            List<GameObject> created = objects.Skip(first).ToList();
            foreach (GameObject go in created)
                if (!go.destroyed && go.activeInHierarchy && !go.wasActive)
                {
                    go.wasActive = true;
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
                }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the part of the hierarchy whose state changed.</summary>
        internal static void Refresh(GameObject root)
        {
            if (building || root.isAsset) return;
            var changed = new List<GameObject>();
            Collect(root.transform, changed);
            foreach (GameObject go in changed)
            {
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) continue;
                go.wasActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour b)) continue;
                    if (now) { if (go.activeInHierarchy) Wake(b); }
                    else
                    {
                        coroutines.RemoveAll(co => co.owner == b);
                        if (b.awoken && b.enabled) Invoke(b, "OnDisable");
                    }
                }
            }
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) Collect(child, into);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>();
            Collect(go.transform, all);
            foreach (GameObject o in all)
                foreach (Component c in o.components.ToArray())
                    if (c is MonoBehaviour b)
                    {
                        coroutines.RemoveAll(co => co.owner == b);
                        if (b.awoken && b.enabled && o.activeInHierarchy) Invoke(b, "OnDisable");
                        if (b.awoken) Invoke(b, "OnDestroy");
                    }
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject o in all)
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                coroutines.RemoveAll(co => co.owner == b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            if (co.owner.destroyed) return false;
            if (co.waitUntil != null) return co.waitUntil();
            return FrameCount >= co.resumeFrame && Time.time >= co.resumeAt - 1e-4f
                && Time.realtimeSinceStartup >= co.resumeRealtime - 1e-4f;
        }

        static void Step(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.waitUntil = null;
            co.resumeAt = co.resumeRealtime = float.MinValue;
            co.resumeFrame = FrameCount + 1;
            object current = co.routine.Current;
            if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (current is WaitForSecondsRealtime r) co.resumeRealtime = Time.realtimeSinceStartup + r.seconds;
            else if (current is AsyncOperation op) co.waitUntil = () => op.isDone;
            else if (current is Coroutine inner) co.waitUntil = () => inner.done;
            else if (current is IEnumerator nested)
            {
                Coroutine started = StartCoroutine(co.owner, nested, null);
                co.waitUntil = () => started.done;
            }
        }

        // ---- 2D triggers ----
        static void CheckTriggers()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.enabled) colliders.Add(col);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    // Each collider counts as a circle of its radius around its transform
                    // position, whatever its trigger setting and with no rigidbody needed, whereas
                    // Unity needs a Rigidbody2D on one side and a trigger collider, and uses each
                    // shape's real outline.
                    float dx = pa.x - pb.x, dy = pa.y - pb.y, r = a.radius + b.radius;
                    if (dx * dx + dy * dy > r * r) continue;
                    now.Add((a, b));
                    // A pair that stays in contact gets no further call and no call when it
                    // separates, whereas Unity also sends OnTriggerStay2D and OnTriggerExit2D.
                    if (touching.Contains((a, b))) continue;
                    SendTrigger(a, b);
                    SendTrigger(b, a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.enabled) Invoke(b, "OnTriggerEnter2D", other);
        }

        // ---- calls into game code ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[(type, name)] = found;
            return found;
        }

        internal static void Invoke(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            Call(() =>
            {
                object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            });
        }

        /// <summary>Runs game code; an exception is logged and the frame goes on, as in Unity.</summary>
        public static void Call(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
