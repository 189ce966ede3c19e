// Stand-in for UnityEngine.UI.Selectable, Navigation and Button (Unity UI): a selectable menu entry that selects through the EventSystem and moves along its explicit navigation; no automatic navigation, no visual states.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A selectable's neighbours. Only Explicit navigates here; the automatic modes act as None.
    /// </summary>
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    /// <summary>
    /// A UI element that the EventSystem can select; a move event selects the neighbour that its
    /// navigation gives for the direction, when that one is active.
    /// </summary>
    public class Selectable : MonoBehaviour, IPointerEnterHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        [SerializeField] private Navigation m_Navigation;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable target = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up:
                    target = FindSelectableOnUp();
                    break;
                case MoveDirection.Down:
                    target = FindSelectableOnDown();
                    break;
                case MoveDirection.Left:
                    target = FindSelectableOnLeft();
                    break;
                case MoveDirection.Right:
                    target = FindSelectableOnRight();
                    break;
            }

            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
    }
}
