// Stand-in for the Unity engine's frame loop, with the small host-side API that the example and the tests
// use to play Unity's part: register and load scenes, run frames, press keys, make two objects collide.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Engine
    {
        class Timer
        {
            public MonoBehaviour owner;
            public double due;
            public float rate;
            public string method;
            public Action action;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int? pendingScene;
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static double time;

        public static bool QuitCalled;

        /// <summary>
        /// Every object of the loaded scenes, active or not.
        /// </summary>
        public static List<GameObject> Objects { get { return objects.ToList(); } }

        /// <summary>
        /// build makes the scene's objects when SceneManager.LoadScene(buildIndex) takes effect.
        /// </summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// The key reads as down for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        /// <summary>
        /// Loads a pending scene, then runs Start where it has not run, Update, and what Invoke,
        /// InvokeRepeating and coroutines have due, as Unity runs a frame of that many seconds.
        /// </summary>
        public static void Frame(float step)
        {
            if (pendingScene != null)
            {
                objects.Where(o => !o.kept).ToList().ForEach(Remove);
                int scene = pendingScene.Value;
                pendingScene = null;
                scenes[scene]();
            }
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;

            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => Runs(b) && !b.started))
            {
                behaviour.started = true;
                Call(() =>
                {
                    if (Send(behaviour, "Start") is IEnumerator routine) Step(behaviour, routine);
                });
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started))
            {
                if (Runs(behaviour)) Call(() => Send(behaviour, "Update"));
            }
            foreach (Timer timer in timers.ToList())
            {
                // Less than a microsecond early counts as due, so that float steps add up to the delay.
                while (timers.Contains(timer) && timer.due <= time + 1e-6)
                {
                    if (timer.rate > 0) timer.due += timer.rate;
                    else timers.Remove(timer);
                    Call(timer.action);
                }
            }
            keysDown.Clear();
        }

        /// <summary>
        /// Calls OnCollisionEnter on each object's scripts, with a Collision that names the other.
        /// </summary>
        public static void Collide(GameObject a, GameObject b)
        {
            foreach (MonoBehaviour behaviour in a.components.OfType<MonoBehaviour>().ToList())
                Call(() => Send(behaviour, "OnCollisionEnter", new Collision { gameObject = b }));
            foreach (MonoBehaviour behaviour in b.components.OfType<MonoBehaviour>().ToList())
                Call(() => Send(behaviour, "OnCollisionEnter", new Collision { gameObject = a }));
        }

        /// <summary>
        /// Runs a script's callback as Unity does: an exception is printed and the frame goes on.
        /// </summary>
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception thrown = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine(thrown.GetType().Name + ": " + thrown.Message);
            }
        }

        /// <summary>
        /// Back to a fresh start: no objects, scenes, timers, keys or PlayerPrefs, time running, audio
        /// on, no ads initialized.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            timers.Clear();
            keysPressed.Clear();
            PlayerPrefs.All.Clear();
            pendingScene = null;
            time = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
            QuitCalled = false;
            Advertisement.isInitialized = false;
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeSelf && objects.Contains(behaviour.gameObject);
        }

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                Schedule(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, 0, () => Step(owner, routine));
        }

        internal static void Schedule(MonoBehaviour owner, float delay, float rate, Action action, string method = null)
        {
            timers.Add(new Timer { owner = owner, due = time + delay, rate = rate, method = method, action = action });
        }

        internal static bool Invoking(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == owner && t.method == method);
        }

        internal static object Send(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return found?.Invoke(behaviour, found.GetParameters().Length == 0 ? null : arguments);
        }

        internal static void Awake(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(() => Send(behaviour, "Awake"));
            }
        }

        internal static void Remove(GameObject gameObject)
        {
            objects.Remove(gameObject);
            timers.RemoveAll(t => t.owner.gameObject == gameObject);
        }
    }
}
