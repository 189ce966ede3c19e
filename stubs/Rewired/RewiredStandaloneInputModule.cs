// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired): sends UI Move, Submit and Cancel from the Rewired player's actions to the selected object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    /// <summary>
    /// Each frame reads player "Player0": a move is sent when an axis leaves 0 and then every
    /// repeatDelay seconds of unscaled time while held (vertical wins over horizontal); Submit and
    /// Cancel on the frame their button goes down. Events go to the event system's selected
    /// object while it is active in the hierarchy.
    /// </summary>
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "UIHorizontal";
        public string verticalAxis = "UIVertical";
        public string submitButton = "UISubmit";
        public string cancelButton = "UICancel";
        public float repeatDelay = 0.35f;

        private bool m_moveHeld;
        private float m_nextMoveTime;

        public override void Process()
        {
            Player player = ReInput.players.GetPlayer("Player0");
            if (SendMove(player.GetAxis(horizontalAxis), player.GetAxis(verticalAxis)))
            {
                return;
            }
            if (player.GetButtonDown(submitButton))
            {
                ExecuteEvents.Execute(Selected(), GetBaseEventData(), ExecuteEvents.submitHandler);
            }
            if (player.GetButtonDown(cancelButton))
            {
                ExecuteEvents.Execute(Selected(), GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
        }

        /// <summary>
        /// True when a move was sent and its handler used it.
        /// </summary>
        private bool SendMove(float x, float y)
        {
            if (x == 0f && y == 0f)
            {
                m_moveHeld = false;
                return false;
            }
            if (m_moveHeld && Time.unscaledTime < m_nextMoveTime)
            {
                return false;
            }
            m_nextMoveTime = (m_moveHeld ? m_nextMoveTime : Time.unscaledTime) + repeatDelay;
            m_moveHeld = true;

            MoveDirection direction = y != 0f ? (y > 0f ? MoveDirection.Up : MoveDirection.Down) : (x > 0f ? MoveDirection.Right : MoveDirection.Left);
            AxisEventData data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y), moveDir = direction };
            ExecuteEvents.Execute(Selected(), data, ExecuteEvents.moveHandler);
            return data.used;
        }

        private GameObject Selected()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            return selected != null && selected.activeInHierarchy ? selected : null;
        }
    }
}
