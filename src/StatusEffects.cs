/*
 * Tracks character status effects as a map from status type to remaining turns, where -1 marks a
 * status that never expires. CountStatusTurn is called once per turn: it decrements each finite
 * count and reports the statuses removed on that call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class StatusEffects
{
    public const int kStatusInfiniteValue = -1;

    [SerializeField]
    private Dictionary<ECharacterStatusType, int> m_currentStatus;

    public StatusEffects()
    {
        m_currentStatus = new Dictionary<ECharacterStatusType, int>();
    }

    public Dictionary<ECharacterStatusType, int> CurrentStatus { get { return m_currentStatus; } }

    public bool IsEuphoric { get { return HasStatus(ECharacterStatusType.Euphory); } }
    public bool IsDemoralized { get { return HasStatus(ECharacterStatusType.Demoralized); } }

    public bool HasStatus(ECharacterStatusType status)
    {
        return m_currentStatus.ContainsKey(status);
    }

    /// <summary>
    /// Returns None when the status was absent, so callers can tell a real removal apart.
    /// </summary>
    public ECharacterStatusType RemoveStatus(ECharacterStatusType status)
    {
        bool statusRemoved = false;

        if (m_currentStatus.ContainsKey(status))
        {
            statusRemoved = true;
            m_currentStatus.Remove(status);
        }

        return statusRemoved ? status : ECharacterStatusType.None;
    }

    public void RemoveAllStatus()
    {
        m_currentStatus.Clear();
    }

    /// <summary>
    /// A new status stores turns + 1, so with turns 2 the stored 3 becomes 2, then 1, and the
    /// status is removed on the third count. A status already present takes turns exactly as given.
    /// </summary>
    public void AddStatus(ECharacterStatusType status, int turns)
    {
        if (!m_currentStatus.ContainsKey(status))
        {
            bool isInfinite = turns == kStatusInfiniteValue;
            m_currentStatus.Add(status, isInfinite ? kStatusInfiniteValue : turns + 1); 
        }
        else
        {
            m_currentStatus[status] = turns;
        }
    }

    public List<ECharacterStatusType> CountStatusTurn()
    {
        // Keys are copied first, because removing entries while enumerating a dictionary throws.
        var listKeys = new List<ECharacterStatusType>(m_currentStatus.Keys);
        var removedStatusTypes = new List<ECharacterStatusType>();

        foreach (var statusKey in listKeys)
        {
            bool isInfinite = m_currentStatus[statusKey] == kStatusInfiniteValue;

            if (!isInfinite)
            {
                var turns = m_currentStatus[statusKey];
                turns--;

                if (turns <= 0)
                {
                    var statusType = RemoveStatus(statusKey);

                    if (statusType != ECharacterStatusType.None)
                    {
                        removedStatusTypes.Add(statusType);
                    }
                }
                else
                {
                    m_currentStatus[statusKey] = turns;
                }
            }
        }

        return removedStatusTypes;
    }
}
