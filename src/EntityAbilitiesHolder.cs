/*
 * Holds ability effect assets and, after InitializeHolder, looks them up by ID.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityAbilitiesHolder : AbstractHolder
{
    [SerializeField]
    private List<AbilityEffectData> m_abilities;

    private Dictionary<string, AbilityEffectData> m_abilitiesDic;

    public override void AddDataToHold<T>(T data) =>
        m_abilities.Add(data as AbilityEffectData);
    public AbilityEffectData GetAbilityData(string id)
    {
        // The dictionary only exists after InitializeHolder. An unknown ID returns null.
        if (m_abilitiesDic.ContainsKey(id))
        {
            return m_abilitiesDic[id];
        }

        return null;
    }

    /// <summary>
    /// Returns null unless T is exactly AbilityEffectData, because an as-cast does not convert
    /// lists.
    /// </summary>
    public override List<T> GetAll<T>() =>
        m_abilities as List<T>;

    public override void InitializeHolder()
    {
        m_abilitiesDic = new Dictionary<string, AbilityEffectData>();
        foreach (var ability in m_abilities)
        {
            if (ability == null)
            {
                continue;
            }

            // Null entries are skipped, and for duplicate IDs the first entry in list order is
            // kept.
            if (!m_abilitiesDic.ContainsKey(ability.ID))
                m_abilitiesDic.Add(ability.ID, ability);
        }
    }
} 
