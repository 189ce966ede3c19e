// Stand-in for UnityEngine.EventSystems.EventSystem, BaseInputModule and ExecuteEvents (Unity UI): keeps the selected GameObject, sends Select/Deselect, and lets its input module send the rest each frame.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected GameObject. Each Update of the current event system runs the first
    /// enabled input module on its GameObject.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private GameObject m_currentSelected;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

        /// <summary>
        /// True while Deselect and Select are being sent; a selection then is refused.
        /// </summary>
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>
        /// Sends OnDeselect to the old selection and OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }

            if (selected == m_currentSelected)
            {
                return;
            }

            alreadySelecting = true;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
            m_currentSelected = selected;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        private void Update()
        {
            if (current != this)
            {
                return;
            }

            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (module.isActiveAndEnabled)
                {
                    module.Process();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reads input and sends the selected object its events through ExecuteEvents.
    /// </summary>
    public abstract class BaseInputModule : MonoBehaviour
    {
        private EventSystem m_eventSystem;

        protected EventSystem eventSystem
        {
            get
            {
                if (m_eventSystem == null)
                {
                    m_eventSystem = GetComponent<EventSystem>();
                }

                return m_eventSystem;
            }
        }

        public abstract void Process();

        protected virtual BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }

        /// <summary>
        /// A move event for the axes x and y; the larger one past moveDeadZone gives the direction.
        /// </summary>
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            AxisEventData data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y), moveDir = MoveDirection.None };
            if (x * x + y * y >= moveDeadZone * moveDeadZone)
            {
                if (Math.Abs(x) > Math.Abs(y))
                {
                    data.moveDir = x > 0 ? MoveDirection.Right : MoveDirection.Left;
                }
                else
                {
                    data.moveDir = y > 0 ? MoveDirection.Up : MoveDirection.Down;
                }
            }

            return data;
        }
    }

    /// <summary>
    /// Sends an event to the components of a GameObject. Unlike Unity, the functor is a plain
    /// Action; the static handlers below are the usual ones.
    /// </summary>
    public static class ExecuteEvents
    {
        public static readonly Action<IPointerEnterHandler, BaseEventData> pointerEnterHandler = (h, d) => h.OnPointerEnter(d as PointerEventData);
        public static readonly Action<ISelectHandler, BaseEventData> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly Action<IDeselectHandler, BaseEventData> deselectHandler = (h, d) => h.OnDeselect(d);
        public static readonly Action<IMoveHandler, BaseEventData> moveHandler = (h, d) => h.OnMove(d as AxisEventData);
        public static readonly Action<ISubmitHandler, BaseEventData> submitHandler = (h, d) => h.OnSubmit(d);
        public static readonly Action<ICancelHandler, BaseEventData> cancelHandler = (h, d) => h.OnCancel(d);

        /// <summary>
        /// Calls functor on every component of target that implements T and is enabled (a
        /// behaviour, active and enabled). True when one was found.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }

            bool handled = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    functor((T)(object)component, data);
                    handled = true;
                }
            }

            return handled;
        }
    }
}
