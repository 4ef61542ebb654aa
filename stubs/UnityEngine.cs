// A plain stand-in for the Unity engine's UnityEngine namespace: only what src/ and the example call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop: the build settings, the loaded scene's objects, the keys down this frame and
    /// the frames themselves. The example and the tests drive it as Unity's player would.
    /// </summary>
    public static class Engine
    {
        public static List<System.Action> scenes = new List<System.Action>();
        public static List<GameObject> objects = new List<GameObject>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool quitting;
        internal static int activeScene = -1;
        internal static int pendingScene = -1;
        static float time;
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        /// <summary>
        /// A prefab: a GameObject kept out of the scene until it is instantiated.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        /// <summary>
        /// Loads a pending scene, runs Start where it is due, then Update, then the coroutines that
        /// wake up, and lets the keys go.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            if (pendingScene >= 0)
            {
                Load();
            }
            Time.deltaTime = deltaTime;
            time += deltaTime;
            List<MonoBehaviour> due;
            while ((due = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in due.Where(b => b.live))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Live().ToList().Where(b => b.started))
            {
                if (behaviour.live)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToList().Where(r => r.wake <= time + 0.0001f))
            {
                routines.Remove(routine);
                if (!routine.owner.destroyed)
                {
                    Step(routine.owner, routine.body);
                }
            }
            keysDown.Clear();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.live);
        }

        static void Load()
        {
            foreach (GameObject gameObject in objects.ToList())
            {
                Object.Destroy(gameObject);
            }
            routines.Clear();
            activeScene = pendingScene;
            pendingScene = -1;
            scenes[activeScene]();
        }

        internal static void Call(MonoBehaviour behaviour, string name)
        {
            (System.Type, string) key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                // Any yielded value other than WaitForSeconds, including a nested IEnumerator,
                // resumes on the next frame here. Unity would instead run a yielded IEnumerator as
                // a nested coroutine and wait for it to finish.
                float wait = body.Current is WaitForSeconds pause ? pause.seconds : 0f;
                routines.Add(new Routine { owner = owner, body = body, wake = time + wait });
            }
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
        }

        /// <summary>
        /// As Unity's serializer does, a public or [SerializeField] list field starts empty, not null.
        /// </summary>
        internal static void Serialize(object target)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(target) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    field.SetValue(target, System.Activator.CreateInstance(field.FieldType));
                }
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.Wake();
            return copy;
        }

        /// <summary>
        /// Destruction here is immediate. Unity delays Destroy until after the current Update loop.
        /// A destroyed component is only flagged and stays in its object's component list, whereas
        /// Unity removes it.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (target is GameObject gameObject && !gameObject.destroyed)
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.Kill();
            }
            target.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        readonly bool inScene;
        bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            components.Add(new Transform { gameObject = this });
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return inScene && active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only Awake is triggered here. Unity also calls OnEnable and OnDisable when an object is
        /// activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Engine.Serialize(component);
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        // Awake runs once per behaviour, when its object is first active in the scene.
        internal void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Engine.Call(behaviour, "Awake");
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Wake();
            }
        }

        internal GameObject Copy(Transform parent)
        {
            // The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)".
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Kill()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        // Each copy has its own fields; a behaviour's copy wakes and starts anew.
        internal virtual Component Clone()
        {
            // This is a shallow copy: lists and references are shared with the original, and a
            // reference to an object inside the copied hierarchy still points at the original.
            // Unity copies serialized lists and remaps such references to the new copy.
            Component clone = (Component)MemberwiseClone();
            if (clone is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal bool live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called here, whereas Unity calls both when it creates a
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T instance = new T();
            Engine.Serialize(instance);
            return instance;
        }
    }

    /// <summary>
    /// Children follow their parent: a child's pose is kept relative to it.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward
        {
            get { return new Vector3(0, 0, 1); }
        }

        public float magnitude
        {
            get { return (float)System.Math.Sqrt(Dot(this, this)); }
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        // Equal within a small distance, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return Dot(a - b, a - b) < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = (target - current).magnitude;
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
            float angle = (float)(System.Math.Acos(System.Math.Min(System.Math.Abs(dot), 1f)) * 2 * 180 / System.Math.PI);
            if (angle <= maxDegreesDelta)
            {
                return to;
            }
            // Spherical interpolation, the short way round, by the allowed share of the angle.
            float sign = dot < 0 ? -1 : 1;
            double half = angle / 2 * System.Math.PI / 180;
            double t = maxDegreesDelta / angle;
            float a = (float)(System.Math.Sin((1 - t) * half) / System.Math.Sin(half));
            float b = (float)(System.Math.Sin(t * half) / System.Math.Sin(half)) * sign;
            return new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w);
        }
    }

    public struct RaycastHit
    {
        public SphereCollider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest sphere collider of an active object that the ray meets, from outside, within
        /// maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            direction = direction * (1 / direction.magnitude);
            foreach (GameObject gameObject in Engine.objects.Where(o => o.activeInHierarchy))
            {
                SphereCollider sphere = gameObject.GetComponent<SphereCollider>();
                if (sphere == null)
                {
                    continue;
                }
                Vector3 offset = origin - gameObject.transform.position;
                float along = Vector3.Dot(offset, direction);
                float outside = Vector3.Dot(offset, offset) - sphere.radius * sphere.radius;
                float square = along * along - outside;
                float distance = -along - (float)System.Math.Sqrt(System.Math.Max(square, 0));
                if (outside > 0 && square >= 0 && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// No physics is simulated in this stub, so these flags are only stored and nothing falls or
    /// moves.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Prints each clip it starts, as a speaker would be heard, and each time it is stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// This is a plain field that stays true until Stop is called. Unity's isPlaying is
        /// read-only and becomes false when the clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            System.Console.WriteLine("heard: " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            System.Console.WriteLine("heard: " + oneShot.name);
        }

        public void Stop()
        {
            isPlaying = false;
            System.Console.WriteLine("silenced: " + gameObject.name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The max is excluded; min comes back when max is not above it.
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// Only three keys exist, and they are numbered 0 to 2. In Unity these keys have other values
    /// (Return is 13), so a numeric key name parses differently.
    /// </summary>
    public enum KeyCode
    {
        Return,
        E,
        Mouse0
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quitting = true;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : System.Attribute
    {
    }

    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string menuName;
    }
}
