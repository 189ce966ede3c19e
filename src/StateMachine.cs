using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named states of one owner; only the current state is updated, and only while updating is on.
/// </summary>
public class StateMachine<T>
{
    private T m_owner;
    private Dictionary<string, State<T>> m_states = new Dictionary<string, State<T>>();
    private State<T> m_currentState;
    private string m_currentStateName;
    private bool m_shouldUpdate;
    private bool m_logsActive;

    public StateMachine(T owner)
    {
        m_owner = owner;
    }

    public void AddState(string stateName, State<T> state)
    {
        m_states[stateName] = state;
    }

    public void SetLogsActive(bool active)
    {
        m_logsActive = active;
    }

    public void SetShouldUpdate(bool shouldUpdate)
    {
        m_shouldUpdate = shouldUpdate;
    }

    /// <summary>
    /// Exits the current state before entering the new one, so a state may call SetState from its
    /// own Enter or Update.
    /// </summary>
    public void SetState(string stateName, bool revertTransition = false)
    {
        State<T> nextState = m_states[stateName];
        if (m_logsActive)
        {
            Debug.Log("StateMachine: " + (m_currentStateName ?? "none") + " -> " + stateName + (revertTransition ? " (revert)" : string.Empty));
        }
        if (m_currentState != null)
        {
            m_currentState.Exit(m_owner);
        }
        m_currentState = nextState;
        m_currentStateName = stateName;
        m_currentState.Enter(m_owner, revertTransition);
    }

    public void Update()
    {
        if (m_shouldUpdate && m_currentState != null)
        {
            m_currentState.Update(m_owner);
        }
    }
}
