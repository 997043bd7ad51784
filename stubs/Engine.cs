// Stand-in for Unity (UnityEngine): objects, components, transforms, the player loop, time and the application.
// Only the members that src/ and example/ call; Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            return clone;
        }

        /// <summary>
        /// instantiateInWorldSpace is ignored here: the clone keeps the original's local position
        /// under the new parent. Unity, when it is true, keeps the world position instead.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace) => original.Clone(parent);
        /// <summary>
        /// This stub destroys at once. Unity's Destroy waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject gameObject) gameObject.Remove();
            else if (obj is Component component) component.gameObject.components.Remove(component);
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name) { this.name = name; all.Add(this); AddComponent<Transform>(); }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Only the flag changes in this stub. Unity also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform && components.Count > 0) components[0] = component;
            else components.Add(component);
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name + "(Clone)") { layer = layer, activeSelf = activeSelf, components = new List<Component>() };
            foreach (Component component in components)
            {
                Component copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.children = new List<Transform>();
            clone.transform.parent = parent;
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            return clone;
        }

        internal void Remove()
        {
            all.Remove(this);
            transform.parent = null;
            foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        public Vector3 position
        {
            // This stub only adds the parent's position. Unity also applies the parent's rotation
            // and scale to localPosition.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
    }

    public class MonoBehaviour : Component
    {
        internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        internal bool awoken, started;
        internal Action update;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(routine);
            return new Coroutine();
        }

        public void StopAllCoroutines() => coroutines.Clear();

        internal Action Message(string name) =>
            GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.CreateDelegate<Action>(this);
    }

    public class ScriptableObject : Object { }
    public class Coroutine { }

    /// <summary>Stand-in's own: one frame of Unity's player loop over the active objects.</summary>
    public static class PlayerLoop
    {
        public const float Step = 0.02f;

        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None);
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken)) { b.awoken = true; b.Message("Awake")?.Invoke(); }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) { b.started = true; b.update = b.Message("Update"); b.Message("Start")?.Invoke(); }
            foreach (MonoBehaviour b in behaviours) b.update?.Invoke();
            // Each routine moves one step per frame whatever it yields. Unity instead waits on
            // yield instructions such as WaitForSeconds.
            foreach (MonoBehaviour b in behaviours)
                foreach (IEnumerator routine in b.coroutines.ToList())
                    if (b.coroutines.Contains(routine) && !routine.MoveNext()) b.coroutines.Remove(routine);
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Application
    {
        public static bool isQuitting; // stand-in's own: set by Quit, ends the example's loop

        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "SprayPaint")).FullName;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => isQuitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}
