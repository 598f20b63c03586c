// Stand-in for the Unity engine's player loop, which can't be had here: object lifetimes, the
// Awake/Start/Update messages, coroutines, destroys at the end of the frame and scene loading.
// A host program gives it a scene builder, loads a scene with LoadNow and calls RunUntilIdle, which
// runs frames (Tick) until nothing is pending.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time each frame advances.</summary>
        const float frameStep = 1f / 30f;
        /// <summary>Builds the named scene's objects; SceneManager.LoadScene asks it.</summary>
        public static Action<string> sceneBuilder;
        public static bool quitRequested;
        /// <summary>Exceptions thrown by the game's messages and coroutines, logged as the engine does.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static int frameCount;

        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Func<bool>> frameHooks = new List<Func<bool>>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static long order;

        internal static long NextOrder() => ++order;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>The live objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Wakes the behaviours of the active objects the scene built in the order they were added; Start follows on the next frame in the same order.</summary>
        static void EndLoad()
        {
            loading = false;
            List<MonoBehaviour> sleeping = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    sleeping.AddRange(go.components.FindAll(c => c is MonoBehaviour mb && !mb.awoken).ConvertAll(c => (MonoBehaviour)c));
                }
            }
            sleeping.Sort((a, b) => a.order.CompareTo(b.order));
            sleeping.ForEach(Awake);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            startQueue.Add(mb);
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
                {
                    Awake(mb);
                }
            }
            foreach (Transform child in go._transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>Calls a message, public or private, if the behaviour's class has it.</summary>
        internal static bool Call(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == 0)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                // A message declared as IEnumerator, such as a coroutine Start, is invoked here,
                // but the returned enumerator is dropped, so its body never runs; Unity would run
                // such a message as a coroutine.
                method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Logs an exception to standard error and keeps it, as the engine logs what a handler throws.</summary>
        public static void LogException(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield; a yielded coroutine that has ended is passed at once.</summary>
        static void Step(Coroutine c)
        {
            c.lastFrame = frameCount;
            while (true)
            {
                if (c.owner.destroyed)
                {
                    c.done = true;
                    return;
                }
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        c.done = true;
                        return;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                object wait = c.routine.Current;
                if (wait is Coroutine child && child.done)
                {
                    continue;
                }
                c.wait = wait;
                if (wait is WaitForSeconds w)
                {
                    c.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds)
            {
                return Time.time >= c.resumeAt - 1e-5f;
            }
            if (c.wait is Coroutine child)
            {
                return child.done;
            }
            return true;
        }

        /// <summary>True while anything waits on a later frame: coroutines, tweens, delayed destroys, starts or a scene load.</summary>
        public static bool Pending
        {
            get
            {
                coroutines.RemoveAll(c => c.done || c.owner.destroyed);
                return coroutines.Count > 0 || frameHooks.Count > 0 || destroyQueue.Count > 0 || pendingScene != null
                    || startQueue.Exists(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);
            }
        }

        /// <summary>One frame: time, Start, Update, coroutines, tweens, then the frame's destroys and a scene load.</summary>
        public static void Tick()
        {
            frameCount++;
            // Every frame lasts exactly 1/30 second of game time, so Time.time after 90 frames is
            // 3 seconds whatever the real time taken; Unity measures each frame's real duration
            // instead.
            Time.deltaTime = frameStep;
            Time.time += frameStep;

            foreach (MonoBehaviour mb in startQueue.ToArray())
            {
                if (mb.destroyed)
                {
                    startQueue.Remove(mb);
                }
                else if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    startQueue.Remove(mb);
                    mb.started = true;
                    behaviours.Add(mb);
                    Call(mb, "Start");
                }
            }

            behaviours.RemoveAll(mb => mb.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update");
                }
            }

            // Coroutines resume here whether or not their owner's GameObject is active; Unity
            // stops a behaviour's coroutines when its GameObject is deactivated.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.lastFrame != frameCount && Ready(c))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (Func<bool> hook in frameHooks.ToArray())
            {
                if (!hook())
                {
                    frameHooks.Remove(hook);
                }
            }

            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time + 1e-5f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene);
            }
        }

        /// <summary>Runs frames until nothing is pending, at least minFrames and at most maxFrames.</summary>
        public static int RunUntilIdle(int minFrames = 1, int maxFrames = 100000)
        {
            int frames = 0;
            while (frames < maxFrames && !quitRequested && (frames < minFrames || Pending))
            {
                Tick();
                frames++;
            }
            return frames;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Destroys every object, then builds the scene and wakes it.</summary>
        public static void LoadNow(string scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go._transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            coroutines.Clear();
            frameHooks.Clear();
            destroyQueue.Clear();
            startQueue.Clear();
            behaviours.Clear();
            loading = true;
            sceneBuilder?.Invoke(scene);
            EndLoad();
        }

        internal static void QueueDestroy(Object obj, float at)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go._transform._parent != null)
                {
                    go._transform._parent.children.Remove(go._transform);
                    go._transform._parent = null;
                }
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                DestroyComponent(c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go._transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, map);
            loading = wasLoading;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy._transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy._transform.position = position.Value;
            }
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy._active = source._active;
            map[source] = copy;
            copy.components.Clear();
            foreach (Component c in source.components)
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (c is Transform t)
                {
                    copy._transform = (Transform)cc;
                }
                map[c] = cc;
            }
            foreach (Transform child in source._transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy._transform._parent = copy._transform;
                copy._transform.children.Add(childCopy._transform);
            }
            return copy;
        }

        /// <summary>Copies the fields the engine would keep (public or [SerializeField], no delegates), pointing references into the copy.</summary>
        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized
                        || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is UnityEngine.Events.UnityEventBase ev)
            {
                return ev.CloneFor(item => Remap(item, map));
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference value, such as an instance of a plain serializable class, ends
            // up shared by the original and the clone; Unity's Instantiate gives the clone its own
            // copy of such a field.
            return value;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
