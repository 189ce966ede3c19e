// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the scripts' base classes, their lifecycle flags and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject. Create it with GameObject.AddComponent, never with new.</summary>
    public class Component : Object
    {
        [ThreadStatic] private static GameObject s_owner;

        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enabledState;
        internal bool m_started;

        public Component()
        {
            m_gameObject = s_owner;
        }

        internal static Component Create(GameObject owner, Type type)
        {
            GameObject previous = s_owner;
            s_owner = owner;
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                s_owner = previous;
            }
            component.m_gameObject = owner;
            owner.m_components.Add(component);
            Engine.Track(component);
            return component;
        }

        /// <summary>What decides whether the component gets OnEnable and Update besides its object being active.</summary>
        internal virtual bool EnabledFlag
        {
            get { return true; }
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        /// <summary>The name of the GameObject, as in the engine.</summary>
        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }
    }

    /// <summary>A component that can be enabled or disabled; a disabled one gets no Start, Update or LateUpdate.</summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        internal override bool EnabledFlag
        {
            get { return m_enabled; }
        }

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    if (m_gameObject != null && !m_destroyed)
                    {
                        Engine.Refresh(m_gameObject, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }

    /// <summary>Base class of the game's scripts: gets the engine messages by name and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, then on the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(m_coroutines.Find(c => c.m_routine == routine));
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
