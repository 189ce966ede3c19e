/*
 * Decides whether an event's configured conditions hold for a given ActionEvent. Every set check
 * must pass and an unset one is skipped, so the method returns false at the first failing check
 * and true when none fails. Switch and variable values are read from GameUtils.EventData by name.
 */
using UnityEngine;

[System.Serializable]
public class EventConditions
{
    [SerializeField] private ESelfSwitch m_selfSwitchA;
    [SerializeField] private ESelfSwitch m_selfSwitchB;
    [SerializeField] private Switch m_switchA;
    [SerializeField] private Switch m_switchB;
    [SerializeField] private Variable m_variable;
    [SerializeField] private int m_variableValue; // If the Variable value is >= to m_variableValue, the condition is TRUE. Only applies if variable != null

    public ESelfSwitch SelfSwitchA { get { return m_selfSwitchA; } set { m_selfSwitchA = value; } }
    public ESelfSwitch SelfSwitchB { get { return m_selfSwitchB; } set { m_selfSwitchB = value; } }
    public Switch SwitchA { get { return m_switchA; } set { m_switchA = value; } }
    public Switch SwitchB { get { return m_switchB; } set { m_switchB = value; } }
    public Variable Variable { get { return m_variable; } set { m_variable = value; } }
    public int VariableValue { get { return m_variableValue; } set { m_variableValue = value; } }

    /// <summary>
    /// Checks run in order: self switch A, self switch B, switch A, switch B, then the variable
    /// threshold; a None self switch or an unassigned switch or variable is skipped.
    /// </summary>
    public bool ConditionMeet(ActionEvent actionEvent)
    {
        // The self-switch key is the event container's name followed by the enum member's name.
        // The check passes when either that stored switch or the current tile's session self
        // switch of the same name is on, so it fails only when both are off.
        if (m_selfSwitchA != ESelfSwitch.None && !GameUtils.EventData.GetSwitchValue(actionEvent.EventContainer.name + m_selfSwitchA.ToString()) && !actionEvent.CurrentTile.HasSessionSelfSwitchActive(m_selfSwitchA.ToString()))
        {
            return false;
        }

        if (m_selfSwitchB != ESelfSwitch.None && !GameUtils.EventData.GetSwitchValue(actionEvent.EventContainer.name + m_selfSwitchB.ToString()) && !actionEvent.CurrentTile.HasSessionSelfSwitchActive(m_selfSwitchB.ToString()))
        {
            return false;
        }

        if (m_switchA && !GameUtils.EventData.GetSwitchValue(m_switchA.name))
        {
            return false;
        }

        if (m_switchB && !GameUtils.EventData.GetSwitchValue(m_switchB.name))
        {
            return false;
        }

        // Example: with a threshold of 5, a variable value of 3 returns false and a value of 5
        // passes.
        if (m_variable && GameUtils.EventData.GetVariableValue(m_variable.name) < m_variableValue)
        {
            return false;
        }

        return true;
    }
}
