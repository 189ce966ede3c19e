/*
 * Holds one percentage buff for a stat ID: the percentage applied over the stat, the remaining
 * turns, and whether the turn countdown is skipped.
 */
using UnityEngine;

public class StatBuff 
{
    private string m_statOwnerID;
    private int m_percentage;
    private int m_turnsDuration;
    private bool m_isPermanent;

    public StatBuff(string statOwnerID, int percentageOverStat, int turnDuration, bool isPermanent)
    {
        m_statOwnerID = statOwnerID;
        m_percentage = percentageOverStat;
        m_turnsDuration = turnDuration;
        m_isPermanent = isPermanent;
    }

    public void UpdateBuff(int newBuffPercentage)
    {
        m_percentage = newBuffPercentage;
    }

    #region Properties
    public string StatOwnerID
    {
        get { return m_statOwnerID; }
    }

    public int Percentage
    {
        get { return m_percentage; }
    }

    /// <summary>
    /// Writable so Stats can decrement it each turn and replace it when a buff for the same stat is
    /// reapplied.
    /// </summary>
    public int TurnsDuration
    {
        get { return m_turnsDuration; }
        set { m_turnsDuration = value; }
    }

    public bool IsPermanent
    {
        get { return m_isPermanent; }
    }
    #endregion
}
