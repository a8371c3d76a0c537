// Plain stand-in for the Unity engine API (UnityEngine): the frame driver that the start calls (scenes, the
// MonoBehaviour life cycle, coroutines, invokes, destroys), plus the registries behind Find/FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine: the start registers what each scene holds, loads the first scene
    /// (Application.LoadLevel) and calls RunFrame for every frame.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<string> _sceneOrder = new List<string>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly HashSet<KeyValuePair<GameObject, Type>> _requiring = new HashSet<KeyValuePair<GameObject, Type>>();
        private static PendingLoad _pendingLoad;
        private static readonly List<AsyncOperation> _pendingOps = new List<AsyncOperation>();

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        // ------------------------------------------------------------------ public driver API

        /// <summary>Registers the builder of a scene: it creates the scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!_scenes.ContainsKey(name)) _sceneOrder.Add(name);
            _scenes[name] = build;
        }

        /// <summary>Runs one frame: pending scene load, Start, FixedUpdate, Update, invokes, coroutines,
        /// LateUpdate, end-of-frame coroutines, destroys; then advances Time.</summary>
        public static void RunFrame()
        {
            Input.BeginFrame();
            foreach (AsyncOperation op in _pendingOps.ToArray())
            {
                if (Time.frameCount < op._doneFrame) continue;
                op.Complete();
                _pendingOps.Remove(op);
            }
            if (_pendingLoad != null) PerformLoad();

            CallStarts();

            // FixedUpdate, and coroutines waiting on WaitForFixedUpdate, run exactly once per
            // frame here, whereas Unity runs them on its fixed timestep, which can mean zero or
            // several times in one frame depending on the time that has passed.
            ForEachRunning("FixedUpdate");
            ResumeCoroutines(Phase.Fixed);

            CallStarts();
            ForEachRunning("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Normal);
            Animator.StepAll(Time.deltaTime);
            Animation.StepAll(Time.deltaTime);
            ForEachRunning("LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);

            RunDestroys();
            Time.Advance();
        }

        /// <summary>True while a WWW fetch is under way: it ends in real time, however fast the frames run.</summary>
        public static bool IsFetching { get { return WWW.AnyInFlight; } }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        /// <summary>Destroys everything and clears every registry, Time, Input and Random (for tests).</summary>
        public static void Reset()
        {
            // Objects made while others are destroyed (a singleton looked up from an OnDestroy)
            // are destroyed in a further pass, so that no live object outlives the reset.
            for (int pass = 0; pass < 8 && _gameObjects.Exists(go => !go._destroyed && go.transform.parent == null); pass++)
            {
                foreach (GameObject go in _gameObjects.ToArray())
                {
                    if (!go._destroyed && go.transform.parent == null)
                    {
                        try { DestroyNow(go); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
            }
            _gameObjects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _scenes.Clear();
            _sceneOrder.Clear();
            _pendingLoad = null;
            _pendingOps.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Application.Reset();
            Resources.Reset();
            Placeholders.Reset();
            PlayerPrefs.Reset();
            Network.Reset();
            LayerMask.Reset();
        }

        // ------------------------------------------------------------------ registries

        internal static void RegisterGameObject(GameObject go) { _gameObjects.Add(go); }

        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> list = new List<GameObject>(_gameObjects.Count);
            foreach (GameObject go in _gameObjects)
            {
                if (!go._destroyed && !go.IsAssetTree) list.Add(go);
            }
            return list;
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)) && type != typeof(Object))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (go.activeInHierarchy) found.Add(go);
                }
                return found;
            }
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go._components)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found;
        }

        internal static T[] CastArray<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
            return result;
        }

        internal static List<string> SceneOrder { get { return _sceneOrder; } }

        internal static Type FindTypeByName(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name) return t;
                }
            }
            return null;
        }

        // ------------------------------------------------------------------ components and life cycle

        internal static Component AddComponent(GameObject go, Type type, int placeholderDepth)
        {
            if (go == null || type == null) return null;
            if (type == typeof(Transform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: cannot add " + type.FullName);
                return null;
            }
            // Components that require each other (A requires B, B requires A) are each added once.
            _requiring.Add(new KeyValuePair<GameObject, Type>(go, type));
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null && !t.IsAbstract && !_requiring.Contains(new KeyValuePair<GameObject, Type>(go, t))) AddComponent(go, t, placeholderDepth);
                }
            }
            _requiring.Remove(new KeyValuePair<GameObject, Type>(go, type));
            Component c;
            try
            {
                c = (Component)CreateObject(type);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
            c._placeholderDepth = placeholderDepth;
            AttachComponent(go, c);
            Placeholders.Fill(c, placeholderDepth);
            if (c is MonoBehaviour && go.activeInHierarchy) Activate((MonoBehaviour)c);
            return c;
        }

        /// <summary>A new instance of a script type: through its parameterless constructor, or blank when it has none.</summary>
        internal static Object CreateObject(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            Object o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            o.AssignNewInstanceId();
            Behaviour b = o as Behaviour;
            if (b != null) b._enabled = true;
            return o;
        }

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.Attach(go);
            go._components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) _behaviours.Add(mb);
        }

        /// <summary>Awake (once) and OnEnable (if enabled) for a behaviour whose object is now active.</summary>
        private static void Activate(MonoBehaviour mb)
        {
            if (mb._destroyed) return;
            if (!mb._awakeCalled)
            {
                mb._awakeCalled = true;
                CallMessage(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnableCalled && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                mb._onEnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb._onEnableCalled)
            {
                mb._onEnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
            if (stopCoroutines) StopAllCoroutines(mb);
        }

        /// <summary>Runs a change of active flags or parents and sends OnEnable/OnDisable (and Awake) to every
        /// behaviour of the objects whose activeInHierarchy changed.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) before[i] = tree[i].activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                if (g._destroyed) continue;
                bool after = g.activeInHierarchy;
                if (after == before[i]) continue;
                foreach (Component c in g._components.ToArray())
                {
                    // An animator starts its controller over from the default state when its object is enabled.
                    if (after && c is Animator) ((Animator)c).Restart();
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb._destroyed) continue;
                    if (after)
                    {
                        if (g.activeInHierarchy) Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb, true);
                    }
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.ChildList) CollectTree(child.gameObject, into);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb._destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b._enabled) Activate(mb);
            else Deactivate(mb, false);
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._enabled && mb._awakeCalled && mb.gameObject.activeInHierarchy;
        }

        private static void CallStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (mb._startCalled || !IsRunning(mb)) continue;
                    mb._startCalled = true;
                    any = true;
                    object result = CallMessage(mb, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && IsRunning(mb)) StartCoroutine(mb, routine, "Start");
                }
            }
        }

        /// <summary>The project's script execution order: scripts with an order run before (below 0) or after
        /// (above 0) the others, which run in creation order.</summary>
        public static void SetExecutionOrder(Type script, int order) { _executionOrder[script] = order; }

        private static readonly Dictionary<Type, int> _executionOrder = new Dictionary<Type, int>();

        private static int ExecutionOrder(MonoBehaviour mb)
        {
            int order;
            return _executionOrder.TryGetValue(mb.GetType(), out order) ? order : 0;
        }

        private static void ForEachRunning(string message)
        {
            MonoBehaviour[] running = _behaviours.ToArray();
            // The execution order set through SetExecutionOrder reaches only FixedUpdate, Update
            // and LateUpdate, because Awake, OnEnable and Start are still sent in creation order;
            // in Unity the script execution order also governs Awake, OnEnable and Start.
            if (_executionOrder.Count > 0)
            {
                // A stable sort: creation order stays within the same execution order.
                running = running.OrderBy(ExecutionOrder).ToArray();
            }
            foreach (MonoBehaviour mb in running)
            {
                if (mb._startCalled && IsRunning(mb)) CallMessage(mb, message);
            }
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationPause, OnApplicationFocus, OnApplicationQuit...).</summary>
        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._awakeCalled) CallMessage(mb, message, arg);
            }
        }

        // ------------------------------------------------------------------ reflection

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!_methodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                _methodCache[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                }
                if (found != null) break;
            }
            byName[name] = found;
            return found;
        }

        /// <summary>Calls a message method by name (any access level, inherited); returns what it returned.</summary>
        internal static object CallMessage(object target, string name) { return CallMessage(target, name, null); }

        internal static object CallMessage(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            return Call(target, m, arg);
        }

        private static object Call(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            AnimationEvent animationEvent = arg as AnimationEvent;
            if (animationEvent != null && ps.Length == 1 && ps[0].ParameterType != typeof(AnimationEvent))
            {
                // An animation event's function may take its int (or enum), float or string parameter instead.
                Type type = ps[0].ParameterType;
                arg = type == typeof(int) ? animationEvent.intParameter : type.IsEnum ? Enum.ToObject(type, animationEvent.intParameter)
                    : type == typeof(float) ? animationEvent.floatParameter : (object)animationEvent.stringParameter;
            }
            object[] args = ps.Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            return Call(mb, m, value) as IEnumerator;
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                object result = Call(mb, m, value);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, methodName);
            }
            return received;
        }

        // ------------------------------------------------------------------ coroutines

        private enum Phase { Fixed, Normal, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner._destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co._owner = owner;
            co._root = routine;
            co._methodName = methodName;
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        private static bool OwnerAlive(Coroutine co)
        {
            return !co._owner._destroyed && co._owner.gameObject != null && co._owner.gameObject.activeInHierarchy;
        }

        /// <summary>Runs a coroutine until it yields something to wait for (or ends).</summary>
        private static void Step(Coroutine co)
        {
            co._waitingOn = null;
            while (!co._done)
            {
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) Finish(co);
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is YieldInstruction))
                {
                    co._stack.Push((IEnumerator)current);
                    continue;
                }
                Coroutine other = current as Coroutine;
                if (other != null && other._done) continue;
                co._waitingOn = current;
                co._yieldFrame = Time.frameCount;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null) co._resumeTime = Time.time + wait._seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co._done = true;
            co._waitingOn = null;
            co._stack.Clear();
            _coroutines.Remove(co);
        }

        private static bool ReadyToResume(Coroutine co, Phase phase)
        {
            object w = co._waitingOn;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Normal) return false;
            if (w is WaitForSeconds) return Time.time >= co._resumeTime;
            if (w is Coroutine) return ((Coroutine)w)._done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            return Time.frameCount > co._yieldFrame;
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    continue;
                }
                if (ReadyToResume(co, phase)) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._owner != owner) continue;
                if ((methodName != null && co._methodName == methodName) || (routine != null && co._root == routine) || (coroutine != null && co == coroutine))
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._owner == owner) Finish(co);
            }
        }

        // ------------------------------------------------------------------ invokes

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(e => e.Owner == owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Exists(e => e.Owner == owner && (method == null || e.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (!_invokes.Contains(e)) continue;
                if (e.Owner._destroyed)
                {
                    _invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.Time) continue;
                if (e.Repeat >= 0f) e.Time += Mathf.Max(e.Repeat, Time.deltaTime > 0f ? Time.deltaTime : 1E-06f);
                else _invokes.Remove(e);
                CallMessage(e.Owner, e.Method);
            }
        }

        // ------------------------------------------------------------------ destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new PendingDestroy { Target = obj, Time = Time.time + delay });
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy d in _destroys.ToArray())
            {
                if (d.Time > Time.time) continue;
                _destroys.Remove(d);
                if (!d.Target._destroyed) DestroyNow(d.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Transform tr = obj as Transform;
            if (tr != null)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Deactivate(mb, true);
                    if (mb._awakeCalled) CallMessage(mb, "OnDestroy");
                }
                MarkDestroyed(c);
                c.gameObject._components.Remove(c);
                return;
            }
            if (obj is ScriptableObject)
            {
                CallMessage(obj, "OnDisable");
                CallMessage(obj, "OnDestroy");
            }
            obj._destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb._destroyed) Deactivate(mb, true);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb._destroyed && mb._awakeCalled) CallMessage(mb, "OnDestroy");
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components) MarkDestroyed(c);
                g._destroyed = true;
                _gameObjects.Remove(g);
            }
            go.transform.DetachSilently();
        }

        private static void MarkDestroyed(Component c)
        {
            c._destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                _behaviours.Remove(mb);
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        // ------------------------------------------------------------------ scenes

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            _pendingLoad = new PendingLoad { Name = name, Additive = additive, Operation = op };
            return op;
        }

        /// <summary>The operation completes at the start of the next frame.</summary>
        internal static void CompleteNextFrame(AsyncOperation op)
        {
            op._doneFrame = Time.frameCount + 1;
            _pendingOps.Add(op);
        }

        internal static bool IsLoading { get { return _pendingLoad != null; } }

        private static void PerformLoad()
        {
            PendingLoad load = _pendingLoad;
            _pendingLoad = null;
            if (!load.Additive)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad) DestroyNow(go);
                }
                Application.SetLoadedLevel(load.Name, _sceneOrder.IndexOf(load.Name));
                Time.LevelLoaded();
            }
            try
            {
                // The scene's objects come from the C# builder given to RegisterScene, not from a
                // scene asset as in Unity, so a scene holds only what its builder creates.
                _scenes[load.Name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            load.Operation.Complete();
            SendToAll("OnLevelWasLoaded", _sceneOrder.IndexOf(load.Name));
        }
    }
}
