// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the members the
// game calls, so that its scripts build and run outside the engine. Nothing is rendered or heard; the host
// (example/) sends Awake, Start and Update and sets the key pressed in each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {

    public class Object {

        public string name { get; set; }

        // The engine destroys obj after t seconds; frames carry no time here, so a GameObject leaves the scene at once.
        public static void Destroy(Object obj, float t = 0f) {
            if (obj is GameObject go)
                go.transform.parent = null;
        }

    }

    public class Component : Object {

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

    }

    public class MonoBehaviour : Component { }

    public class ScriptableObject : Object { }

    public class Transform : Component {

        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

    }

    public class GameObject : Object {

        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        // Depth first: this GameObject, then each child with its own children.
        public T GetComponentInChildren<T>() where T : Component =>
            components.OfType<T>().FirstOrDefault() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

    }

    public static class Resources {

        // Reads Resources/<path>.json beside the program.
        public static T Load<T>(string path) where T : Object =>
            JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")), new JsonSerializerOptions { IncludeFields = true });

    }

    // The profile: key=value lines in PlayerPrefs.txt in the working directory, read on each get and written on each set.
    public static class PlayerPrefs {

        private const string ProfilePath = "PlayerPrefs.txt";

        private static Dictionary<string, string> Read() =>
            File.Exists(ProfilePath) ? File.ReadLines(ProfilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value) {
            Dictionary<string, string> profile = Read();
            profile[key] = value.ToString();
            File.WriteAllLines(ProfilePath, profile.Select(pair => pair.Key + "=" + pair.Value));
        }

    }

    public static class Time { public static float timeScale = 1f; }

    public static class AudioListener { public static float volume = 1f; }

    // A blank placeholder: no sound, no length.
    public class AudioClip : Object { public float length; }

    public class AudioSource : Component {

        public AudioClip clip;
        public float minDistance, maxDistance, volume;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Console.WriteLine($"AudioSource.Play {name} {clip?.name} loop={loop}");
        }

    }

    public static class Random {

        public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);

    }

    public readonly record struct Color(float r, float g, float b, float a) {

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);

    }

    public enum KeyCode { Escape }

    public static class Input {

        // The host sets the key pressed in this frame.
        public static KeyCode? keyDown;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;

    }

    public static class Application {

        public static bool quitRequested;

        public static void Quit() {
            quitRequested = true;
            Console.WriteLine("Application.Quit");
        }

    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class HideInInspector : Attribute { }

}

namespace UnityEngine.UI {

    public class Text : MonoBehaviour { public string text; }

    public class Image : MonoBehaviour { public Color color = Color.white; }

}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {

        public static void LoadScene(int sceneBuildIndex) => Console.WriteLine($"SceneManager.LoadScene {sceneBuildIndex}");

    }

}
