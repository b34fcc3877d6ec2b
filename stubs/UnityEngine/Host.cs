// Stands in for the Unity engine (the host that loads the game's scripts): the frame loop and its
// messages, time, touch input, sphere colliders with triggers and a sphere cast, and the plain
// components that the scripts drive. Animator only keeps its parameters, AudioSource only its state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: runs the frames of the scene and clears it.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static int frames;

        /// <summary>The objects of the scene, destroyed ones left out.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Empties the scene, the pending calls, the touches and the clock.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroying.Clear();
            invokes.Clear();
            overlaps.Clear();
            frames = 0;
            Time.time = 0;
            Input.touches = new Touch[0];
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Time.fixedDeltaTime)
                Step();
        }

        /// <summary>One frame of fixedDeltaTime: Start, FixedUpdate, triggers, Update, due Invoke calls, then destruction.</summary>
        public static void Step()
        {
            Time.deltaTime = Time.fixedDeltaTime;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live)
                if (!b.started && IsLive(b)) { b.started = true; Send(b, "Start"); }
            foreach (var b in live)
                if (IsLive(b)) Send(b, "FixedUpdate");
            Triggers();
            foreach (var b in live)
                if (IsLive(b)) Send(b, "Update");
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.target.gameObject.destroyed) Send(call.target, call.method);
            }
            foreach (var o in destroying) o.destroyed = true;
            destroying.Clear();
            objects.RemoveAll(o => IsDestroyed(o.transform));
            Time.time = ++frames * Time.fixedDeltaTime;
        }

        static bool IsDestroyed(Transform t) => t != null && (t.gameObject.destroyed || IsDestroyed(t.parent));

        static bool IsLive(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Triggers()
        {
            var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Except(overlaps).ToList())
                Touching(a, b, "OnTriggerEnter");
            foreach (var (a, b) in overlaps.Except(now).ToList())
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                    Touching(a, b, "OnTriggerExit");
            overlaps = now;
        }

        /// <summary>Tells both sides, each on its own object and on the object of the Rigidbody that it belongs to.</summary>
        static void Touching(Collider a, Collider b, string message)
        {
            Tell(a, b, message);
            Tell(b, a, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            Transform body = self.transform;
            while (body != null && body.GetComponent<Rigidbody>() == null) body = body.parent;
            foreach (var o in new[] { self.gameObject, body?.gameObject }.Distinct())
                if (o != null)
                    foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                        Send(b, message, other);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;

        /// <summary>This frame's touches, set by the device's side.</summary>
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    /// <summary>A sphere around its object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Rigidbody : Component { }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            direction.Normalize();
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest collider that a sphere moved along the ray meets; colliders it overlaps at the start are left out.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var c in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
            {
                Vector3 offset = ray.origin - c.transform.position;
                float reach = radius + c.radius;
                float start = Vector3.Dot(offset, offset) - reach * reach;
                float along = Vector3.Dot(offset, ray.direction);
                float square = along * along - start;
                if (start <= 0 || square < 0) continue;
                float distance = -along - MathF.Sqrt(square);
                if (distance >= 0 && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>Keeps the parameters that scripts set; nothing moves by animation.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float speed = 1;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
    }

    /// <summary>Plays no sound; it only knows whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Debug
    {
        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Keeps no saved data, so there is nothing to delete.</summary>
    public static class PlayerPrefs
    {
        public static void DeleteAll() { }
    }
}
