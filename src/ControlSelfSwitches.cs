/*
 * Turns one self switch of the running event on or off, either in saved event data or only on the
 * current tile for the session.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class ControlSelfSwitches : SingleChoiceAction
{
    public enum EOperation
    {
        On,
        Off
    }

    [SerializeField]
    private EOperation m_operation;

    [SerializeField]
    private ESelfSwitch m_switch = ESelfSwitch.SelfA;

    [SerializeField]
    private bool m_saveSwitchOperation = true;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // ESelfSwitch.None skips any change and just finishes.
        if (m_switch != ESelfSwitch.None)
        {
            switch (m_operation)
            {
                case EOperation.On:
                    if(m_saveSwitchOperation)
                    {
                        // The saved key joins the event container's name with the switch name, so
                        // container Door with SelfA gives DoorSelfA, keeping each event's self
                        // switches separate.
                        GameUtils.EventData.SetSwitchValue(actionEvent.EventContainer.name + m_switch.ToString(), true);
                    }
                    else
                    {
                        // Unsaved switches go to the current tile's session state, keyed by the
                        // switch name alone.
                        m_actionEvent.CurrentTile.ActivateSessionSelfSwitch(m_switch.ToString(), true);
                    }
                    break;
                case EOperation.Off:
                    if (m_saveSwitchOperation)
                    {
                        GameUtils.EventData.SetSwitchValue(actionEvent.EventContainer.name + m_switch.ToString(), false);
                    }
                    else
                    {
                        m_actionEvent.CurrentTile.ActivateSessionSelfSwitch(m_switch.ToString(), false);
                    }
                    break;
            }
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
