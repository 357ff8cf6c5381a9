// Stand-in for the Unity engine: the player loop (messages in Unity's order, coroutines, Invoke, destroy, Instantiate, editor wiring of serialized fields) that a host or a test steps frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class State { public bool awoken, started, enabledCalled; }
        class Invocation { public MonoBehaviour owner; public string method; public float at; }
        class Timed { public float at; public Action action; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Timed> timed = new List<Timed>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        static float fixedAccumulator;

        /// <summary>Seconds of game time that one frame lasts.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Forgets every object, timer and setting of the run (for tests).</summary>
        public static void Reset()
        {
            prefabs = null;
            // the last run's objects are gone, as after a scene unload: references kept to them compare equal to null
            foreach (var go in Objects) { go.destroyed = true; go.transform.destroyed = true; }
            foreach (var c in components) c.destroyed = true;
            Objects.Clear(); components.Clear(); states.Clear(); coroutines.Clear(); invocations.Clear(); timed.Clear(); toDestroy.Clear();
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                RunStarts(); // one made in the last fixed step starts before its first FixedUpdate
                Broadcast("FixedUpdate");
                if (Physics.autoSimulation) Physics.Simulate(Time.fixedDeltaTime);
                StepCoroutines(y => y is WaitForFixedUpdate);
            }
            Broadcast("Update");
            RunTimers();
            StepCoroutines(y => !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate));
            Broadcast("LateUpdate");
            StepCoroutines(y => y is WaitForEndOfFrame);
            Input.EndFrame();
            FlushDestroy();
        }

        static void RunStarts()
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is Behaviour b) || !states.TryGetValue(c, out var s) || s.started || !s.awoken) continue;
                if (!b.isActiveAndEnabled) continue;
                s.started = true;
                Call(c, "Start", null);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (!states.TryGetValue(c, out var s) || !s.started) continue;
                Call(c, message, null);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message on an object as Unity does: private or public, with or without its argument; a failure is logged and the loop goes on.</summary>
        internal static object Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) return mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        internal static bool Started(Component c) { return states.TryGetValue(c, out var s) && s.started; }

        internal static void Added(Component c, GameObject go)
        {
            Register(c, go);
            FillSerialized(c, c.gameObject);
            WireButtons(c);
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Register(Component c, GameObject go)
        {
            c.Attach(go);
            go.components.Add(c);
            components.Add(c);
            states[c] = new State();
        }

        static void Wake(Component c)
        {
            var s = states[c];
            if (!s.awoken) { s.awoken = true; Call(c, "Awake", null); }
            if (c is Behaviour b && b.enabled && !s.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy) { s.enabledCalled = true; Call(c, "OnEnable", null); }
            if (!(c is Behaviour)) s.started = true;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (active) Wake(c);
                else { Disable(c); StopAllCoroutines(c); }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!states.TryGetValue(b, out var s)) return;
            if (enabled) Wake(b);
            else Disable(b);
        }

        static void Disable(Component c)
        {
            if (states.TryGetValue(c, out var s) && s.enabledCalled) { s.enabledCalled = false; Call(c, "OnDisable", null); }
        }

        internal static void MarkDestroy(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }

        static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in batch) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                go.transform.destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                Disable(c);
                if (states.TryGetValue(c, out var s) && s.awoken) Call(c, "OnDestroy", null);
                StopAllCoroutines(c);
                CancelInvoke(c as MonoBehaviour);
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
                components.Remove(c);
                states.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StepCoroutines(Func<object, bool> matches)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.waitingFor is Coroutine inner) { if (!inner.done) continue; co.waitingFor = null; Advance(co); continue; }
                if (!matches(co.waitingFor)) continue;
                if (co.waitingFor is WaitForSeconds w && Time.time < w.until) continue;
                if (co.started == Time.frameCount && co.waitingFor == null) continue;
                co.waitingFor = null;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.started = Time.frameCount;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                co.waitingFor = y;
                if (y is Coroutine inner && inner.done) { co.waitingFor = null; continue; }
                return;
            }
            Finish(co);
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null && co.owner == owner) Finish(co); }
        internal static void StopAllCoroutines(Component owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToArray()) Finish(co);
        }

        // ---- Invoke and timers ----
        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invocations.RemoveAll(i => i.owner == owner);
        }
        internal static void After(float seconds, Action action) { timed.Add(new Timed { at = Time.time + seconds, action = action }); }

        static void RunTimers()
        {
            foreach (var i in invocations.ToArray())
            {
                if (Time.time < i.at || !invocations.Contains(i)) continue;
                invocations.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }
            foreach (var t in timed.ToArray())
            {
                if (Time.time < t.at) continue;
                timed.Remove(t);
                t.action();
            }
        }

        // ---- editor wiring ----
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        // what the reflection finds of a type is the same each time: looked up once
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, MethodInfo[]> buttonHandlers = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<Type, bool> pointedAt = new Dictionary<Type, bool>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var found)) return found;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != engineAssembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) fields.Add(f);
            return serializedFields[type] = fields.ToArray();
        }

        /// <summary>What the editor would have wired: each serialized field of an engine type gets a blank child object named after the field (art a blank placeholder), strings, arrays and lists are never null.</summary>
        internal static void FillSerialized(object target, GameObject owner) { FillSerialized(target, owner, 0); }

        static void FillSerialized(object target, GameObject owner, int depth)
        {
            if (target.GetType().Assembly == engineAssembly || depth > 4) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var value = Blank(f.FieldType, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        static int fillDepth;
        static GameObject prefabs;

        /// <summary>A field named as a prefab points at an asset, out of the scene: its blank object waits under an inactive holder.</summary>
        static Transform PartParent(GameObject owner, string field)
        {
            if (field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0) return owner.transform;
            if (prefabs == null || prefabs.destroyed) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
            return prefabs.transform;
        }

        /// <summary>The game's pages and popups (UIObject) are the screen's own, shown by its UI system: a field points at them, they are not made again.</summary>
        static bool IsScreen(Type type)
        {
            for (var t = type; t != null; t = t.BaseType) if (t.Name == "UIObject") return true;
            return false;
        }
        static readonly System.Text.RegularExpressions.Regex buttonHandler = new System.Text.RegularExpressions.Regex("^(Signal_|OnBt)|^On.*(Release|Released|Pressed|Click|Clicked)\\w*$");

        /// <summary>What the editor would have wired into buttons' onClick: each public handler of a button (Signal_…, OnBt…, On…Release/Click) gets a blank child Button named after it.</summary>
        static void WireButtons(Component c)
        {
            if (c.GetType().Assembly == engineAssembly || fillDepth >= 3) return;
            if (!buttonHandlers.TryGetValue(c.GetType(), out var handlers))
                buttonHandlers[c.GetType()] = handlers = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && m.DeclaringType.Assembly != engineAssembly && buttonHandler.IsMatch(m.Name)).ToArray();
            foreach (var m in handlers)
            {
                var child = c.transform.Find(m.Name)?.gameObject;
                if (child == null) { child = new GameObject(m.Name); child.transform.SetParent(c.transform, false); }
                var button = child.GetComponent<UI.Button>() ?? child.AddComponent<UI.Button>();
                var method = m;
                button.onClick.AddListener(() => method.Invoke(c, null));
            }
        }

        /// <summary>A scene's one-of-a-kind object (a static member holds its instance): the editor points at it, it is not made again.</summary>
        static bool IsSingleton(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType.IsAssignableFrom(type) && !f.FieldType.IsInterface && f.FieldType != typeof(object))) return true;
                if (t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(p => p.PropertyType.IsAssignableFrom(type) && p.PropertyType != typeof(object))) return true;
            }
            return false;
        }

        static bool PointedAt(Type type)
        {
            if (!pointedAt.TryGetValue(type, out var pointed)) pointedAt[type] = pointed = IsSingleton(type) || IsScreen(type);
            return pointed;
        }

        static object Blank(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
            {
                if (owner == null) return null;
                var child = new GameObject(name);
                child.transform.SetParent(PartParent(owner, name), false);
                return child;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null || type.IsAbstract || type.IsGenericTypeDefinition) return null;
                if (type.Assembly != engineAssembly && (fillDepth >= 3 || PointedAt(type))) return null;
                var child = new GameObject(name);
                child.transform.SetParent(PartParent(owner, name), false);
                fillDepth++;
                try { return typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type); }
                finally { fillDepth--; }
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.Assembly != engineAssembly || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
                var art = (Object)Activator.CreateInstance(type);
                art.name = name;
                return art;
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && !type.IsGenericType && type.Namespace != "System")
            {
                var data = Activator.CreateInstance(type);
                FillSerialized(data, owner, depth + 1);
                return data;
            }
            return null;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3 position, Quaternion rotation, bool setPose = false)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                foreach (var f in SerializedFields(so.GetType())) f.SetValue(copy, f.GetValue(so));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var art = original.ShallowCopy();
                art.name = original.name + "(Clone)";
                return art;
            }
            var source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            var root = Build(source, map);
            foreach (var pair in map.ToArray()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            foreach (var pair in map.ToArray()) if (pair.Value is Component cc) WireButtons(cc);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (setPose) { root.transform.position = position; root.transform.rotation = rotation; }
            else if (parent == null || worldPositionStays) { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
            root.activeSelfFlag = source.activeSelf;
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        static GameObject Build(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelfFlag = false;
            go.tag = source.tag; go.layer = source.layer;
            var st = source.transform; var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform r) { r.sizeDelta = sr.sizeDelta; r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; }
            map[source] = go; map[st] = t;
            foreach (var c in source.components)
            {
                Component copy;
                if (c.GetType().Assembly == engineAssembly) { copy = (Component)c.ShallowCopy(); }
                else copy = ComponentFactory.Create(c.GetType());
                Register(copy, go);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in st)
            {
                var cgo = Build(child.gameObject, map);
                cgo.transform.SetParent(t, false);
                cgo.activeSelfFlag = child.gameObject.activeSelf;
            }
            go.activeSelfFlag = true;
            return go;
        }

        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            if (source.GetType().Assembly == engineAssembly)
            {
                Call(copy, "OnCloned", map);
                return;
            }
            foreach (var f in SerializedFields(source.GetType())) f.SetValue(copy, CopyValue(f.GetValue(source), map, 0));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = value.GetType();
            // a project's serializable struct (parts of a prefab) is copied with its references remapped, as Unity does
            bool projectStruct = type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly != engineAssembly && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
            if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && !projectStruct) || depth > 4) return value;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && (type.GetConstructor(Type.EmptyTypes) != null || projectStruct) && type.Assembly != engineAssembly)
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;
        internal int started;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

}
