// Stand-in for the Unity engine (host): the fixed 0.02 s loop, coroutines, plain 2D physics, key
// input, scene loading and the one-line text screen that stands in for the renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using static System.FormattableString;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string scene, pending;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = held;
        static int steps;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touches = new HashSet<(Collider2D, Collider2D)>();

        class Routine
        {
            public Component owner;
            public IEnumerator body;
            public double due;
        }

        public static double time => steps * (double)step;

        // Destroys every object and runs the builder registered for the name.
        public static void Load(string name)
        {
            roots.ForEach(root => root.Kill());
            roots.Clear();
            routines.Clear();
            started.Clear();
            touches.Clear();
            scene = name;
            pending = null;
            scenes[name]();
        }

        // The keys are down on the first step and held for all of them.
        public static void Play(int count, params KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
            for (int i = 0; i < count; i++)
            {
                down = i == 0 ? held : new HashSet<KeyCode>();
                Step();
            }
            held = down = new HashSet<KeyCode>();
        }

        /// <summary>
        /// Each step runs exactly one FixedUpdate and one Update per script, unlike Unity, where
        /// FixedUpdate may run zero or several times per frame.
        /// </summary>
        static void Step()
        {
            steps++;
            var scripts = Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts) if (Live(script) && started.Add(script)) Call(script, "Start");
            foreach (var script in scripts) if (Live(script)) Call(script, "FixedUpdate");
            Physics();
            foreach (var script in scripts) if (Live(script)) Call(script, "Update");
            foreach (var routine in routines.ToList()) if (routine.due <= time + 1e-6) Resume(routine);
            if (pending != null) Load(pending);
        }

        static bool Live(MonoBehaviour script) => script.enabled && script.gameObject.activeInHierarchy;

        // Scripts' methods are found by name, private ones included, as Unity does.
        internal static void Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

        // Runs to the first yield now; `null` waits one step, WaitForSeconds its time.
        internal static void Run(Component owner, IEnumerator body) => Resume(new Routine { owner = owner, body = body });

        static void Resume(Routine routine)
        {
            routines.Remove(routine);
            // Only a destroyed owner ends a routine here. Unity also stops coroutines when the
            // object is deactivated.
            if (routine.owner.gameObject.destroyed || !routine.body.MoveNext()) return;
            routine.due = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : step);
            routines.Add(routine);
        }

        internal static List<GameObject> Objects()
        {
            var all = new List<GameObject>();
            void Add(GameObject o)
            {
                all.Add(o);
                o.transform.children.ForEach(c => Add(c.gameObject));
            }
            roots.ForEach(Add);
            return all;
        }

        // Bodies move by their velocity; colliders that start to overlap are told of each other.
        static void Physics()
        {
            var components = Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            // No gravity acts here, unlike Unity, where a Rigidbody2D falls by default.
            foreach (var body in components.OfType<Rigidbody2D>().Where(b => b.simulated))
                body.transform.position += new Vector3(body.velocity.x * step, body.velocity.y * step);
            var colliders = components.OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled colliders under different roots touch here, with no trigger flag or
            // Rigidbody2D needed as in Unity. Only the start of an overlap is sent, with no stay
            // or exit calls.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].transform.root != colliders[j].transform.root && Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            var starting = now.Where(pair => !touches.Contains(pair)).ToList();
            touches = now;
            foreach (var (a, b) in starting)
                if (a.enabled && b.enabled)
                {
                    Send(a, b);
                    Send(b, a);
                }
        }

        /// <summary>
        /// Sizes are compared as axis-aligned boxes, ignoring scale and rotation, which Unity
        /// applies.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
        }

        static void Send(Collider2D to, Collider2D other)
        {
            foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(script, "OnTriggerEnter2D", other);
        }

        // A hidden object's touches end at once.
        internal static void EndTouches() =>
            touches.RemoveWhere(pair => !pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy);

        public static string Screen()
        {
            var parts = new List<string> { Invariant($"t={time:F2} view={Camera.main?.transform.position.x:F2}") };
            foreach (GameObject root in roots)
            {
                var seen = new List<string>();
                Show(root, seen);
                if (seen.Count > 0) parts.Add(string.Join(" ", seen));
            }
            return string.Join(" | ", parts);
        }

        static void Show(GameObject o, List<string> seen)
        {
            if (!o.activeSelf) return;
            float x = o.transform.position.x;
            int angle = ((int)Math.Round(o.transform.eulerAngles.z) % 360 + 360) % 360;
            foreach (Component c in o.components)
            {
                if (c is Renderer renderer && renderer.enabled) seen.Add(Invariant($"{o.name}@{x:F2}") + (angle != 0 ? $" r={angle}" : ""));
                if (c is Canvas canvas && canvas.enabled) seen.Add(o.name);
                if (c is Image image && o.GetComponentInParent<Canvas>().enabled) seen.Add(Invariant($"{o.name}={image.fillAmount:F2}"));
            }
            o.transform.children.ForEach(c => Show(c.gameObject, seen));
        }
    }
}
