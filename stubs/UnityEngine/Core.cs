// Stand-in for the Unity engine (can't be had here): objects, components and transforms, the
// engine services the project's scripts read, colliders, the camera and the animator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies a component's GameObject with a new component of the same type and its fields.</summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            // Unity copies the whole GameObject, with all its components and children; this stub
            // makes one component of the same type and copies only its declared fields.
            var copy = new GameObject(original.gameObject.name + "(Clone)").AddComponent(original.GetType());
            for (var type = original.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copy, field.GetValue(original));
            return (T)copy;
        }

        public static void Destroy(Object obj)
        {
            // Unity destroys only the component that is passed and defers it to the end of the
            // frame; this stub at once removes the whole GameObject and its children.
            var gameObject = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (var child in gameObject.transform.children.ToList()) Destroy(child.gameObject);
            gameObject.transform.SetParent(null);
            Player.Remove(gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Player.Add(this);
        }

        /// <summary>
        /// Unity also calls OnEnable or OnDisable here; this stub only sets the flag.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            lock (Player.Sync) components.Add(component);
            Player.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now; the player loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            lock (Player.Sync)
                if (routine.MoveNext()) Player.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal IEnumerator routine; internal MonoBehaviour owner; }
    public class AsyncOperation : YieldInstruction { public volatile bool isDone; }

    /// <summary>Position and Z rotation of a 2D scene: a child's world position follows its parent's position and Z rotation.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;

        public Vector3 position
        {
            // Unity applies the parent's full rotation and scale; here only the Z angle counts,
            // and scale is ignored.
            get => parent == null ? localPosition : parent.position + Rotate(localPosition, parent.eulerAngles.z);
            set => localPosition = parent == null ? value : Rotate(value - parent.position, -parent.eulerAngles.z);
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : localEulerAngles + new Vector3(0, 0, parent.eulerAngles.z);
            set => localEulerAngles = parent == null ? value : value - new Vector3(0, 0, parent.eulerAngles.z);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double a = degrees * Mathf.Deg2Rad;
            return new Vector3((float)(v.x * Math.Cos(a) - v.y * Math.Sin(a)), (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)), v.z);
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>Keeps the world position, as Unity's default does.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);

        protected Vector2 Local(Vector2 point)
        {
            var d = point - (Vector2)transform.position;
            double a = -transform.eulerAngles.z * Mathf.Deg2Rad;
            return new Vector2((float)(d.x * Math.Cos(a) - d.y * Math.Sin(a)), (float)(d.x * Math.Sin(a) + d.y * Math.Cos(a)));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override bool OverlapPoint(Vector2 point) => Local(point).magnitude <= radius * Math.Max(transform.localScale.x, transform.localScale.y);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override bool OverlapPoint(Vector2 point)
        {
            var p = Local(point);
            return Math.Abs(p.x) <= size.x * transform.localScale.x / 2 && Math.Abs(p.y) <= size.y * transform.localScale.y / 2;
        }
    }

    /// <summary>An orthographic camera at the origin whose view fills the player window.</summary>
    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize = 1;

        /// <summary>
        /// Unity finds the main camera by its MainCamera tag; this stub takes the first camera
        /// created while the previous one is gone.
        /// </summary>
        void Awake() { if (main == null || !Player.Contains(main.gameObject)) main = this; }

        float PixelsPerUnit => Player.WindowRect.Height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 screen) =>
            new Vector3((screen.x - Player.WindowRect.Width / 2f) / PixelsPerUnit, (screen.y - Player.WindowRect.Height / 2f) / PixelsPerUnit, screen.z);

        public Vector3 WorldToScreenPoint(Vector3 world) =>
            new Vector3(world.x * PixelsPerUnit + Player.WindowRect.Width / 2f, world.y * PixelsPerUnit + Player.WindowRect.Height / 2f, world.z);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Holds the parameters and the state played; a state played by name lasts one clip length, then Idle comes back.</summary>
    public class Animator : Behaviour
    {
        public const float ClipLength = 1;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Idle";
        float stateTime;

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// Unity clears a trigger once a transition uses it; in this stub it stays true until it is
        /// set again.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void Play(string stateName) { state = stateName; stateTime = 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        internal void Advance(float deltaTime)
        {
            if (state != "Idle" && (stateTime += deltaTime) >= ClipLength) state = "Idle";
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Player.mousePosition;
    }

    public static class Application
    {
        public static string dataPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Application).Assembly.Location), "Mascot_Data");
        public static int targetFrameRate = -1;
        public static event Action quitting;

        /// <summary>Ends the player: the player loop stops and the program ends with it.</summary>
        public static void Quit()
        {
            quitting?.Invoke();
            Player.Stop();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum AudioType { UNKNOWN, WAV, MPEG, OGGVORBIS }

    /// <summary>No audio device here: a clip holds the bytes that were fetched for it.</summary>
    public class AudioClip : Object
    {
        public readonly byte[] data;
        public AudioClip(byte[] data) { this.data = data; }
    }
}
