// Stand-in only (no such type in the Unity engine): the frame loop and object bookkeeping that the engine itself does; the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal enum Message
    {
        Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit
    }

    /// <summary>
    /// Runs frames: each advances Time, runs pending Starts, FixedUpdate, Update, coroutines, TweenUpdate, LateUpdate,
    /// then the Destroys that are due. Objects are visited in creation order.
    /// </summary>
    public static class Engine
    {
        /// <summary>Seconds per frame before timeScale.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>The scene last asked for by SceneManager.LoadScene/LoadSceneAsync.</summary>
        public static string RequestedScene;

        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool QuitRequested;

        /// <summary>Raised each frame after the coroutines, before LateUpdate (the tween stand-in runs there).</summary>
        public static event Action TweenUpdate;

        /// <summary>Raised at the end of Reset.</summary>
        public static event Action ResetDone;

        /// <summary>Raised by SceneManager.LoadScene/LoadSceneAsync with the scene name: the host rebuilds that scene.</summary>
        public static event Action<string> SceneRequested;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Component> s_ticking = new List<Component>();
        private static readonly List<Component> s_pendingStart = new List<Component>();
        private static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();

        public static void RunFrame()
        {
            FlushDestroys();
            // Time advances by the same FrameStep every frame. In Unity, the frame time follows
            // how long each frame really took.
            Time.Advance(FrameStep);
            RunStarts();
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it on
            // its own fixed timestep, so it can run zero, one or several times in a frame.
            Tick(Message.FixedUpdate);
            Tick(Message.Update);
            Coroutines.Tick();
            try
            {
                TweenUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Tick(Message.LateUpdate);
            FlushDestroys();
            s_objects.RemoveAll(o => o.m_destroyed);
            s_ticking.RemoveAll(c => c.m_destroyed);
        }

        /// <summary>Destroys every scene object at once (prefabs stay), stops coroutines and resets Time; then raises ResetDone.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && s_objects.Exists(IsSceneRoot); pass++)
            {
                foreach (GameObject go in s_objects.FindAll(IsSceneRoot))
                {
                    DestroyNow(go);
                }
            }
            s_objects.RemoveAll(o => o.m_destroyed);
            s_ticking.RemoveAll(c => c.m_destroyed);
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            Coroutines.Clear();
            Time.Reset();
            QuitRequested = false;
            RequestedScene = null;
            ResetDone?.Invoke();
        }

        private static bool IsSceneRoot(GameObject go)
        {
            return !go.m_destroyed && go.transform.m_parent == null && !go.m_prefabRoot;
        }

        internal static void RequestScene(string sceneName)
        {
            RequestedScene = sceneName;
            SceneRequested?.Invoke(sceneName);
        }

        internal static void Quit()
        {
            foreach (Component c in AllComponents())
            {
                if (c.m_awoken && !c.m_destroyed)
                {
                    Send(c, Message.OnApplicationQuit);
                }
            }
            QuitRequested = true;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Track(Component c)
        {
            if (Ticks(c))
            {
                s_ticking.Add(c);
            }
        }

        private static bool Ticks(Component c)
        {
            MethodInfo[] m = Messages(c.GetType());
            return m[(int)Message.Start] != null || m[(int)Message.Update] != null || m[(int)Message.LateUpdate] != null || m[(int)Message.FixedUpdate] != null;
        }

        /// <summary>Brings the components' Awake/OnEnable/OnDisable state in line with the object's active state (and its children's).</summary>
        internal static void Refresh(GameObject go, bool recursive)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || go.m_dying)
                {
                    continue;
                }
                if (!c.m_awoken && go.activeInHierarchy)
                {
                    c.m_awoken = true;
                    if (Ticks(c))
                    {
                        s_pendingStart.Add(c);
                    }
                    Send(c, Message.Awake);
                }
                bool enable = go.activeInHierarchy && c.EnabledFlag && !c.m_destroyed && c.m_awoken;
                if (enable != c.m_enabledState)
                {
                    c.m_enabledState = enable;
                    Send(c, enable ? Message.OnEnable : Message.OnDisable);
                }
                if (c is MonoBehaviour mb && !go.activeInHierarchy)
                {
                    Coroutines.StopAll(mb);
                }
            }
            if (recursive)
            {
                foreach (Transform child in go.transform.m_children.ToArray())
                {
                    Refresh(child.m_gameObject, true);
                }
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj)
            {
                s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? Time.s_time + delay : -1.0));
            }
        }

        private static void FlushDestroys()
        {
            if (s_pendingDestroy.Count == 0)
            {
                return;
            }
            List<Object> due = new List<Object>();
            s_pendingDestroy.RemoveAll(p =>
            {
                bool now = p.Value < 0.0 || Time.s_time + 1e-5 >= p.Value;
                if (now)
                {
                    due.Add(p.Key);
                }
                return now;
            });
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        /// <summary>DestroyImmediate: OnDisable then OnDestroy through the object and its children, then it equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_dying)
                {
                    return;
                }
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    g.m_dying = true;
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c.m_awoken)
                        {
                            Send(c, Message.OnDestroy);
                        }
                        c.m_destroyed = true;
                    }
                    g.m_destroyed = true;
                }
                if (go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy its GameObject instead.");
            }
            else if (obj is Component component)
            {
                if (component.m_gameObject.m_dying)
                {
                    return;
                }
                Disable(component);
                if (component.m_awoken)
                {
                    Send(component, Message.OnDestroy);
                }
                component.m_destroyed = true;
                component.m_gameObject.m_components.Remove(component);
            }
            else
            {
                Send(obj, Message.OnDisable);
                Send(obj, Message.OnDestroy);
                obj.m_destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.m_enabledState)
            {
                c.m_enabledState = false;
                Send(c, Message.OnDisable);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children)
            {
                CollectTree(child.m_gameObject, tree);
            }
        }

        private static void RunStarts()
        {
            Component[] pending = s_pendingStart.ToArray();
            s_pendingStart.Clear();
            foreach (Component c in pending)
            {
                if (c.m_destroyed || c.m_started)
                {
                    continue;
                }
                if (!c.m_enabledState)
                {
                    s_pendingStart.Add(c);
                    continue;
                }
                c.m_started = true;
                Send(c, Message.Start);
            }
        }

        private static void Tick(Message message)
        {
            foreach (Component c in s_ticking.ToArray())
            {
                if (c.m_started && c.m_enabledState && !c.m_destroyed && Messages(c.GetType())[(int)message] != null)
                {
                    Send(c, message);
                }
            }
        }

        /// <summary>Calls the message method by name (private and inherited ones too); an exception is logged, not thrown, as in the engine.</summary>
        internal static void Send(Object target, Message message)
        {
            MethodInfo method = Messages(target.GetType())[(int)message];
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        private static MethodInfo[] Messages(Type type)
        {
            if (!s_messages.TryGetValue(type, out MethodInfo[] methods))
            {
                string[] names = Enum.GetNames(typeof(Message));
                methods = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    for (Type t = type; t != null && t != typeof(Object) && methods[i] == null; t = t.BaseType)
                    {
                        methods[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                }
                s_messages[type] = methods;
            }
            return methods;
        }

        private static IEnumerable<Component> AllComponents()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && !go.IsPrefab)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>The GameObjects and components of the type on active scene objects, in creation order.</summary>
        internal static List<T> FindAll<T>(Type type) where T : class
        {
            List<T> found = new List<T>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go as T);
                }
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found;
        }

        internal static GameObject FindGameObject(string name)
        {
            foreach (GameObject go in s_objects)
            {
                // Names are compared whole, so a name containing '/' is matched as literal text.
                // Unity's GameObject.Find reads '/' as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
