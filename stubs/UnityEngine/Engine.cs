// A stand-in for the game engine (UnityEngine): the frame step, time, input and the small helpers
// the scripts call. It runs the scripts' messages by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> world = new List<GameObject>(), pending = new List<GameObject>();
        internal static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static bool loading;
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wake;
            public int frame;
        }

        /// <summary>
        /// Time moves only by the step passed in, not by the clock as in Unity. Objects made during
        /// a frame join the world, and get Awake, only at the start of the next frame; Unity calls
        /// Awake on an active object as soon as it is made.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frame++;
            world.AddRange(pending);
            pending.Clear();
            List<GameObject> active = world.FindAll(o => o.activeSelf);

            foreach (MonoBehaviour b in Behaviours(active, false))
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in Behaviours(active, true))
                if (!b.started) { b.started = true; Send(b, "Start"); }

            var colliders = new List<Collider>();
            foreach (GameObject o in active)
                foreach (Component c in o.components)
                {
                    if (c is AI.NavMeshAgent agent && !agent.isStopped) agent.Move(deltaTime);
                    if (c is Collider collider && collider.enabled) colliders.Add(collider);
                }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A pair here needs only one trigger, while Unity also needs a Rigidbody on
                    // one of the two objects before it sends trigger messages.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var pair in now)
                if (!touching.Contains(pair)) Touch(pair, "OnTriggerEnter");
            foreach (var pair in now) Touch(pair, "OnTriggerStay");
            foreach (var pair in touching)
                if (!now.Contains(pair)) Touch(pair, "OnTriggerExit");
            touching = now;

            foreach (MonoBehaviour b in Behaviours(active, true)) Send(b, "Update");

            foreach (Routine r in routines.ToArray())
                if (!r.owner.gameObject || r.frame < frame && Time.time >= r.wake && !Advance(r)) routines.Remove(r);

            foreach (var d in destroys.ToArray())
                if (Time.time >= d.due) { destroys.Remove(d); Remove(d.obj); }
            if (loading) Clear();
            Input.EndFrame();
        }

        public static void Reset()
        {
            Clear();
            Time.time = Time.deltaTime = 0;
            Input.Reset();
            SceneManager.active = 0;
            AudioSource.heard.Clear();
        }

        internal static void Run(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            if (!r.steps.MoveNext()) return false;
            r.frame = frame;
            r.wake = Time.time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects, bool enabledOnly)
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
                foreach (Component c in o.components)
                    if (c is MonoBehaviour b && (b.enabled || !enabledOnly)) found.Add(b);
            return found;
        }

        static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Touch((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour m in Behaviours(new[] { pair.a.gameObject }, false)) Send(m, message, pair.b);
            foreach (MonoBehaviour m in Behaviours(new[] { pair.b.gameObject }, false)) Send(m, message, pair.a);
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject o)
            {
                world.Remove(o);
                pending.Remove(o);
                o.transform.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
        }

        static void Clear()
        {
            world.AddRange(pending);
            foreach (GameObject o in world.ToArray()) Remove(o);
            destroys.Clear();
            routines.Clear();
            touching.Clear();
            loading = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only four keys, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { W, A, S, D }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool[] held = new bool[3], down = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keys.Add(key);
            else keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            down[button] |= pressed && !held[button];
            held[button] = pressed;
        }

        internal static void EndFrame() => Array.Clear(down);

        internal static void Reset()
        {
            keys.Clear();
            Array.Clear(held);
            Array.Clear(down);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 800 by 600, unlike Unity, which reports the window's actual size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
