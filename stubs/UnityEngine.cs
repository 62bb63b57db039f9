// Stand-in for the Unity engine: only the members the game's scripts call, and EngineLoop, the
// host's loop that runs them frame by frame (messages, coroutines, time, triggers, tweens).
// Not the engine: no rendering, physics or assets; sound and touch are device stand-ins that do
// nothing the scripts can see.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static double fixedTime;
        const double frame = 0.01, step = 0.02, epsilon = 1e-6;

        /// <summary>Runs frames for that many real seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)System.Math.Round(seconds / frame); i > 0; i--) Frame();
        }

        /// <summary>Empties the scene and starts the clocks, prefs and tweens afresh.</summary>
        public static void Clear()
        {
            scene.Clear();
            routines.Clear();
            touching.Clear();
            DG.Tweening.DOTween.playing.Clear();
            PlayerPrefs.ints.Clear();
            fixedTime = Time.realtime = Time.scaledTime = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = "";
        }

        static void Frame()
        {
            double scaled = frame * Time.timeScale;
            Time.realtime += frame;
            Time.scaledTime += scaled;
            // During FixedUpdate Time.deltaTime here is still this frame's scaled 0.01 s, whereas
            // Unity returns fixedDeltaTime there.
            Time.deltaTime = (float)scaled;
            for (fixedTime += scaled; fixedTime >= step - epsilon; fixedTime -= step)
            {
                Send("FixedUpdate");
                Triggers();
            }
            Send("Update");
            // Coroutines keep running here when their object is deactivated; Unity stops them.
            foreach (var routine in routines.ToArray())
                if (!routine.done && Time.realtime >= routine.wakeAt - epsilon) routine.Step();
            routines.RemoveAll(routine => routine.done);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (var gameObject in scene.ToArray())
                if (gameObject.destroyAt <= Time.scaledTime + epsilon) Object.Destroy(gameObject);
        }

        static void Send(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Behaviours()) behaviour.Call(message);
        }

        static IEnumerable<MonoBehaviour> Behaviours() => scene.ToArray()
            .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
            .Where(b => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy);

        static void Triggers()
        {
            var colliders = scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Collider2D>())
                .Where(c => c != null && c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i].transform, colliders[j].transform)) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now)
            {
                // Only enter and stay are sent, with no Rigidbody2D needed; Unity also sends
                // OnTriggerExit2D and requires a Rigidbody2D on one of the pair.
                string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                a.gameObject.Send(message, b);
                b.gameObject.Send(message, a);
            }
            touching = now;
        }

        // Each collider is a box of its object's localScale around its position.
        static bool Overlap(Transform a, Transform b) =>
            System.Math.Abs(a.position.x - b.position.x) * 2 < System.Math.Abs(a.localScale.x) + System.Math.Abs(b.localScale.x) &&
            System.Math.Abs(a.position.y - b.position.y) * 2 < System.Math.Abs(a.localScale.y) + System.Math.Abs(b.localScale.y);
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator body;
        internal double wakeAt;
        internal bool done;

        internal void Step()
        {
            if (!body.MoveNext()) done = true;
            else wakeAt = Time.realtime + (body.Current is WaitForSecondsRealtime wait ? wait.seconds : 0);
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, where Unity appends (Clone), and the original's
            // children are not copied, where Unity clones the whole hierarchy.
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                copy.Add(component.Copy());
            return copy;
        }

        /// <summary>Takes the object and its children out of the scene at once.</summary>
        public static void Destroy(GameObject obj)
        {
            // Removal is immediate here, while Unity defers destruction until after the current
            // frame's Update loop.
            obj.destroyed = true;
            EngineLoop.scene.Remove(obj);
            foreach (var routine in EngineLoop.routines.Where(r => r.owner.gameObject == obj)) routine.done = true;
            foreach (var child in obj.transform.children.ToArray()) Destroy(child.gameObject);
        }

        /// <summary>Destroys the object after t scaled seconds; the earliest of repeated calls wins.</summary>
        public static void Destroy(GameObject obj, float t)
        {
            obj.destroyAt = System.Math.Min(obj.destroyAt, Time.scaledTime + t);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf = true;
        internal bool destroyed;
        internal double destroyAt = double.MaxValue;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Add(new Transform());
            EngineLoop.scene.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes: there is no OnEnable or OnDisable, and a behaviour added while
        /// inactive never gets Awake, whereas Unity calls Awake on first activation.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => Add(new T());
        /// <summary>
        /// A tag that is not defined gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineLoop.scene.Find(g => g.tag == tag && g.activeInHierarchy);

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.started = false;
                if (activeInHierarchy) behaviour.Call("Awake");
            }
            return component;
        }

        internal void Send(string message, object argument)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                if (behaviour.enabled && !destroyed && activeInHierarchy) behaviour.Call(message, argument);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        /// <summary>
        /// Inactive objects are searched too; Unity by default skips inactive ones.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public void StartCoroutine(string methodName) =>
            StartCoroutine(methodName, (IEnumerator)GetType().GetMethod(methodName, Members).Invoke(this, null));
        public void StartCoroutine(IEnumerator routine) => StartCoroutine(null, routine);

        void StartCoroutine(string name, IEnumerator body)
        {
            var routine = new Routine { owner = this, name = name, body = body };
            EngineLoop.routines.Add(routine);
            routine.Step();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var routine in EngineLoop.routines.Where(r => r.owner == this && r.name == methodName)) routine.done = true;
        }

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// A script's exception propagates out of the frame here; Unity logs it and goes on with
        /// the other scripts.
        /// </summary>
        internal void Call(string message, params object[] arguments) =>
            GetType().GetMethod(message, Members)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

    public class Transform : Component
    {
        /// <summary>
        /// This world-space position is the only placement kept, so moving a parent leaves its
        /// children where they are, unlike Unity, where children follow their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        /// <summary>
        /// forward ignores rotation here; in Unity it turns with the object.
        /// </summary>
        public Vector3 forward => new Vector3(0, 0, 1);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public enum Space { World, Self }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>A rotation kept as its Euler angles; the 2D scripts turn about z only.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        public static Vector3 operator *(Quaternion rotation, Vector3 v)
        {
            double angle = rotation.eulerAngles.z * System.Math.PI / 180;
            float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour { }
    public class Collider2D : Behaviour { }
    public class PolygonCollider2D : Collider2D { }
    public class AudioClip : Object { }

    /// <summary>Device stand-in: plays nothing, and keeps the last clip and volume it was given.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip lastClip;
        public float lastVolume;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastClip = clip;
            lastVolume = volumeScale;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>An orthographic camera, tagged "MainCamera", looking along z at its position.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Size and aspect are fixed here; Unity takes them from the camera's orthographicSize and
        /// the screen.
        /// </summary>
        const float halfHeight = 5f, aspect = 9f / 16f;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x - 0.5f) * 2 * halfHeight * aspect, (position.y - 0.5f) * 2 * halfHeight, position.z);
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ViewportToWorldPoint(new Vector3(position.x / (Screen.height * aspect), position.y / Screen.height)), transform.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal;
            distance = -Dot(inNormal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Dot(ray.direction, normal);
            enter = along == 0 ? 0 : -(Dot(ray.origin, normal) + distance) / along;
            return enter > 0;
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }

    /// <summary>Device stand-in: no touches arrive.</summary>
    public static class Input
    {
        static readonly Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public enum TouchPhase { Moved, Ended }

    public static class Screen
    {
        public static int height = 1920;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        internal static double realtime, scaledTime;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The maximum is never returned here; Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.x * v.x + v.y * v.y + v.z * v.z > 1);
                return v;
            }
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => System.Math.Min(System.Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static string loadedLevelName = "";
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class SerializeFieldAttribute : System.Attribute { }
}

namespace UnityEngine.UI { }
