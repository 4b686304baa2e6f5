// Stand-in for the Unity engine's player loop: the scenes, the frame, the messages that Unity sends
// to MonoBehaviours (found by name, whatever their access), coroutines, triggers and Destroy.
// The host registers a builder per scene and calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static int activeScene = -1, pendingScene = -1;
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Action> answers = new List<Action>();

        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>The builder creates the scene's objects; they wake when it returns.</summary>
        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>A service's answer: it comes on the next frame, before Update, as one over the network would.</summary>
        internal static void Later(Action answer) => answers.Add(answer);

        /// <summary>Takes an object out of the scene as a prefab asset: it never wakes, and Instantiate copies it.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            roots.Remove(go);
            go.isAsset = true;
            return obj;
        }

        /// <summary>Runs one frame of the given length: Start, triggers, services' answers, Update, coroutines, then
        /// Destroy and scene loads at its end, and the Start of what they created.</summary>
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += step;
            RunStarts();
            Triggers();
            Action[] due = answers.ToArray();
            answers.Clear();
            foreach (Action answer in due) answer();
            // Update is the only per-frame message sent here. Unity also calls FixedUpdate and
            // LateUpdate, which never run in this loop.
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && IsLive(b)) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                // Here a coroutine is dropped as soon as its behaviour is disabled. Unity stops
                // coroutines only when the object is deactivated or the behaviour is destroyed.
                if (!IsLive(c.owner)) coroutines.Remove(c);
                else if (Time.time >= c.resumeAt && !Step(c)) coroutines.Remove(c);
            }
            EndOfFrame();
            RunStarts();
            Input.EndFrame();
        }

        /// <summary>Ends everything, kept objects too, as a new start of the program would.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
            coroutines.Clear();
            answers.Clear();
            touching.Clear();
            activeScene = pendingScene = -1;
            quitRequested = false;
            Time.timeScale = 1;
            Time.time = Time.realtimeSinceStartup = 0;
            Input.Reset();
        }

        /// <summary>Sends a message with one argument to every live behaviour.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                if (IsLive(b)) Send(b, message, arg);
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in LiveBehaviours())
                {
                    if (b.started || !IsLive(b)) continue;
                    b.started = any = true;
                    Send(b, "Start");
                }
            }
        }

        static void EndOfFrame()
        {
            ProcessDestroyQueue();
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in roots.ToArray())
                if (!go.kept) DestroyNow(go);
            bool announce = activeScene >= 0;
            activeScene = index;
            var before = new HashSet<GameObject>(roots);
            building = true;
            try { builders[index](); }
            finally { building = false; }
            foreach (GameObject go in roots.ToArray())
                if (!before.Contains(go) && go.activeInHierarchy) Activate(go);
            if (announce) Broadcast("OnLevelWasLoaded", index);
            ProcessDestroyQueue();
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    // Unity also sends OnDestroy to a destroyed behaviour; no OnDestroy is sent
                    // here, for a component or for a GameObject.
                    if (c is MonoBehaviour b && IsLive(b)) Send(b, "OnDisable");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            Deactivate(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static bool IsLive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.live;

        /// <summary>Awake (the first time) and OnEnable for an object that has become active, then its children.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.live) return;
            go.live = true;
            bool first = !go.awakened;
            go.awakened = true;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    if (first) Send(b, "Awake");
                    if (IsLive(b)) Send(b, "OnEnable");
                }
                else if (first && c is AudioSource source && source.playOnAwake && source.clip != null)
                    source.Play();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.live) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.live) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && IsLive(b)) Send(b, "OnDisable");
            go.live = false;
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static List<MonoBehaviour> LiveBehaviours() => Live<MonoBehaviour>();

        static List<T> Live<T>()
        {
            var list = new List<T>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.live) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        internal static List<Collider2D> LiveColliders() => Live<Collider2D>().FindAll(c => c.enabled);

        internal static T FindLive<T>() where T : Component
        {
            List<T> list = Live<T>();
            return list.Count > 0 ? list[0] : null;
        }

        // OnTriggerEnter2D to both objects when two enabled circle colliders start to overlap.
        static void Triggers()
        {
            List<Collider2D> colliders = LiveColliders();
            var now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when a collider is a trigger and one of
                    // the objects has a Rigidbody2D, and it also sends OnTriggerStay2D and
                    // OnTriggerExit2D. Here any two overlapping enabled circles get
                    // OnTriggerEnter2D once and nothing else.
                    if ((a.center - b.center).magnitude > a.worldRadius + b.worldRadius) continue;
                    long key = (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && IsLive(b)) Send(b, message, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Step(c)) coroutines.Add(c);
            return c;
        }

        static bool Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) return false;
            // Only WaitForSeconds delays a coroutine here; anything else, a yielded Coroutine
            // included, resumes on the next frame. Unity waits for a yielded Coroutine to finish.
            c.resumeAt = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
