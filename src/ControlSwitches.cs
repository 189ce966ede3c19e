/*
 * Sets a global switch on or off in the shared event data, using the Switch asset's name as the
 * key, then finishes at once.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class ControlSwitches : SingleChoiceAction
{
    public enum EOperation
    {
        On,
        Off
    }

    [SerializeField]
    private Switch m_switch;

    [SerializeField]
    private EOperation m_operation;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        switch (m_operation)
        {
            case EOperation.On:
                // Two switch assets with the same name write the same entry.
                GameUtils.EventData.SetSwitchValue(m_switch.name, true);
                break;
            case EOperation.Off:
                GameUtils.EventData.SetSwitchValue(m_switch.name, false);
                break;
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
