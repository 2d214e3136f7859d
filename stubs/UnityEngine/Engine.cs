// Stand-in for the Unity player loop: keeps the scene's objects, calls the scripts' magic methods
// by reflection in Unity's order, runs coroutines, Invoke, deferred Destroy, Instantiate's deep
// copy and scene loading. The host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        public static bool CreatingAssets;
        public static bool QuitRequested;
        public static Action<int> SceneBuilder;
        public static int ActiveScene;
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, float at)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly List<(int frame, Action action)> s_Posted = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_NextId;
        static int s_PendingScene = -1;
        static float s_FixedAccum;

        public static void Print(string line) { Out.WriteLine(line); Out.Flush(); }

        public static IEnumerable<GameObject> Objects { get { return s_Objects.Where(o => !o.m_Destroyed); } }

        internal static void Register(GameObject go)
        {
            go.m_Id = s_NextId++;
            if (!go.m_IsAsset) s_Objects.Add(go);
        }

        /// <summary>Runs an action on the next frame (or later), e.g. a message from the Java side.</summary>
        public static void Post(Action action, int frames = 1) { s_Posted.Add((Time.frameCount + frames, action)); }

        // ---------- magic methods ----------
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo result = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                if (ms.Length > 0) { result = ms.OrderBy(m => m.GetParameters().Length).First(); break; }
            }
            s_Methods[(type, name)] = result;
            return result;
        }

        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) args = null;
                else if (args == null || args.Length != ps.Length) args = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, args);
        }

        /// <summary>Calls the named method on the object's scripts; disabled ones only when asked.</summary>
        public static void SendToObject(GameObject go, string name, object arg, bool includeDisabled = false)
        {
            // Disabled scripts are skipped unless includeDisabled is set. Unity's SendMessage also
            // reaches disabled scripts.
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && (mb.m_Enabled || includeDisabled)) Message(mb, name, arg);
        }

        // ---------- activation ----------
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
            ExecutionOrder.TryGetValue(mb.GetType(), out mb.m_Order);
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Message(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void SendEnable(MonoBehaviour mb, bool enable)
        {
            Message(mb, enable ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before != after) Propagate(go, go, after);
        }

        static void Propagate(GameObject root, GameObject o, bool activate)
        {
            if (o != root && !o.m_ActiveSelf) return;
            foreach (var c in o.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (activate) Wake(c);
                else if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled)
                {
                    StopCoroutines(mb, null);
                    Message(mb, "OnDisable");
                }
            }
            foreach (var child in o.transform.m_Children.ToArray()) Propagate(root, child.gameObject, activate);
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.m_Children.ToArray()) Subtree(c.gameObject, list);
        }

        // ---------- finding ----------
        internal static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                var parts = name.Substring(1).Split(new[] { '/' }, 2);
                foreach (var o in s_Objects)
                    if (!o.m_Destroyed && o.transform.m_Parent == null && o.name == parts[0] && o.activeInHierarchy)
                    {
                        if (parts.Length == 1) return o;
                        var t = o.transform.Find(parts[1]);
                        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
                    }
                return null;
            }
            if (name.Contains("/"))
            {
                foreach (var o in s_Objects)
                {
                    if (o.m_Destroyed || !o.activeInHierarchy) continue;
                    var t = o.transform.Find(name);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var o in s_Objects)
                if (!o.m_Destroyed && o.name == name && o.activeInHierarchy) return o;
            return null;
        }

        internal static Object FindObjectOfType(Type type)
        {
            return FindAll<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        public static IEnumerable<T> FindAll<T>(bool includeInactive = false) where T : Component
        {
            foreach (var o in s_Objects.ToArray())
            {
                if (o.m_Destroyed || (!includeInactive && !o.activeInHierarchy)) continue;
                foreach (var c in o.m_Components.ToArray())
                    if (!c.m_Destroyed && c is T t) yield return t;
            }
        }

        // ---------- frame loop ----------
        static List<MonoBehaviour> Running(bool started)
        {
            return s_Behaviours.Where(mb => !mb.m_Destroyed && mb.m_Enabled && mb.m_Started == started
                && mb.gameObject.activeInHierarchy).OrderBy(mb => mb.m_Order).ToList();
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = Running(false);
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    Message(mb, "Start");
                }
            }
        }

        static void CallAll(string name, object arg = null)
        {
            foreach (var mb in Running(true))
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) { var m = FindMethod(mb.GetType(), name); if (m != null) Call(mb, m, arg == null ? null : new[] { arg }); }
        }

        public static void Frame()
        {
            // Each frame moves game time on by exactly 1/60 second. In Unity, Time.deltaTime is
            // the measured frame time scaled by Time.timeScale, so code that depends on frame time
            // runs here as if at a steady 60 frames per second.
            float dt = 1f / 60f;
            Time.frameCount++;
            Time.time += dt;
            RunStarts();
            s_FixedAccum += dt;
            while (s_FixedAccum >= Time.fixedDeltaTime - 1e-5f)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            foreach (var p in s_Posted.Where(p => p.frame <= Time.frameCount).ToList()) { s_Posted.Remove(p); p.action(); }
            RunStarts();
            CallAll("Update");
            TickCoroutines();
            TickInvokes();
            CallAll("LateUpdate");
            // OnGUI gets one call per frame here. Unity calls it once per GUI event, at least for
            // layout and for repaint, so there it usually runs more than once a frame.
            CallAll("OnGUI");
            Input.EndFrame();
            ProcessDestroys();
            if (s_PendingScene >= 0) LoadPendingScene();
        }

        // ---------- coroutines and invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { Owner = owner, MethodName = name };
            co.Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.SteppedFrame = Time.frameCount;
            while (co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Done = true; return; }
                if (!more) { co.Stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.Waiting = cur;
                if (cur is WaitForSeconds w) co.ResumeAt = Time.time + w.Seconds;
                return;
            }
            co.Done = true;
        }

        static void TickCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.Done || co.Owner.m_Destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; s_Coroutines.Remove(co); continue; }
                if (co.SteppedFrame >= Time.frameCount) continue;
                // Only WaitForSeconds, AsyncOperation and a yielded Coroutine are waited on. Any
                // other value, such as null, WaitForEndOfFrame, WaitForFixedUpdate or a
                // CustomYieldInstruction, resumes at this point of the next frame. Unity resumes
                // WaitForEndOfFrame after rendering, WaitForFixedUpdate after the physics step,
                // and a CustomYieldInstruction only once keepWaiting turns false.
                bool ready = co.Waiting switch
                {
                    WaitForSeconds _ => Time.time >= co.ResumeAt - 1e-4f,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.Done,
                    _ => true,
                };
                if (ready) Step(co);
                if (co.Done) s_Coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var co in s_Coroutines)
                if (co.Owner == (object)owner && (name == null || co.MethodName == name)) co.Done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay) { s_Invokes.Add((mb, name, Time.time + delay)); }
        internal static void CancelInvokes(MonoBehaviour mb) { s_Invokes.RemoveAll(i => i.mb == (object)mb); }

        static void TickInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.mb.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-4f) continue;
                s_Invokes.Remove(inv);
                Message(inv.mb, inv.name);
            }
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            s_Destroys.Add((obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (var d in s_Destroys.ToArray())
            {
                if (Time.time < d.at - 1e-4f) continue;
                s_Destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                Subtree(go, list);
                foreach (var o in list)
                    foreach (var c in o.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken)
                        {
                            if (mb.m_Enabled && o.activeInHierarchy) Message(mb, "OnDisable");
                            Message(mb, "OnDestroy");
                        }
                foreach (var o in list)
                {
                    o.m_Destroyed = true;
                    foreach (var c in o.m_Components) c.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Objects.RemoveAll(o => o.m_Destroyed);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.m_Enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                    Message(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            else obj.m_Destroyed = true;
        }

        // ---------- scenes ----------
        public static void LoadScene(int index) { s_PendingScene = index; }

        static void LoadPendingScene()
        {
            int index = s_PendingScene;
            s_PendingScene = -1;
            UnloadScene();
            ActiveScene = index;
            SceneBuilder?.Invoke(index);
        }

        /// <summary>Destroys the scene's objects; those kept with DontDestroyOnLoad stay.</summary>
        public static void UnloadScene()
        {
            foreach (var go in s_Objects.Where(o => o.transform.m_Parent == null && !o.m_DontDestroy && !o.m_Destroyed).ToList())
                DestroyNow(go);
            s_Coroutines.RemoveAll(c => c.Owner.m_Destroyed);
            s_Destroys.Clear();
            s_Posted.Clear();
        }

        public static void Quit()
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed) Message(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // ---------- instantiate ----------
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneGameObject(go, parent);
            if (original is Component comp)
            {
                var copy = CloneGameObject(comp.gameObject, parent);
                int index = comp.gameObject.m_Components.IndexOf(comp);
                return copy.m_Components[index];
            }
            // Objects that are neither GameObjects nor components get a shallow field copy, so
            // their lists, arrays and other reference fields stay shared with the original.
            // Unity's Instantiate copies their serialized data instead.
            var clone = (Object)MemberwiseCloneOf(original);
            clone.m_Name = original.name + "(Clone)";
            return clone;
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) { return s_MemberwiseClone.Invoke(o, null); }

        static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasCreating = CreatingAssets;
            CreatingAssets = false;
            var root = CopyHierarchy(original, map, parent);
            CreatingAssets = wasCreating;
            root.m_Name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform st) { var dt = (Transform)pair.Value; dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale; }
            if (parent == null) { root.transform.localPosition = original.transform.position; root.transform.localRotation = original.transform.rotation; }
            if (root.activeInHierarchy) ActivationChanged(root, false);
            return root;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map, Transform parent)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { dst.transform.m_Parent = parent; parent.m_Children.Add(dst.transform); }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.m_GameObject = dst;
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.m_Children) CopyHierarchy(child.gameObject, map, dst.transform);
            return dst;
        }

        static readonly Assembly s_StubAssembly = typeof(Engine).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool native = t.Assembly == s_StubAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!native && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!native && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            // Any struct passes here, as does any type marked Serializable, such as Dictionary.
            // Unity serializes a custom struct only when it is marked Serializable, does not
            // serialize dictionaries, and also skips readonly fields, which CopyFields does not
            // check.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass these recursive
            // checks, as do multidimensional arrays. Unity serializes neither nested containers
            // nor multidimensional arrays.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !t.IsInterface;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in list) nl.Add(CopyValue(item, map));
                return nl;
            }
            // Every field of a serializable class instance is copied here, private and
            // NonSerialized fields included, and the copy keeps the runtime type. Unity copies
            // only the serialized fields (public ones or those marked SerializeField) and rebuilds
            // the value as the field's declared type.
            if (t.IsSerializable)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(t);
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }
}
