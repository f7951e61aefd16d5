// Stand-in for the Unity engine with its UI and TextMeshPro packages: only the members that the quiz scripts call.
// No sound, no picture: what would play or move writes one line through Debug.Log. The host moves the clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Takes a component off its object; a behaviour gets no more messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A GameObject throws on this cast, and a component goes at once with no OnDisable,
            // unlike Unity, which destroys either after the current frame and sends OnDisable.
            Component component = (Component)obj;
            component.gameObject.components.Remove(component);
            MonoBehaviour.live.Remove(component as MonoBehaviour);
        }
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class AudioClip : Object { public float length; }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) => this.name = name;

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity when the active state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Attaches a component; a behaviour gets OnEnable at once, and Start when its scene has loaded.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.live.Add(behaviour);
                behaviour.SendMessage("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// There is no Transform, so no children: looks at this object, as Unity does first.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        /// <summary>
        /// Calls the method of that name, private ones included, if the behaviour has one.
        /// </summary>
        internal void SendMessage(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void Invoke(string methodName, float time) => Time.pending.Add((Time.time + time, () => SendMessage(methodName)));
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Debug.Log($"{name} plays {clip.name}");

        public void Stop() => Debug.Log($"{name} stops");

        public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log($"{name} plays {clip.name} once");
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Debug.Log($"{this.name} triggers {name}");

        public void SetBool(string name, bool value) => Debug.Log($"{this.name} sets {name} to {value}");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    /// <summary>
    /// The clock. Only the host moves it, from one pending Invoke call to the next.
    /// </summary>
    public static class Time
    {
        internal static readonly List<(float due, Action call)> pending = new List<(float, Action)>();

        public static float time { get; private set; }

        /// <summary>
        /// Moves the clock to the earliest pending Invoke call and runs it; false when none is pending.
        /// </summary>
        public static bool MoveToNextInvoke()
        {
            if (pending.Count == 0)
            {
                return false;
            }
            (float due, Action call) next = pending.MinBy(invoke => invoke.due);
            pending.Remove(next);
            time = next.due;
            next.call();
            return true;
        }
    }

    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The host's builder of each scene, by build index, as Unity's build settings list the scenes.
        /// </summary>
        public static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();

        /// <summary>
        /// Ends the current scene (OnDisable to every live behaviour, pending Invoke calls dropped),
        /// builds the scene anew and sends Start to its behaviours.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            MonoBehaviour.live.ToList().ForEach(behaviour => behaviour.SendMessage("OnDisable"));
            MonoBehaviour.live.Clear();
            Time.pending.Clear();
            // The scene is built at once, unlike Unity, which finishes the load in the next frame.
            sceneBuilders[sceneBuildIndex]();
            MonoBehaviour.live.ToList().ForEach(behaviour => behaviour.SendMessage("Start"));
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }

    public class Button : Component { public bool interactable = true; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
