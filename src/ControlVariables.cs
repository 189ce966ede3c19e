/*
 * Applies one integer operation to a named event variable and stores the result back into the
 * event data. The operand comes either from a constant or from another variable. Both variables
 * are read by asset name through GameUtils.EventData.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class ControlVariables : SingleChoiceAction
{
    public enum EOperands
    {
        Constant,
        Variable
    }

    public enum EOperation
    {
        Add,
        Substract,
        Multiply,
        Divide,
        Replace
    }

    [SerializeField]
    private Variable m_variable;

    [SerializeField]
    private EOperation m_operation;

    [SerializeField]
    private EOperands m_operands;

    [SerializeField]
    private int m_constant;

    [SerializeField]
    private Variable m_variableOperand;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // The operand stays 0 if m_operands holds a value outside both cases.
        int operandValue = 0;

        switch(m_operands)
        {
            case EOperands.Constant:
                operandValue = m_constant;
            break;
            case EOperands.Variable:
                // A missing operand variable ends the action without touching the target variable.
                if(m_variableOperand)
                {
                   operandValue = GameUtils.EventData.GetVariableValue(m_variableOperand.name);
                }
                else
                {
                    FinishAction();
                    return;
                }
            break;
        }

        int varValue = GameUtils.EventData.GetVariableValue(m_variable.name);

        // Arithmetic operations

        int newValue = 0;

        switch(m_operation)
        {
            case EOperation.Add:
                newValue = varValue + operandValue;
            break;
            case EOperation.Substract:
                newValue = varValue - operandValue;
            break;
            case EOperation.Multiply:
                newValue = varValue * operandValue;
            break;
            // Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3.
            case EOperation.Divide:
                // An operand of zero leaves the variable unchanged.
                newValue = operandValue != 0 ? varValue / operandValue : varValue;
            break;
            case EOperation.Replace:
                // Replace ignores the current value, so 5 with operand 9 becomes 9.
                newValue = operandValue;
            break;
            // An operation outside the listed cases leaves newValue at 0, which is then written to
            // the variable.
            default:
            break;
        }

        GameUtils.EventData.SetVariableValue(m_variable.name, newValue);

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
