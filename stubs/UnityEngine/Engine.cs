// Stand-in for the game engine's runtime (UnityEngine): the life cycle of behaviours, messages found
// by name, Instantiate, scene loading and the frame loop. The engine runs the loop itself; here a host
// (the example, a test) builds scenes with RegisterScene/LoadScene and calls Step once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Every piece of engine state sits in static fields shared by all scenes and runs, so only
    /// Reset returns it to a clean start. Step drives one frame, Send finds handlers by name
    /// through reflection and caches them in methods, and the life-cycle methods react to the
    /// active, enabled and parent changes that the object model reports. DestroyNow is the only
    /// place that marks objects destroyed and takes them off the lists that Step walks.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loading;
        static string pendingScene;
        static float fixedTime, fixedAccumulator;

        internal sealed class Routine
        {
            public readonly Stack<IEnumerator> body = new Stack<IEnumerator>();
            public float resumeAt;
        }

        /// <summary>Tells the engine how to build a scene by name, as a scene file would hold it.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Ends every object not kept with DontDestroyOnLoad, then builds and starts the named scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var g in Objects.Where(g => g.transform.parent == null && !kept.Contains(g)).ToList())
                DestroyNow(g);
            Application.loadedLevelName = name;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            loading++;
            try { build(); } finally { loading--; }
            foreach (var g in Objects.ToList())
                if (g.activeInHierarchy) Awaken(g, false);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Ends every object, kept ones too, and every pending call: a clean engine for the next run,
        /// which reads the saved preferences again.</summary>
        public static void Reset()
        {
            PlayerPrefs.Unload();
            foreach (var g in Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            kept.Clear(); invokes.Clear(); destroys.Clear();
            pendingScene = null;
            Time.time = fixedTime = fixedAccumulator = 0;
            Time.timeScale = 1;
            Input.Clear();
        }

        /// <summary>Runs one frame of dt seconds: fixed steps with physics, Update, invokes, coroutines,
        /// animation, LateUpdate and OnGUI, then due destroys and a requested scene load.</summary>
        public static void Step(float dt)
        {
            float scaled = dt * Time.timeScale;
            StartPending();
            fixedAccumulator += scaled;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.time = fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.time = fixedTime + fixedAccumulator;
            Time.deltaTime = scaled;
            StartPending();
            Broadcast("Update");
            RunInvokes();
            RunRoutines();
            foreach (var a in Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList())
                if (a.enabled) a.Advance(Time.deltaTime);
            Broadcast("LateUpdate");
            GUI.drawn.Clear();
            // Unity calls OnGUI at least twice a frame, once for each GUI event such as layout and
            // repaint. This stub sends it once per Step, after GUI.drawn has been cleared.
            Broadcast("OnGUI");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        /// <summary>Runs frames of dt seconds until the given game time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void StartPending()
        {
            foreach (var b in Live().Where(b => !b.started).ToList())
                if (b.isActiveAndEnabled && !b.started && !b.destroyed) { b.started = true; Send(b, "Start", null); }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Live().ToList())
                if (b.isActiveAndEnabled && b.started && !b.destroyed) Send(b, message, null);
        }

        internal static void Register(GameObject g) => Objects.Add(g);

        // ---- messages by name ----

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls the named method if the behaviour has one; an exception is logged, as the engine does.</summary>
        internal static bool Send(MonoBehaviour b, string name, object arg)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- life cycle ----

        static void Awaken(GameObject g, bool recurse)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!g.activeInHierarchy || b.destroyed) break;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake", null); }
                if (b.enabled && !b.onEnableCalled && g.activeInHierarchy) { b.onEnableCalled = true; Send(b, "OnEnable", null); }
            }
            if (recurse)
                foreach (Transform c in g.transform)
                    if (c.gameObject.activeInHierarchy) Awaken(c.gameObject, true);
        }

        static void Disable(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                b.routines.Clear();
                if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable", null); }
            }
            foreach (Transform c in g.transform)
                if (c.gameObject.activeSelf) Disable(c.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (loading > 0) return;
            if (active) Awaken(g, true); else Disable(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading == 0 && c.gameObject.activeInHierarchy && c is MonoBehaviour) Awaken(c.gameObject, false);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (loading > 0 || !(c is MonoBehaviour b) || !b.awoken || !c.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.onEnableCalled) { b.onEnableCalled = true; Send(b, "OnEnable", null); }
            else if (!b.enabled && b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable", null); }
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) kept.Add(g.transform.root.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Unity sends OnDestroy to each behaviour it destroys if the behaviour had been active.
        /// Here no OnDestroy message is ever sent, to a destroyed component or to the behaviours
        /// under a destroyed object. OnDisable is the only message they receive.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable", null); }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var g = (GameObject)obj;
            if (g.activeInHierarchy) Disable(g);
            foreach (var t in g.transform.SelfAndDescendants().ToList())
            {
                foreach (var comp in t.gameObject.components) comp.destroyed = true;
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
                kept.Remove(t.gameObject);
            }
            g.transform.SetParent(null, false);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        // ---- invokes and coroutines ----

        internal static void Invoke(MonoBehaviour b, string method, float delay) => invokes.Add((b, method, Time.time + delay));
        internal static void CancelInvoke(MonoBehaviour b) => invokes.RemoveAll(i => i.target == b);

        static void RunInvokes()
        {
            while (true)
            {
                var due = invokes.Where(i => i.at <= Time.time + 1e-5f).OrderBy(i => i.at).FirstOrDefault();
                if (due.target is null) return;
                invokes.Remove(due);
                if (!due.target.destroyed && !Send(due.target, due.method, null))
                    Debug.LogError("Trying to Invoke method: " + due.target.GetType().Name + "." + due.method + " couldn't be called.");
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator body)
        {
            var r = new Routine();
            r.body.Push(body);
            if (Advance(r)) b.routines.Add(r);
            return new Coroutine();
        }

        /// <summary>Runs a routine to its next wait; false once it has ended.</summary>
        static bool Advance(Routine r)
        {
            while (r.body.Count > 0)
            {
                bool more;
                try { more = r.body.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); return false; }
                if (!more) { r.body.Pop(); continue; }
                object y = r.body.Peek().Current;
                // Any other yielded value, including null and the empty Coroutine from a nested
                // StartCoroutine, sets resumeAt to the current time. A routine started from Start
                // or Update therefore advances again in the same Step's RunRoutines, and a yielded
                // Coroutine is never waited on. Unity resumes after a null yield on the next frame
                // and waits for a yielded Coroutine to finish.
                if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                else if (y is IEnumerator inner) { r.body.Push(inner); continue; }
                else r.resumeAt = Time.time;
                return true;
            }
            return false;
        }

        static void RunRoutines()
        {
            foreach (var b in Live().Where(b => b.routines.Count > 0).ToList())
                foreach (var r in b.routines.ToList())
                    if (r.resumeAt <= Time.time + 1e-5f && b.routines.Contains(r) && !Advance(r)) b.routines.Remove(r);
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(pair.Key, pair.Value, map, 0);
            }
            finally { loading--; }
            clone.name = source.name + "(Clone)";
            clone.transform.position = position ?? source.transform.position;
            clone.transform.rotation = rotation ?? source.transform.rotation;
            if (clone.activeSelf && loading == 0) Awaken(clone, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = g.AddComponent(c.GetType());
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            if (!source.activeSelf) g.SetActive(false);
            return g;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CloneValue(e, map, depth));
                    return list;
            }
            var type = v.GetType();
            if (type.IsClass && type != typeof(string) && type.IsSerializable && depth < 10)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        /// <summary>As the engine's serializer does, null public array, List and string fields start empty.</summary>
        internal static void InitSerializedFields(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
