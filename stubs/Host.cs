// Stand-in for the Unity engine's player loop, not a rebuilt engine: the host that holds the scene,
// steps it frame by frame, sends the scripts their messages and plays the keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Host
    {
        internal const float step_seconds = 0.02f;
        const float early = step_seconds / 4;
        static int frame;
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<(UnityEngine.Object obj, float due)> destroys = new List<(UnityEngine.Object, float)>();
        internal static readonly List<Timer> timers = new List<Timer>();
        public static readonly List<GameObject> scene = new List<GameObject>();
        // What a player would hear or see: sounds played or stopped, camera shakes.
        public static readonly List<string> lines = new List<string>();
        public static float time => frame * step_seconds;

        internal class Timer
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public float due, repeat;
            public bool done;
        }

        public static void reset()
        {
            scene.Clear();
            lines.Clear();
            destroys.Clear();
            timers.Clear();
            contacts.Clear();
            Physics2D.ignored.Clear();
            Input.held.Clear();
            Input.released.Clear();
            frame = 0;
        }

        // A GameObject kept out of the scene, for Instantiate to copy into it.
        public static GameObject prefab(string name)
        {
            var g = new GameObject(name) { inScene = false };
            scene.Remove(g);
            return g;
        }

        public static void press(KeyCode key) => Input.held.Add(key);
        public static void release(KeyCode key)
        {
            if (Input.held.Remove(key)) Input.released.Add(key);
        }

        internal static void print(string line)
        {
            lines.Add(line);
            Console.WriteLine(line);
        }

        public static void run(float seconds)
        {
            for (int n = (int)MathF.Round(seconds / step_seconds); n > 0; n--) step();
        }

        public static void step()
        {
            foreach (var b in behaviours(false))
            {
                b.started = true;
                send(b, "Start");
            }
            foreach (var b in behaviours(true)) send(b, "FixedUpdate");
            physics();
            foreach (var b in behaviours(true)) send(b, "Update");
            for (int i = 0; i < timers.Count; i++)
            {
                Timer t = timers[i];
                if (t.done || t.due > time + early) continue;
                if (!t.owner.gameObject.inScene) t.done = true;
                else if (t.routine != null) advance(t);
                else
                {
                    send(t.owner, t.method);
                    t.due += t.repeat;
                    t.done = t.repeat <= 0;
                }
            }
            timers.RemoveAll(t => t.done);
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due > time + early) continue;
                var g = destroys[i].obj as GameObject;
                destroys.RemoveAt(i--);
                if (g == null || !g.inScene) continue;
                g.inScene = false;
                scene.Remove(g);
                message(g, "OnDestroy", null);
            }
            Input.released.Clear();
            frame++;
        }

        /// <summary>
        /// Only started is checked, not enabled, so a disabled script still gets Start, FixedUpdate
        /// and Update here; Unity skips those on a disabled script.
        /// </summary>
        static List<MonoBehaviour> behaviours(bool started) =>
            scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.started == started).ToList();

        // Messages are found by name at any access level; a script without one is skipped.
        internal static object send(object target, string message, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
                methods[(type, message)] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        static void message(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) send(b, message, arg);
        }

        // A coroutine runs to its first yield at once, then resumes after its wait, or next step.
        internal static void start(Timer t)
        {
            advance(t);
            if (!t.done) timers.Add(t);
        }

        static void advance(Timer t)
        {
            if (!t.routine.MoveNext()) t.done = true;
            else t.due = time + ((t.routine.Current as WaitForSeconds)?.seconds ?? step_seconds);
        }

        // The copy takes the original's tag, layer, pose, components and their public fields; fields
        // that named the original's own object or components name the copy's.
        internal static T copy<T>(T original) where T : UnityEngine.Object
        {
            GameObject from = original as GameObject ?? (original as Component).gameObject;
            var to = new GameObject(from.name + "(Clone)") { tag = from.tag, layer = from.layer };
            // Only rotation is copied, not position or scale, so Instantiate without a position
            // puts the copy at the origin; Unity's copy keeps the original's position and scale.
            to.transform.localRotation = from.transform.rotation;
            for (int i = 1; i < from.components.Count; i++) to.add(from.components[i].GetType());
            for (int i = 0; i < from.components.Count; i++)
                foreach (FieldInfo f in from.components[i].GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object v = f.GetValue(from.components[i]);
                    if (v == from) v = to;
                    else if (v is Component c && c.gameObject == from) v = to.components[from.components.IndexOf(c)];
                    f.SetValue(to.components[i], v);
                }
            return original is GameObject ? (T)(object)to : (T)(object)to.components[from.components.IndexOf(original as Component)];
        }

        // Plain physics: bodies move by their velocity; circles that overlap are in contact.
        static void physics()
        {
            List<GameObject> objects = scene.ToList();
            foreach (var body in objects.SelectMany(g => g.components.OfType<Rigidbody2D>()))
                body.transform.position += (Vector3)(body.velocity * step_seconds);
            var colliders = objects.SelectMany(g => g.components.OfType<CircleCollider2D>()).ToList();
            var centres = colliders.Select(c => c.transform.position).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || Physics2D.ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    bool touching = Vector3.Distance(centres[i], centres[j]) < a.radius * a.transform.localScale.x + b.radius * b.transform.localScale.x;
                    // Two non-trigger colliders get only OnCollisionEnter2D here; Unity also sends
                    // OnCollisionStay2D while they touch and OnCollisionExit2D when they part.
                    if (touching && contacts.Add((a, b))) both("Enter2D", a, b);
                    else if (touching && (a.isTrigger || b.isTrigger)) both("Stay2D", a, b);
                    else if (!touching && contacts.Remove((a, b)) && (a.isTrigger || b.isTrigger)) both("Exit2D", a, b);
                }
            contacts.RemoveWhere(c => !c.Item1.gameObject.inScene || !c.Item2.gameObject.inScene);
        }

        // A trigger on either side makes it a trigger contact; else both collide.
        static void both(string message, Collider2D a, Collider2D b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (a.isTrigger || b.isTrigger) Host.message(self.gameObject, "OnTrigger" + message, other);
                else Host.message(self.gameObject, "OnCollision" + message, new Collision2D { gameObject = other.gameObject });
        }
    }
}
