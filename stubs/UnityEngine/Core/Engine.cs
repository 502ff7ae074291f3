// Stand-in for the Unity engine (UnityEngine): the engine loop (lifecycle messages, frames, coroutines, Instantiate, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> pendingSet = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static List<Action> later = new List<Action>();
        static List<Action> laterNow = new List<Action>();
        static int deferDepth;
        static GameObject holder;

        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static Scene activeScene = new Scene("", -1);
        internal static int pendingScene = -1;
        internal static bool quitRequested;

        internal static double time, unscaledTime, fixedTime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static int frameCount;
        internal static bool inFixed;

        internal static double Now { get { return inFixed ? fixedTime : time; } }

        // ---- hooks of the contract ----

        internal static void Send(GameObject go, string message, params object[] args)
        {
            if (Object.IsNull(go))
            {
                return;
            }
            args = args ?? new object[] { null };
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed)
                {
                    Call(b, message, args);
                }
            }
        }

        internal static List<T> ActiveComponents<T>(bool enabledOnly = false)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c.destroyed || !(c is T) || (enabledOnly && c is Behaviour && !((Behaviour)c).enabledFlag))
                    {
                        continue;
                    }
                    list.Add((T)(object)c);
                }
            }
            return list;
        }

        internal static void RunLater(Action action) { later.Add(action); }

        // ---- registry and lifecycle ----

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static Transform Holder
        {
            get
            {
                if (Object.IsNull(holder))
                {
                    holder = new GameObject("PrefabHolder");
                    holder.activeFlag = false;
                    holder.kept = true;
                }
                return holder.transform;
            }
        }

        internal static void Created(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour)
            {
                behaviours.Add((MonoBehaviour)c);
            }
        }

        // Awake (once) and OnEnable, or queued while a scene build or an Instantiate is in progress.
        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (deferDepth > 0)
            {
                if (pendingSet.Add(b))
                {
                    pending.Add(b);
                }
                return;
            }
            if (!b.go.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || !b.go.activeInHierarchy)
                {
                    return;
                }
            }
            if (b.enabledFlag && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
                if (!b.started)
                {
                    startQueue.Add(b);
                }
            }
        }

        static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            MonoBehaviour[] list = pending.ToArray();
            pending.Clear();
            pendingSet.Clear();
            foreach (MonoBehaviour b in list)
            {
                Wake(b);
            }
        }

        static void Disable(MonoBehaviour b)
        {
            StopCoroutines(b, null);
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.enabledFlag)
            {
                Wake(b);
            }
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go, true);
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.activeFlag)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Wake((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.go);
            }
        }

        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.activeFlag)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Disable((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.go, false);
            }
        }

        // ---- messages ----

        sealed class Msg
        {
            internal MethodInfo method;
            internal int argc;
        }

        static readonly Dictionary<(Type, string, int), Msg> msgCache = new Dictionary<(Type, string, int), Msg>();

        static Msg Find(Type type, string name, int argc)
        {
            Msg msg;
            if (msgCache.TryGetValue((type, name, argc), out msg))
            {
                return msg;
            }
            for (Type t = type; msg == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == argc)
                    {
                        msg = new Msg { method = m, argc = n };
                        break;
                    }
                    if (n == 0)
                    {
                        none = m;
                    }
                }
                if (msg == null && none != null)
                {
                    msg = new Msg { method = none, argc = 0 };
                }
            }
            msgCache[(type, name, argc)] = msg;
            return msg;
        }

        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            Msg m = Find(b.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.method.Invoke(b, m.argc == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, b);
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
            }
            return null;
        }

        static readonly object[] noArgs = new object[0];

        static void Broadcast(string message, bool startedOnly)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.enabledCalled && (b.started || !startedOnly))
                {
                    Call(b, message, noArgs);
                }
            }
        }

        // ---- frame ----

        internal static void Frame()
        {
            frameCount++;
            // Every frame advances by exactly 1/60 s of unscaled time, unlike Unity, where
            // deltaTime follows the real frame duration; at timeScale 0.5, for example, deltaTime
            // is 1/120 and time gains about 0.00833 each frame.
            unscaledDeltaTime = 1f / 60f;
            unscaledTime += 1.0 / 60.0;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            List<Action> swap = laterNow;
            laterNow = later;
            later = swap;
            later.Clear();

            Input.BeginFrame();

            while (fixedTime + fixedDeltaTime <= time + 1e-7)
            {
                fixedTime += fixedDeltaTime;
                inFixed = true;
                try
                {
                    Broadcast("FixedUpdate", true);
                    try
                    {
                        Physics.Step(fixedDeltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                finally
                {
                    inFixed = false;
                }
            }

            // Start runs only after this frame's fixed steps, and FixedUpdate skips behaviours
            // that have not started, so a behaviour enabled during one frame gets its first
            // FixedUpdate a frame after its Start; Unity calls Start before the first FixedUpdate.
            for (int pass = 0; startQueue.Count > 0 && pass < 100; pass++)
            {
                MonoBehaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in list)
                {
                    if (!b.destroyed && !b.started && b.enabledCalled && b.go.activeInHierarchy)
                    {
                        b.started = true;
                        IEnumerator routine = Call(b, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }

            Broadcast("Update", true);
            RunCoroutines(false);
            foreach (Action action in laterNow.ToArray())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            laterNow.Clear();
            Broadcast("LateUpdate", true);
            RunCoroutines(true);
            ProcessDestroys();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            if (pendingScene >= 0)
            {
                LoadPendingScene();
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.root = routine;
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) { c.done = true; }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && (routine == null || c.root == routine))
                {
                    c.done = true;
                }
            }
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = frameCount;
            c.waitFor = null;
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    break;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    c.done = true;
                    Debug.LogException(e, c.owner);
                    break;
                }
                if (c.done)
                {
                    break;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitFor = y;
                if (y is WaitForSeconds)
                {
                    c.resumeAt = Now + ((WaitForSeconds)y).seconds;
                }
                break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                object w = c.waitFor;
                if (endOfFrame || w is WaitForEndOfFrame)
                {
                    if (endOfFrame && w is WaitForEndOfFrame)
                    {
                        Step(c);
                    }
                    continue;
                }
                if (c.lastFrame == frameCount)
                {
                    continue;
                }
                bool ready = true;
                if (w is WaitForSeconds)
                {
                    ready = time + 1e-6 >= c.resumeAt;
                }
                else if (w is Coroutine)
                {
                    ready = ((Coroutine)w).done;
                }
                else if (w is CustomYieldInstruction)
                {
                    try
                    {
                        ready = !((CustomYieldInstruction)w).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        c.done = true;
                        Debug.LogException(e, c.owner);
                        continue;
                    }
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? time + delay : double.MinValue));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                {
                    if (destroyQueue[i].Value <= time + 1e-6)
                    {
                        due.Add(destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Disable((MonoBehaviour)c);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed)
                        {
                            Call((MonoBehaviour)c, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                Transform p = go.transform.parentTransform;
                if (p != null)
                {
                    p.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                }
                objects.RemoveAll(g => g.destroyed);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null)
                {
                    Disable(b);
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                }
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectTree(child.go, list);
            }
        }

        // ---- Instantiate ----

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (original is Component)
            {
                src = ((Component)original).gameObject;
            }
            if (src == null)
            {
                // A non-GameObject object, such as a ScriptableObject, is copied shallowly here,
                // so the copy shares its lists, arrays and nested class instances with the
                // original; Unity copies the serialized fields and gives the clone its own nested
                // data.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.id = Object.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            deferDepth++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.name = src.name + "(Clone)";
                Transform ct = clone.transform;
                Transform st = src.transform;
                if (parent != null)
                {
                    ct.SetParent(parent, false);
                    if (worldSpace)
                    {
                        ct.position = st.position;
                        ct.rotation = st.rotation;
                    }
                }
                else
                {
                    ct.localPos = st.position;
                    ct.localRot = st.rotation;
                    ct.localScl = st.lossyScale;
                }
                if (position.HasValue)
                {
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
            }
            finally
            {
                EndDefer();
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform);
            Created(go);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScl = st.localScl;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component n = go.AddRaw(c.GetType());
                map[c] = n;
                if (c is Behaviour)
                {
                    ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                if (n is MonoBehaviour)
                {
                    Wake((MonoBehaviour)n);
                }
            }
            foreach (Transform child in st.children.ToArray())
            {
                GameObject cc = CloneTree(child.go, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly stubs = typeof(Engine).Assembly;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(object) || t == typeof(ValueType);
        }

        // The fields Instantiate copies: every instance field of stand-in types; public or [SerializeField] ones of the game's.
        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (t.Assembly == stubs)
                    {
                        list.Add(f);
                    }
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !f.Name.StartsWith("<") && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.Assembly == stubs || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        // A struct of numbers only (Vector3, Color...) is copied as it is.
        static bool Plain(Type t)
        {
            bool plain;
            if (!plainCache.TryGetValue(t, out plain))
            {
                plain = true;
                foreach (FieldInfo f in Fields(t))
                {
                    plain &= f.FieldType.IsPrimitive || f.FieldType.IsEnum;
                }
                plainCache[t] = plain;
            }
            return plain;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != Skip)
                {
                    f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null reference to a serializable class stays null in the clone; Unity's serializer
            // cannot store null for such fields and gives the clone a new default instance
            // instead.
            if (v == null)
            {
                return null;
            }
            object done;
            if (v is Object)
            {
                return map.TryGetValue(v, out done) ? done : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is decimal)
            {
                return v;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                if (a.Rank != 1)
                {
                    return Skip;
                }
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map);
                    r.SetValue(e == Skip ? null : e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v)
                {
                    object e = CopyValue(x, map);
                    r.Add(e == Skip ? null : e);
                }
                return r;
            }
            if ((t.Namespace ?? "").StartsWith("System") || (t.Assembly != stubs && !t.IsDefined(typeof(SerializableAttribute), false)))
            {
                return t.IsValueType ? v : Skip;
            }
            if (t.IsValueType)
            {
                if (!Plain(t))
                {
                    CopyFields(v, v, map);
                }
                return v;
            }
            // The map turns one serializable class object referenced from two fields into one
            // shared copy; Unity's serializer, without SerializeReference, writes each reference
            // on its own, so its clone holds two distinct objects.
            if (map.TryGetValue(v, out done))
            {
                return done;
            }
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        // ---- scenes ----

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null && !go.kept && go != holder)
                {
                    DestroyNow(go);
                }
            }
            activeScene = new Scene(scenes[index].Key, index);
            deferDepth++;
            try
            {
                scenes[index].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDefer();
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.go.activeInHierarchy)
                {
                    Call(b, "OnLevelWasLoaded", index);
                }
            }
        }

        // ---- host ----

        internal static void Shutdown()
        {
            // Only OnApplicationQuit is sent here; Unity, on quit, goes on to call OnDisable and
            // OnDestroy on the live behaviours, which this stub does not.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awoken)
                {
                    Call(b, "OnApplicationQuit");
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            startQueue.Clear();
            pending.Clear();
            pendingSet.Clear();
            destroyQueue.Clear();
            later.Clear();
            laterNow.Clear();
            deferDepth = 0;
            holder = null;
            scenes.Clear();
            activeScene = new Scene("", -1);
            pendingScene = -1;
            quitRequested = false;
            time = unscaledTime = fixedTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            inFixed = false;
            Input.Clear();
            PlayerPrefs.Unload();
        }
    }

    // Not part of the engine: the stand-in's entry points for the example host and the tests.
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Transform PrefabHolder { get { return Engine.Holder; } }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames && !Engine.quitRequested; i++)
            {
                Engine.Frame();
            }
        }

        public static bool QuitRequested { get { return Engine.quitRequested; } }

        public static void SetTouches(params Touch[] touches) { Input.pendingTouches = (Touch[])touches.Clone(); }

        public static void SetKeys(IEnumerable<KeyCode> held, IEnumerable<KeyCode> downThisFrame)
        {
            Input.pendingHeld = new HashSet<KeyCode>(held ?? new KeyCode[0]);
            Input.pendingDown = new HashSet<KeyCode>(downThisFrame ?? new KeyCode[0]);
        }

        public static void SetMouse(Vector3 position, bool held, bool down, bool up)
        {
            Input.pendingMouse = position;
            Input.pendingMouseHeld = held;
            Input.pendingMouseDown = down;
            Input.pendingMouseUp = up;
        }

        public static void Reset() { Engine.Reset(); }

        public static void Shutdown() { Engine.Shutdown(); }
    }
}
