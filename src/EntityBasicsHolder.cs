/*
 * Holds basic data assets and indexes them by ID when InitializeHolder runs.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityBasicsHolder : AbstractHolder
{
    [SerializeField]
    private List<BasicData> m_basics;

    private Dictionary<string, BasicData> m_basicsDic;

    public override void AddDataToHold<T>(T data) =>
        m_basics.Add(data as BasicData);

    /// <summary>
    /// Returns the serialized list itself, not a copy, when T is BasicData, and null for any other
    /// T.
    /// </summary>
    public override List<T> GetAll<T>() =>
        m_basics as List<T>;

    public BasicData GetBasicData(string id)
    {
        if (m_basicsDic.ContainsKey(id))
        {
            return m_basicsDic[id];
        }

        return null;
    }

    public override void InitializeHolder()
    {
        m_basicsDic = new Dictionary<string, BasicData>();
        foreach (var basic in m_basics)
        {
            if (basic == null)
            {
                continue;
            }

            // Null entries are skipped, and only the first asset for each ID is kept.
            if (!m_basicsDic.ContainsKey(basic.ID))
                m_basicsDic.Add(basic.ID, basic);
        }
    }
} 
