// Stand-in for the Unity engine's player loop: script lifecycle, coroutines, frames and the
// callbacks that plugins hand back to the game loop. A host (the example, the tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        // Seconds of game time per frame.
        public static float FrameTime = 0.02f;
        public static bool QuitRequested;
        public static int FrameCount;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Task, Action>> pending = new List<KeyValuePair<Task, Action>>();

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        // Forgets the loaded scene, as a fresh start of the player does.
        public static void Reset()
        {
            objects.Clear();
            live.Clear();
            routines.Clear();
            pending.Clear();
            QuitRequested = false;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            GUI.pressed.Clear();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f && !QuitRequested; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            // A fixed step here, FrameTime times timeScale. Unity measures the real time between
            // frames instead.
            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (var item in pending.ToArray())
            {
                try { item.Key.Wait(); } catch (AggregateException) { }
                pending.Remove(item);
                Guard(item.Value);
            }
            foreach (var b in Running().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            // Called exactly once per frame here. Unity calls FixedUpdate at its own fixed rate,
            // which can be zero or several times in one frame.
            if (Time.timeScale > 0) foreach (var b in Running()) Call(b, "FixedUpdate");
            foreach (var b in Running()) Call(b, "Update");
            foreach (var c in routines.ToArray())
            {
                if (c.frame == FrameCount || !routines.Contains(c)) continue;
                c.wait -= Time.deltaTime;
                if (c.wait <= 0) Step(c);
            }
            // Once per frame here. Unity calls OnGUI once for each GUI event, usually more than
            // once a frame.
            foreach (var b in Running()) Call(b, "OnGUI");
            GUI.pressed.Clear();
        }

        static Behaviour[] Running()
        {
            return live.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy).ToArray();
        }

        // Sends OnApplicationPause(paused) or OnApplicationQuit to every script.
        public static void SendToAll(string methodName, params object[] args)
        {
            foreach (var b in live.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToArray()) Call(b, methodName, args);
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
        }

        internal static MethodInfo Find(object target, string methodName, int argumentCount)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argumentCount);
        }

        internal static void Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = Find(target, methodName, args.Length);
            if (method != null) Guard(() => method.Invoke(target, args));
        }

        internal static void Pending(Task task, Action done) { pending.Add(new KeyValuePair<Task, Action>(task, done)); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, bool keepWhenInactive)
        {
            var c = new Coroutine { owner = owner, routine = routine, keepWhenInactive = keepWhenInactive, frame = FrameCount };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { routines.Remove(c); return; }
            var wait = c.routine.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds resumes next frame here, including a nested
            // coroutine or WaitForEndOfFrame. Unity would wait for a nested coroutine to finish.
            c.wait = wait == null ? 0 : wait.seconds;
            c.frame = FrameCount;
        }

        internal static Component Add(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            live.Add(c);
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        static void Sleep(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.awoken && b.enabled) Call(b, "OnDisable");
            routines.RemoveAll(r => r.owner == c && !r.keepWhenInactive);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            bool wasActive = go.activeInHierarchy;
            go.activeSelf = value;
            ActiveChanged(go, wasActive);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now != wasActive) Visit(go, now);
        }

        static void Visit(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
                if (active) Wake(c); else Sleep(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Visit(child.gameObject, active);
        }

        /// <summary>
        /// Teardown happens at once here. Unity's Destroy waits until the end of the current
        /// frame's update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                Teardown(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (var c in go.components.ToArray()) Teardown(c);
            go.transform.SetParent(null);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Teardown(Component c)
        {
            if (c.gameObject.activeInHierarchy) Sleep(c);
            routines.RemoveAll(r => r.owner == c);
            Call(c, "OnDestroy");
            c.destroyed = true;
            live.Remove(c);
        }

        // Copies an object with its children and components; references inside the copied
        // hierarchy are pointed at the copies, and the copy wakes once it is whole.
        internal static Object Clone(Object original)
        {
            var go = original as GameObject;
            if (go == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(go, map, null);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                Remap(c, map);
            copy.asset = false;
            if (copy.activeInHierarchy) Visit(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(go.name + (parent == null ? "(Clone)" : "")) { asset = parent == null };
            copy.activeSelf = go.activeSelf;
            copy.transform.SetParent(parent);
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.localRotation = go.transform.localRotation;
            copy.transform.localScale = go.transform.localScale;
            foreach (var c in go.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)c.ShallowCopy();
                if (cc is Behaviour b) { b.awoken = false; b.started = false; }
                cc.gameObject = copy;
                copy.components.Add(cc);
                live.Add(cc);
                map[c] = cc;
            }
            foreach (var child in go.transform.children)
                CopyTree(child.gameObject, map, copy.transform);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Events.UnityEvent e) f.SetValue(c, e.Copy(map));
                }
        }
    }
}
