// Stand-in for Unity's API, not the engine: the members that src/ calls, a frame loop that runs
// the scripts for real, and what a host needs to list scenes, find an object and let time pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this); // part of the scene being built
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault(); // null when there is none
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string method, float time)> invokes = new List<(string method, float time)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            coroutines.Add(coroutine);
            coroutine.Resume(); // runs up to its first yield at once
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add((methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.method == methodName);
        }

        // Calls a message such as Start or Update by name, private or not, as Unity does
        internal void Send(string methodName)
        {
            // Unity logs an exception thrown in Start, Update or another message and goes on with
            // the other scripts. Here DoNotWrapExceptions lets the exception escape from
            // LoadScene, RunFor or Quit with its own type, which cuts that loop short.
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeTime;

        internal void Resume()
        {
            if (routine.MoveNext())
                resumeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
            else
                owner.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float deltaTime => 1f / 32f; // a fixed frame, so that float countdowns stay exact
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;
        }

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    // A blank placeholder: a name and no samples
    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Speaker: " + clip.name); // the speaker's stand-in
    }

    // Keys live in memory; Save writes them to a text file that the first read loads again
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ELog", "PlayerPrefs.txt");
        static Dictionary<string, string> keys;

        static Dictionary<string, string> Keys => keys ??= File.Exists(path)
            ? File.ReadLines(path).Select(l => l.Split('\t', 2)).ToDictionary(k => k[0], k => k[1])
            : new Dictionary<string, string>();

        public static void SetString(string key, string value) => Keys[key] = value;
        public static void SetFloat(string key, float value) => Keys[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static string GetString(string key) => Keys.TryGetValue(key, out string value) ? value : "";
        public static float GetFloat(string key) => Keys.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;
        public static bool HasKey(string key) => Keys.ContainsKey(key);

        /// <summary>
        /// Unity also writes PlayerPrefs to disk when the application quits. This stub writes only
        /// when Save is called, so values set without a Save are lost at exit.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, Keys.Select(k => k.Key + "\t" + k.Value));
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity's Quit shuts the player down after OnApplicationQuit. This one only sends
        /// OnApplicationQuit to each MonoBehaviour, enabled or not, and returns, so the caller
        /// keeps running.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
                behaviour.Send("OnApplicationQuit");
        }
    }

    // The engine's player loop: the live objects, and the frames that the host lets pass
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void RunFor(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
            {
                Time.time += Time.deltaTime;
                MonoBehaviour[] behaviours = GameObject.FindObjectsOfType<MonoBehaviour>();
                foreach (MonoBehaviour behaviour in behaviours)
                    if (behaviour.enabled)
                        behaviour.Send("Update");

                foreach (MonoBehaviour behaviour in behaviours)
                {
                    foreach (Coroutine coroutine in behaviour.coroutines.Where(c => c.resumeTime <= Time.time).ToList())
                        coroutine.Resume();
                    foreach (var invoke in behaviour.invokes.Where(i => i.time <= Time.time).ToList())
                    {
                        behaviour.invokes.Remove(invoke);
                        behaviour.Send(invoke.method);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> buildSettings = new Dictionary<string, Action>(); // the host's scenes, by name

        /// <summary>
        /// Unity finishes loading in the next frame, sends Awake and OnEnable, and calls Start just
        /// before a script's first Update. This stub builds the scene and calls Start at once, and
        /// the old scene's objects get no OnDisable or OnDestroy.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!buildSettings.TryGetValue(sceneName, out Action buildScene))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            Engine.objects.Clear(); // ends the current scene's objects
            buildScene();
            foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
                if (behaviour.enabled)
                    behaviour.Send("Start");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float currentValue;
        public readonly Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        public float value
        {
            get => currentValue;
            // Unity's Slider clamps its value to minValue and maxValue, which are 0 and 1 by
            // default, and can round to whole numbers. This stub keeps any value, such as -40.
            set
            {
                if (value == currentValue)
                    return;
                currentValue = value;
                onValueChanged.Invoke(value); // as dragging it does
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer
    {
        public readonly Dictionary<string, float> exposedParameters = new Dictionary<string, float>(); // as the host's mixer exposes them

        public bool GetFloat(string name, out float value) => exposedParameters.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            if (!exposedParameters.ContainsKey(name))
                return false;
            exposedParameters[name] = value;
            return true;
        }
    }
}
