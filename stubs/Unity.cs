// A plain stand-in for the Unity engine: only the members that the game's scripts and its start
// call, written from those calls. Engine runs the frames and lists what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, an object destroyed by a scene unload compares equal to null.
        public static bool operator ==(Object x, Object y) => x is null || x.destroyed ? y is null || y.destroyed : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);

        /// <summary>
        /// Unlike Unity, whose FindObjectOfType skips inactive objects by default, this one also
        /// returns components of inactive objects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public GameObject parent;
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag. Unity also calls OnEnable or OnDisable on the object's scripts when
        /// the state changes.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity calls Awake and OnEnable as soon as a script is added to an active object. Here
        /// nothing is called on adding, and LoadScene calls them once the builder is done.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object { public GameObject gameObject; }

    public class MonoBehaviour : Component
    {
        internal bool started;
        List<IEnumerator> routines = new List<IEnumerator>();

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(routine);
        }

        public void StopAllCoroutines() { routines.Clear(); }

        internal void Resume()
        {
            foreach (IEnumerator routine in routines.ToList())
            {
                if (routines.Contains(routine) && !(routine.Current is WaitForSeconds wait && Time.time < wait.end) && !routine.MoveNext())
                    routines.Remove(routine);
            }
        }

        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        internal float end;
        public WaitForSeconds(float seconds) { end = Time.time + seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        // Game time: frames add their length scaled by timeScale.
        public static float time;
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Application
    {
        public static bool quit;
        /// <summary>
        /// Unity closes the player, and ignores the call in the editor. Here it only sets quit,
        /// which the command loop checks.
        /// </summary>
        public static void Quit() { quit = true; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Vector3 { public static Vector3 zero => default; }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        // The clips played since the last listing.
        public static List<string> played = new List<string>();
        public void Play() { played.Add(clip.name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { played.Add(clip.name); }
    }

    public class Animator : Component
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public enum TouchPhase { Began }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        public static bool anyKeyDown;
        public static int touchCount;
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
    }

    public static class PlayerPrefs
    {
        // Saved in the folder the program runs in, one key=value a line.
        public const string path = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        // Reads the saved file again, as a new run does when it first asks.
        public static void Load()
        {
            values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            if (values == null) Load();
            return values.GetValueOrDefault(key, defaultValue);
        }

        /// <summary>
        /// Values stay in memory until Save. Unity also writes them to disk when the application
        /// quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            if (values == null) Load();
            values[key] = value;
        }

        public static void Save() { File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value)); }
    }

    // Not Unity's: runs the loaded scene's frames and lists what shows.
    public static class Engine
    {
        public static string scene;
        public static List<GameObject> objects = new List<GameObject>();

        internal static List<MonoBehaviour> Scripts(bool active) => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => !active || s.gameObject.activeInHierarchy).ToList();

        // One frame of the given length; key and tap last for that frame alone.
        public static void Frame(float seconds, bool key = false, bool tap = false)
        {
            Time.time += seconds * Time.timeScale;
            Input.anyKeyDown = key;
            Input.touchCount = tap ? 1 : 0;
            foreach (MonoBehaviour script in Scripts(true).Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Scripts(true)) script.Call("Update");
            foreach (MonoBehaviour script in Scripts(true)) script.Resume();
            Input.anyKeyDown = false;
            Input.touchCount = 0;
        }

        public static string Listing()
        {
            StringBuilder text = new StringBuilder("== " + scene + " ==\n");
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy))
            {
                text.Append(o.name);
                foreach (Component c in o.components)
                {
                    text.Append(c switch
                    {
                        TMP_Text t => " \"" + t.text + "\"",
                        Image i => " " + i.color,
                        Animator a => string.Concat(a.bools.Where(b => b.Value).Select(b => " " + b.Key)),
                        _ => ""
                    });
                }
                text.AppendLine();
            }
            if (AudioSource.played.Count > 0)
                text.AppendLine("played:" + string.Concat(AudioSource.played.GroupBy(c => c).Select(g => " " + g.Key + " x" + g.Count())));
            AudioSource.played.Clear();
            return text.ToString();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The start registers a builder for each scene; scenes are not written as files.
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>
        /// Unity finishes a LoadScene in the next frame. This one unloads and builds the new scene
        /// at once, before returning.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (MonoBehaviour script in Engine.Scripts(false))
            {
                if (script.gameObject.activeInHierarchy) script.Call("OnDisable");
                script.Call("OnDestroy");
            }
            foreach (GameObject o in Engine.objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Engine.objects.Clear();
            Engine.scene = sceneName;
            builders[sceneName]();
            foreach (MonoBehaviour script in Engine.Scripts(true))
            {
                script.Call("Awake");
                script.Call("OnEnable");
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour { public Color color = Color.white; }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }
}
