// Stand-in for the Unity player loop: the host (example, tests) builds objects in code and runs frames here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        internal static double time;
        internal static string pendingLevel;
        class Inv { public MonoBehaviour mb; public string name; public double at; public float repeat; }

        // Everything Debug.Log* printed since the last Reset, as "Log: text", "Warning: text", "Error: text".
        public static readonly List<string> Logs = new List<string>();
        // Builds the scene of a level when Application.LoadLevel loads it (the scene file's part).
        public static Action<string> LevelLoader;
        public static string DataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

        // A GameObject kept out of the scene, like a prefab asset: its scripts do not run until it is instantiated.
        public static GameObject Prefab(string name, GameObject parent = null)
        {
            var go = new GameObject(name, parent == null);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static int DeclareLayer(string name)
        {
            // Declared layers are numbered from 8 up, like Unity's user layers. The count is not
            // capped here, while Unity has only layers 0 to 31.
            if (!layers.TryGetValue(name, out var i)) layers[name] = i = Math.Max(7, layers.Values.Max()) + 1;
            return i;
        }
        internal static int LayerIndex(string name) { return layers.TryGetValue(name, out var i) ? i : -1; }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); Logs.Clear();
            Physics.contacts.Clear();
            time = 0; Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1f;
            pendingLevel = null; Application.Reset();
            Input.Reset();
            PlayerPrefs.Load();
        }

        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            // dt is used as given, with no cap like Unity's Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            Time.time = (float)time;
            foreach (var c in Components<MonoBehaviour>()) if (!c.started && c.live) { c.started = true; Call(c, "Start"); }
            // Only Start and Update are called on scripts each frame; Unity's FixedUpdate and
            // LateUpdate never run here.
            foreach (var c in Components<MonoBehaviour>()) if (c.started && c.live) Call(c, "Update");
            RunRoutines(false);
            foreach (var v in invokes.ToArray())
            {
                if (!v.mb) { invokes.Remove(v); continue; }
                if (time + 1e-6 < v.at) continue;
                if (v.repeat > 0) v.at += v.repeat; else invokes.Remove(v);
                // A name with no matching method is skipped silently here; Unity logs an error
                // that the invoked method couldn't be called.
                Call(v.mb, v.name);
            }
            foreach (var a in Components<AI.NavMeshAgent>()) a.Tick(Time.deltaTime);
            foreach (var a in Components<Animator>()) a.Tick(Time.deltaTime);
            // Contacts are handled once per Step, after Update, agents and animators. Unity
            // handles them in its fixed-timestep physics, which runs before Update.
            Physics.Contacts();
            RunRoutines(true);
            foreach (var d in doomed.ToArray())
                if (d.Value <= time + 1e-6) { doomed.Remove(d); if (d.Key) DestroyNow(d.Key); }
            if (pendingLevel != null) LoadLevelNow();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double end = time + seconds - 1e-6;
            while (time < end) Step(dt);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 10f, float dt = 1f / 60f)
        {
            double end = time + maxSeconds - 1e-6;
            while (!done() && time < end) { Step(dt); Thread.Sleep(1); }
            return done();
        }

        public static void Quit()
        {
            foreach (var go in SceneObjects()) foreach (var c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void LoadLevelNow()
        {
            var name = pendingLevel; pendingLevel = null;
            foreach (var go in SceneObjects()) if (go.transform.parentT == null && !go.keep) DestroyNow(go);
            Application.loadedLevelName = name;
            LevelLoader?.Invoke(name);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static GameObject[] SceneObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.asset).ToArray(); }
        internal static List<T> Components<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in SceneObjects()) if (go.activeInHierarchy) foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        // Lifecycle: Awake once the object is active, then OnEnable/OnDisable as active-and-enabled changes.
        internal static void Sync(Component c)
        {
            if (c.destroyed || !(c is MonoBehaviour m)) return;
            bool act = c.gameObject.activeInHierarchy;
            if (act && !c.awoken) { c.awoken = true; Call(c, "Awake"); if (c.destroyed) return; }
            bool on = act && m.enabled;
            if (on == c.live) return;
            c.live = on;
            if (!act) StopRoutines(m, r => true);
            Call(c, on ? "OnEnable" : "OnDisable");
        }
        internal static void SyncTree(Transform t)
        {
            foreach (var c in t.gameObject.components.ToArray()) Sync(c);
            foreach (var ch in t.children.ToArray()) SyncTree(ch);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "::" + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        internal static void Call(Component c, string name, object arg = null) { if (!c.destroyed) Message(c, name, arg); }
        // Calls the method of that name (any access, base classes too); an IEnumerator result runs as a coroutine.
        internal static bool Message(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator it) StartRoutine((MonoBehaviour)c, it, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogError(m.Name + ": " + e.Message); }
            return true;
        }

        // Coroutines: run at once to the first yield, then resume in the frame's coroutine phase.
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator it, string name)
        {
            if (it == null) return null;
            var co = new Coroutine { owner = mb, methodName = name };
            co.stack.Push(it);
            routines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
                co.wait = y; co.frame = Time.frameCount; co.endOfFrame = y is WaitForEndOfFrame;
                if (y is WaitForSeconds w) co.until = time + w.seconds;
                return;
            }
            co.done = true;
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done || !co.owner) { co.done = true; routines.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame || !co.owner.gameObject.activeInHierarchy) continue;
                if (!endOfFrame && co.frame >= Time.frameCount) continue;
                if (co.wait is WaitForSeconds && time + 1e-5 < co.until) continue;
                if (co.wait is Coroutine other && !other.done) continue;
                Advance(co);
                Finished(co);
            }
        }
        static void Finished(Coroutine co)
        {
            if (!co.done) return;
            routines.Remove(co);
            foreach (var w in routines.ToArray()) if (w.wait == co && !w.done) { Advance(w); Finished(w); }
        }
        internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in routines) if (co.owner == (object)mb && which(co)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float t, float repeat) { invokes.Add(new Inv { mb = mb, name = name, at = time + t, repeat = repeat }); }
        internal static void CancelInvokes(MonoBehaviour mb, string name) { invokes.RemoveAll(v => v.mb == (object)mb && (name == null || v.name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(v => v.mb == (object)mb && (name == null || v.name == name)); }

        internal static void ScheduleDestroy(Object obj, double at) { doomed.Add(new KeyValuePair<Object, double>(obj, at)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var comps = new List<Component>();
            var gos = new List<GameObject>();
            if (obj is GameObject go) Gather(go.transform, gos, comps);
            else if (obj is Component c) comps.Add(c);
            else { obj.destroyed = true; return; }
            foreach (var c in comps) if (c.live) { c.live = false; Call(c, "OnDisable"); }
            foreach (var c in comps) if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopRoutines(mb, r => true); CancelInvokes(mb, null); }
                if (gos.Count == 0) c.gameObject.components.RemoveAll(x => (object)x == c);
            }
            foreach (var g in gos) { g.destroyed = true; objects.RemoveAll(x => (object)x == g); }
            if (gos.Count > 0) { var t = gos[0].transform; t.parentT?.children.RemoveAll(x => (object)x == t); t.parentT = null; }
        }
        static void Gather(Transform t, List<GameObject> gos, List<Component> comps)
        {
            gos.Add(t.gameObject); comps.AddRange(t.gameObject.components);
            foreach (var ch in t.children) Gather(ch, gos, comps);
        }

        // Instantiate: copy the hierarchy, copy fields, point references inside the source at the copy.
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<Object, Object>();
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // This is a shallow member copy, so reference-type fields stay shared with the
                // original. Unity's Instantiate gives the copy its own serialized data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.NewId(); copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CloneTree(srcGo.transform, map);
            root.gameObject.name = srcGo.name + "(Clone)";
            if (pos.HasValue) { root.position = pos.Value; root.rotation = rot.Value; }
            else { root.position = srcGo.transform.position; root.rotation = srcGo.transform.rotation; }
            foreach (var p in map)
                if (p.Key is Component sc && !(p.Key is Transform))
                    CopyFields(sc, p.Value, sc.GetType(), map);
            SyncTree(root);
            return map[original];
        }
        static Transform CloneTree(Transform src, Dictionary<Object, Object> map)
        {
            var sg = src.gameObject;
            var g = new GameObject(sg.name, false) { tag = sg.tag, layer = sg.layer };
            g.active = sg.active;
            if (src is RectTransform) g.components[0] = new RectTransform { gameObject = g };
            var t = g.transform;
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            map[sg] = g; map[src] = t;
            foreach (var sc in sg.components)
            {
                if (sc is Transform || sc.destroyed) continue;
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.gameObject = g;
                if (c is Behaviour b) b.enabled = ((Behaviour)sc).enabled;
                g.components.Add(c);
                map[sc] = c;
            }
            foreach (var ch in src.children) { var ct = CloneTree(ch, map); ct.parentT = t; t.children.Add(ct); }
            return t;
        }
        static bool Engine(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = Engine(t);
                    if (!engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, engine));
                }
        }
        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && Engine(t) || t != typeof(object) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }
        static object Copy(object v, Dictionary<Object, Object> map, bool engine)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var to) ? to : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, engine), i);
                return na;
            }
            var vt = v.GetType();
            if (v is IList l && vt.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var x in l) nl.Add(Copy(x, map, engine));
                return nl;
            }
            if (v is IDictionary d && engine)
            {
                var nd = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in d) nd[e.Key] = Copy(e.Value, map, engine);
                return nd;
            }
            if (vt.IsValueType || engine || v is Delegate) return v;
            var n = Activator.CreateInstance(vt, true);
            CopyFields(v, n, vt, map);
            return n;
        }
    }
}
