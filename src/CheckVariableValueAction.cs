/*
 * Compares a saved event variable, looked up by the Variable asset's name, with a fixed value and
 * finishes with True when they are equal, False otherwise.
 */
using UnityEngine;

public class CheckVariableValueAction : StatementAction
{
    [SerializeField] private Variable m_targetVariable = default;
    [SerializeField] private int m_variableValue = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        int savedValue = GameUtils.EventData.GetVariableValue(m_targetVariable.name);
        Result(savedValue == m_variableValue); 
    }

    public void Result(bool result)
    {
        SetOptionResult(result.ToString());
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
