// Stand-in for the Unity player loop, Time, Input and SceneManager: Unity is the host and is not rebuilt here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simulated frame loop. Each Frame advances Time.time by the fixed step, then runs
    /// pending Start calls, FixedUpdate, one physics step, Update, coroutines, Invoke calls and
    /// LateUpdate. After that it clears the one-frame input, performs due destroys and finishes any
    /// requested scene load. Input is fed through Tilt, Press, Release and Key before calling Frame
    /// or Run. Reset clears all the shared static state between runs.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static string sceneToLoad;
        internal static int frame;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        public static void Log(Exception e)
        {
            Console.Error.WriteLine(e);
            Exceptions.Add(e);
        }

        public static void Tilt(float x)
        {
            Input.acceleration = new Vector3(x, 0, 0);
        }

        public static void Press()
        {
            Input.down = true;
        }

        public static void Release()
        {
            Input.up = true;
        }

        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.001f;
            while (Time.time < end)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            RunStarts();
            Each("FixedUpdate");
            Physics.Step();
            RunStarts();
            Each("Update");
            RunCoroutines();
            RunInvokes();
            Each("LateUpdate");
            Input.down = Input.up = false;
            Input.keys.Clear();
            foreach (var item in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(item);
                DestroyNow(item.target);
            }
            if (sceneToLoad != null)
                LoadPending();
        }

        public static void Reset()
        {
            foreach (var go in Objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            destroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            Exceptions.Clear();
            sceneToLoad = null;
            SceneManager.active = new Scene();
            Time.time = 0;
            Input.acceleration = Vector3.zero;
            Input.down = Input.up = false;
            Input.keys.Clear();
            Physics.Clear();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (var b in Behaviours.Where(b => !b.started).ToList())
            {
                if (!Live(b) || b.awakeFrame == frame)
                    continue;
                b.started = true;
                b.Call("Start");
            }
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours.ToList())
            {
                if (b.started && Live(b))
                    b.Call(message);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var component in go.components.ToList())
                    DestroyComponent(component);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (target is Transform t)
                DestroyNow(t.gameObject);
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                target.destroyed = true;
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                    b.Call("OnDisable");
                StopCoroutines(b);
                CancelInvoke(b, null);
                b.Call("OnDestroy");
                Behaviours.Remove(b);
            }
            component.destroyed = true;
        }

        static void LoadPending()
        {
            var name = sceneToLoad;
            sceneToLoad = null;
            foreach (var go in Objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
                DestroyNow(go);
            SceneManager.active = new Scene { name = name };
            SceneManager.RaiseLoaded();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, frame = frame };
            Step(co);
            if (!co.done)
                coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Log(e);
                return;
            }
            co.frame = frame;
            // Only WaitForSeconds delays a coroutine in this stub. Any other yielded value,
            // including a nested coroutine or WaitForEndOfFrame, resumes on the next frame. Unity
            // instead waits for the nested routine or for the end of the current frame.
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.frame == frame || co.resumeAt > Time.time + 0.0001f)
                    continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner))
                co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var invoke in invokes.Where(i => i.due <= Time.time + 0.0001f).ToList())
            {
                if (!invokes.Contains(invoke))
                    continue;
                if (invoke.repeat < 0)
                    invokes.Remove(invoke);
                else
                    invoke.due += invoke.repeat;
                if (invoke.owner.destroyed)
                    invokes.Remove(invoke);
                else
                    invoke.owner.Call(invoke.method);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This stub always returns 0.02, unlike Unity, where deltaTime varies with the real frame
        /// time, so FixedUpdate runs exactly once per Frame here.
        /// </summary>
        public static float deltaTime
        {
            get { return 0.02f; }
        }
        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }
    }

    public enum KeyCode { None, Space }

    public static class Input
    {
        internal static bool down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; internal set; }
        /// <summary>
        /// This stub always returns the screen centre, unlike Unity, which reports the pointer
        /// position.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using System;

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        internal static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }

        internal static void RaiseLoaded()
        {
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
