// Stand-in for the Unity engine (UnityEngine and UnityEngine.SceneManagement): only the members that the
// game's scripts call, plus the few that the host (Engine.cs) reads. Nothing is rendered and no physics runs;
// PlayerPrefs are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes the object out at once and drops its pending Invoke timers, where Unity waits
        /// until the end of the frame; a Component fails the cast here, while Unity removes just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Remove((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Awake(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            if (active) Engine.Awake(this);
            return component;
        }

        /// <summary>
        /// The first active object with that tag, or null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted and an unknown one gives null, unlike Unity, which throws
            // for a tag not defined in the project.
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Calls the method of that name after time seconds of scaled time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, 0, () => Engine.Send(this, methodName), methodName);
        }

        /// <summary>
        /// Whether an Invoke or InvokeRepeating of that method is still pending.
        /// </summary>
        public bool IsInvoking(string methodName)
        {
            return Engine.Invoking(this, methodName);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(this, time, repeatRate, () => Engine.Send(this, methodName), methodName);
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.GetValueOrDefault(name);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        /// <summary>
        /// Plays nothing in this stub, unlike Unity, where the clip sounds once over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>
        /// Only prints and sets QuitCalled, which ends the example's input loop; Unity closes the
        /// player instead.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.QuitCalled = true;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Every saved key with its value, for the host to show.
        /// </summary>
        public static readonly SortedDictionary<string, object> All = new SortedDictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            return All.TryGetValue(key, out object value) && value is T saved ? saved : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { All[key] = value; }
        public static void SetFloat(string key, float value) { All[key] = value; }
        public static void SetString(string key, string value) { All[key] = value; }
    }

    public enum KeyCode
    {
        Escape,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame's step times timeScale.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// From min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color blue { get { return new Color(0, 0, 1); } }

        /// <summary>
        /// Prints three components and no alpha, unlike Unity's RGBA form.
        /// </summary>
        public override string ToString() { return "(" + r + ", " + g + ", " + b + ")"; }
    }

    public struct Vector2
    {
        public float x, y;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class TextAreaAttribute : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine("LoadScene " + sceneBuildIndex);
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}
