// A stand-in for the Unity engine, the host that no registry serves: Unity's names and signatures
// for only the members the game's scripts, the example and the tests call, with just enough
// behaviour (frame loop, input, boxes, rays, contacts) for the scripts to run. Boxes are 2D: z is
// ignored. Engine, the one class Unity does not have, does the engine loop's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The values here run from 0, unlike Unity, where E is 101 and the arrows and digits have
    /// their own codes.
    /// </summary>
    public enum KeyCode { None, E, UpArrow, LeftArrow, RightArrow, Alpha1, Alpha2, Alpha3 }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Any index other than 0 or 1 gives z in this stub, whereas Unity throws for an index
        /// outside 0 to 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// Only a flag is set in this stub; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.quitAsked = true;
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only null converts to false in this stub; in Unity a destroyed object also converts to
        /// false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        // The copy is a new object at that position holding a new component of the original's type.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            // No field values, other components or children are copied in this stub, whereas
            // Unity's Instantiate clones the whole object.
            return (T)(Object)copy.AddComponent(original.GetType());
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
                Engine.behaviours.Add(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// An unknown tag gives an empty array in this stub, whereas Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    // A child keeps its offset to its parent, so it moves when the parent moves. Rotation is not modelled.
    public class Transform : Component
    {
        private Transform parent;
        private Vector3 localPosition;
        internal List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles { get; set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// The direction comes back unchanged here, ignoring rotation and scale, unlike Unity.
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction) => direction;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// A trigger stays set in this stub, whereas Unity resets it once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    // An axis-aligned box of the given size centred on its transform.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position - size * 0.5f;
        internal Vector3 max => transform.position + size * 0.5f;
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// This is a box of the collider's size, 1 by 1 by default. Unity's CharacterController is a
    /// capsule with a default height of 2 and radius of 0.5.
    /// </summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        // Moves along x, then along y, each stopping at the face of any solid box in the way.
        public void Move(Vector3 motion)
        {
            transform.position += new Vector3(Sweep(0, motion.x), 0);
            float dy = Sweep(1, motion.y);
            transform.position += new Vector3(0, dy);
            isGrounded = motion.y < 0 && dy > motion.y;
        }

        private float Sweep(int axis, float d)
        {
            const float e = 1e-4f;
            Vector3 lo = min, hi = max;
            foreach (Collider c in Engine.Solids())
            {
                Vector3 cLo = c.min, cHi = c.max;
                if (cLo[1 - axis] >= hi[1 - axis] - e || lo[1 - axis] >= cHi[1 - axis] - e)
                    continue; // not across the way
                float gap = d > 0 ? cLo[axis] - hi[axis] : cHi[axis] - lo[axis];
                if (d > 0 && gap > -e && gap < d)
                    d = Math.Max(gap, 0);
                if (d < 0 && gap < e && gap > d)
                    d = Math.Min(gap, 0);
            }
            return d;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest solid box the ray enters within maxDistance; a box holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Engine.Solids())
            {
                Vector3 lo = c.min, hi = c.max;
                float near = 0, far = maxDistance;
                bool holds = true;
                for (int i = 0; i < 2; i++)
                {
                    bool inside = origin[i] >= lo[i] && origin[i] <= hi[i];
                    holds &= inside;
                    if (direction[i] == 0)
                    {
                        if (!inside)
                            near = float.MaxValue;
                        continue;
                    }
                    float a = (lo[i] - origin[i]) / direction[i], b = (hi[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (!holds && near <= far && (hitInfo.collider == null || near < best))
                {
                    best = near;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    // The engine loop's part, which Unity does itself: a new scene, and one frame at a time.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(float at, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        internal static float time;
        public static string sceneLoaded;
        public static bool quitAsked;

        public static void NewScene(string name)
        {
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            touching.Clear();
            time = 0;
            Input.held.Clear();
            sceneLoaded = name;
            quitAsked = false;
        }

        // Input and Time, then Start on what has not started, Update, the Invokes that are due, contacts.
        public static void Frame(float dt, params KeyCode[] keys)
        {
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            Time.deltaTime = dt;
            time += dt;
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.enabled)
                    Call(b, "Update");
            }
            foreach (var due in invokes.Where(i => i.at <= time + 1e-3f).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            Contacts();
        }

        internal static IEnumerable<Collider> Solids() =>
            objects.SelectMany(o => o.components.OfType<BoxCollider>()).Where(c => c.enabled && !c.isTrigger);

        // Two enabled colliders of different objects touch while their boxes overlap or lie within 0.01.
        private static void Contacts()
        {
            // Every pair of enabled colliders gets messages here, even two static boxes. Unity
            // sends them only when a Rigidbody, or for triggers a CharacterController, is in the
            // pair.
            List<Collider> all = objects.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject != b.gameObject && Enumerable.Range(0, 2).All(k => a.min[k] <= b.max[k] + 0.01f && b.min[k] <= a.max[k] + 0.01f))
                        now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in touching.Except(now).ToList())
                Send(a, b, "Exit");
            foreach ((Collider a, Collider b) in now.Except(touching).ToList())
                Send(a, b, "Enter");
            touching = now;
        }

        private static void Send(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>())
                    Call(m, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? other : new Collision { gameObject = other.gameObject });
            }
        }

        // Start, Update and the messages are private in the scripts: they are called by name, as Unity does.
        private static void Call(MonoBehaviour target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only the name is recorded here and every object stays, whereas Unity replaces the scene.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.sceneLoaded = sceneName;
    }
}
