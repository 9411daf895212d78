// Stand-in for the Unity engine's player loop: the object registry, lifecycle messages found by
// reflection, coroutines, simulated frames, scene loading and Instantiate's deep copy. The host
// (the console player or a test) registers scene builders, loads a scene and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// The frame time is fixed at one thirtieth of a second for every Step, unlike Unity, where
        /// the time between frames is measured and varies.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        private const int KeptHandle = -1;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(string path, Action build)> scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;
        private static AsyncOperation pendingLoad;
        private static string pendingPath;
        private static int pendingFrame;

        public static readonly List<string> Output = new List<string>();
        public static event Action<string> Printed;
        public static int FrameCount { get; private set; }
        /// <summary>Roots of the loaded scene; 0 marks assets and -1 the roots kept across loads.</summary>
        internal const int ActiveSceneHandle = 1;
        internal static Scene ActiveScene;

        public static void Print(string line)
        {
            Output.Add(line);
            Printed?.Invoke(line);
        }

        // ##### Host side

        public static void RegisterScene(string path, Action build) => scenes.Add((path, build));

        public static void Reset()
        {
            foreach (var go in objects.ToList()) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Output.Clear();
            pendingLoad = null;
            ActiveScene = default;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            AudioListener.volume = 1f;
            Debug.logger.logEnabled = true;
            Random.InitState(Environment.TickCount);
            SceneManager.Reset();
            Amplitude.Reset();
            LocalNotification.Reset();
        }

        /// <summary>Quitting: every object gets OnDisable and OnDestroy, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            // Quitting here only destroys the remaining roots and saves PlayerPrefs, unlike Unity,
            // which first sends OnApplicationQuit to every GameObject.
            foreach (var go in Roots().ToList()) DestroyNow(go);
            PlayerPrefs.Save();
        }

        public static IEnumerable<GameObject> Roots() =>
            objects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle != 0).ToList();

        public static GameObject NewPrefab(string name, bool rect = false) => new GameObject(name, rect, 0);

        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (IsLive(behaviour)) Call(behaviour, message, args);
            }
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (var go in ActiveObjects()) Send(go, message, args);
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            // An async load here finishes at a fixed point, in the second Step after the call,
            // unlike Unity, which loads in the background over however many frames it needs.
            if (pendingLoad != null && FrameCount > pendingFrame + 1)
            {
                var operation = pendingLoad;
                pendingLoad = null;
                LoadScene(pendingPath);
                operation.isDone = true;
            }
            foreach (var behaviour in LiveBehaviours().Where(b => !b.started))
            {
                if (!IsLive(behaviour)) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Each Step sends only Start, Update and LateUpdate, unlike Unity, which also sends
            // FixedUpdate on its own fixed timestep.
            foreach (var behaviour in LiveBehaviours().Where(b => b.started)) { if (IsLive(behaviour)) Call(behaviour, "Update"); }
            RunCoroutines(false);
            foreach (var behaviour in LiveBehaviours().Where(b => b.started)) { if (IsLive(behaviour)) Call(behaviour, "LateUpdate"); }
            RunCoroutines(true);
            foreach (var obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Mathf.CeilToInt(seconds / FrameTime - 0.001f); i++) Step();
        }

        // ##### Scenes

        internal static string ScenePath(int buildIndex) => scenes[buildIndex].path;

        internal static Scene FindScene(string path)
        {
            var index = scenes.FindIndex(s => s.path == path);
            // An unregistered path throws here, unlike Unity, which logs an error saying the scene
            // is not in the build settings and does not load it.
            if (index < 0) throw new ArgumentException("Scene is not registered: " + path);
            return new Scene(path, index);
        }

        /// <summary>
        /// The old scene is torn down and the new one built within this call, unlike Unity's
        /// SceneManager.LoadScene, which completes the load in the next frame.
        /// </summary>
        internal static void LoadScene(string path)
        {
            var scene = FindScene(path);
            foreach (var go in Roots().Where(g => g.sceneHandle != KeptHandle).ToList()) DestroyNow(go);
            ActiveScene = scene;
            var firstNew = objects.Count;
            building = true;
            try { scenes[scene.buildIndex].build(); }
            finally { building = false; }
            foreach (var go in objects.Skip(firstNew).ToList()) Refresh(go, false);
            SceneManager.RaiseSceneLoaded(scene);
            Broadcast("OnLevelWasLoaded", scene.buildIndex);
        }

        internal static AsyncOperation LoadSceneAsync(string path)
        {
            FindScene(path);
            pendingPath = path;
            pendingFrame = FrameCount;
            return pendingLoad = new AsyncOperation();
        }

        // ##### Registry and lifecycle

        internal static void Register(GameObject go) => objects.Add(go);

        private static GameObject RootOf(GameObject go) => go.transform.root.gameObject;
        internal static bool InScene(GameObject go) => RootOf(go).sceneHandle != 0;

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) RootOf(go).sceneHandle = KeptHandle;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
            {
                foreach (var inner in Subtree(child.gameObject)) yield return inner;
            }
        }

        private static List<GameObject> ActiveObjects() => objects.Where(g => !g.destroyed && InScene(g) && g.activeInHierarchy).ToList();

        internal static IEnumerable<T> FindAll<T>() where T : Object =>
            ActiveObjects().SelectMany(g => typeof(T) == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => !c.destroyed).Cast<Object>())
                .OfType<T>().ToList();

        private static List<MonoBehaviour> LiveBehaviours() =>
            ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(IsLive).ToList();

        private static bool IsLive(MonoBehaviour b) => !b.destroyed && b.awoken && b.isEnabled && b.owner.activeInHierarchy && InScene(b.owner);

        /// <summary>Sends Awake, OnEnable and OnDisable as the object's state now asks for.</summary>
        internal static void Refresh(GameObject go, bool withChildren = true)
        {
            if (building || go.destroyed || !InScene(go)) return;
            foreach (var target in withChildren ? Subtree(go).ToList() : new List<GameObject> { go })
            {
                foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.destroyed) continue;
                    var active = target.activeInHierarchy && !target.destroyed;
                    if (active && !behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Call(behaviour, "Awake");
                    }
                    active = target.activeInHierarchy && !target.destroyed && !behaviour.destroyed;
                    if (active && behaviour.isEnabled && !behaviour.enableSent)
                    {
                        behaviour.enableSent = true;
                        Call(behaviour, "OnEnable");
                    }
                    else if ((!active || !behaviour.isEnabled) && behaviour.enableSent)
                    {
                        behaviour.enableSent = false;
                        Call(behaviour, "OnDisable");
                    }
                    if (!target.activeInHierarchy) StopCoroutines(behaviour);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            var targets = go != null ? Subtree(go).SelectMany(g => g.components).ToList() : new List<Component> { (Component)obj };
            foreach (var behaviour in targets.OfType<MonoBehaviour>().Where(b => !b.destroyed))
            {
                if (behaviour.enableSent)
                {
                    behaviour.enableSent = false;
                    Call(behaviour, "OnDisable");
                }
                if (behaviour.awoken) Call(behaviour, "OnDestroy");
                StopCoroutines(behaviour);
            }
            if (go != null)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (var inner in Subtree(go).ToList()) MarkDestroyed(inner);
            }
            else
            {
                obj.destroyed = true;
                ((Component)obj).owner.components.Remove((Component)obj);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        private static MethodInfo FindMessage(Type type, string message, int arity)
        {
            if (messages.TryGetValue((type, message), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arity);
            }
            return messages[(type, message)] = found;
        }

        private static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = FindMessage(behaviour.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                var result = method.Invoke(behaviour, args);
                if (result is IEnumerator routine) StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ##### Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogErrorFormat("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name);
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.Where(c => c.owner == (object)owner).ToList().ForEach(c => c.stopped = true);

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.stopped || coroutine.owner.destroyed || !coroutine.owner.owner.activeInHierarchy)
                {
                    coroutine.stopped = true;
                    continue;
                }
                var wait = coroutine.waitFor;
                var ready = wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds seconds => !endOfFrame && Time.time >= seconds.resumeAt,
                    AsyncOperation operation => !endOfFrame && operation.isDone,
                    Coroutine inner => !endOfFrame && inner.stopped,
                    _ => !endOfFrame && coroutine.lastFrame < FrameCount,
                };
                if (ready) Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.stopped);
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = FrameCount;
            while (!coroutine.stopped)
            {
                var routine = coroutine.stack.Peek();
                bool moved;
                try { moved = routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.stopped = true;
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) coroutine.stopped = true;
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                if (routine.Current is WaitForSeconds seconds) seconds.resumeAt = Time.time + seconds.seconds;
                coroutine.waitFor = routine.Current;
                return;
            }
        }

        // ##### Serialized fields and Instantiate

        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType)
            && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var result = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Object).Assembly;
                result.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => engineType ? !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerialized(f)));
            }
            return result;
        }

        internal static bool IsSerializableClass(Type type) =>
            type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
            && !typeof(Delegate).IsAssignableFrom(type) && type != typeof(string) && !type.IsArray;

        internal static object CreateSerializable(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Serialized fields left null get the empty values Unity's loader gives them.</summary>
        internal static void FillSerializedDefaults(object target, int depth)
        {
            // Nested serializable classes are filled to a depth of 6 at most here, unlike Unity's
            // serializer, whose depth limit is 10.
            if (depth > 6 || target.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var field in SerializedFields(target.GetType()).Where(f => f.GetValue(target) == null))
            {
                var type = field.FieldType;
                object value = null;
                if (type == typeof(string)) value = string.Empty;
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (typeof(UnityEventBase).IsAssignableFrom(type)) value = Activator.CreateInstance(type, true);
                else if (IsSerializableClass(type))
                {
                    value = CreateSerializable(type);
                    FillSerializedDefaults(value, depth + 1);
                }
                if (value != null) field.SetValue(target, value);
            }
        }

        internal static T Instantiate<T>(T original, (Vector3, Quaternion)? place) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneObjects(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            if (place.HasValue)
            {
                clone.transform.position = place.Value.Item1;
                clone.transform.rotation = place.Value.Item2;
            }
            Refresh(clone);
            return (T)map[original];
        }

        private static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform, ActiveSceneHandle) { tag = source.tag };
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            foreach (var component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = clone;
                if (component is Behaviour behaviour) ((Behaviour)copy).isEnabled = behaviour.isEnabled;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children) CloneObjects(child.gameObject, clone.transform, map);
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object reference: return map.TryGetValue(reference, out var mapped) ? mapped : reference;
                case string _: return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                case UnityEventBase unityEvent:
                    return unityEvent.CopyWith(target => map.TryGetValue(target, out var t) ? t : target);
            }
            var type = value.GetType();
            // A value of a class without [Serializable] is shared by reference between original
            // and clone here, unlike Unity, which does not serialize such a field, so the clone
            // keeps what its own constructor set.
            if (!IsSerializableClass(type)) return value;
            var copy = CreateSerializable(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int lastFrame;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}
