// Stand-in for UnityEngine.GameObject (Unity engine): name, active state, transform, components, prefabs and scene search.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A scene object: a Transform (always the first component) plus the components added to it.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_prefabRoot;
        internal bool m_dying;
        private Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        /// <summary>Creates the object with these components; a RectTransform among them replaces the Transform, as in the engine.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.Find(components, typeof(Transform).IsAssignableFrom) ?? typeof(Transform), true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            m_activeSelf = active;
            m_transform = (Transform)Component.Create(this, transformType);
            Engine.Register(this);
        }

        /// <summary>Stand-in only: creates a prefab root. It and everything under it is an asset: no messages, no Update, not found by searches.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.m_prefabRoot = true;
            return prefab;
        }

        /// <summary>Stand-in only: true for a prefab root and everything under it.</summary>
        public bool IsPrefab
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (t.m_gameObject.m_prefabRoot)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        /// <summary>Active itself and all its parents; false for prefabs (assets) and destroyed objects.</summary>
        public bool activeInHierarchy
        {
            get { return ActiveChain && !m_destroyed && !IsPrefab; }
        }

        /// <summary>Active itself and all its parents, prefab or not (what the component searches look at).</summary>
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            m_activeSelf = value;
            Engine.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and the ones it requires); runs Awake, then OnEnable, when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = Component.Create(this, componentType);
            Engine.Refresh(this, false);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found && !c.m_destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            Collect(result, false, false);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>Depth-first, the object itself first; inactive objects are skipped unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(result, true, includeInactive);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(result, true, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.ActiveChain)
                {
                    T found = t.m_gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> result, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !ActiveChain)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (c is T found && !c.m_destroyed)
                {
                    result.Add(found);
                }
            }
            if (children)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    child.m_gameObject.Collect(result, true, includeInactive);
                }
            }
        }

        /// <summary>The first active scene object with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }
    }
}
