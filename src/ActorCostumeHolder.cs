/*
 * Keeps a serialized list of CostumeData plus a lookup by ID built from that list.
 * InitializeHolder must run before GetCostumeData, because the dictionary stays null until then.
 * Entries added later through AddDataToHold reach only the list, not the lookup, until
 * InitializeHolder runs again.
 */
using System.Collections.Generic;

using UnityEngine;

public class ActorCostumeHolder : AbstractHolder
{
    [SerializeField]
    private List<CostumeData> m_costumes = null;

    private Dictionary<string, CostumeData> m_costumesDic = null;

    public override void AddDataToHold<T>(T data)
    {
        m_costumes.Add(data as CostumeData);
    }

    /// <summary>
    /// The cast yields null unless T is exactly CostumeData.
    /// </summary>
    public override List<T> GetAll<T>()
    {
        return m_costumes as List<T>;
    }

    public CostumeData GetCostumeData(string id)
    {
        if (m_costumesDic.ContainsKey(id))
        {
            return m_costumesDic[id];
        }
        else
        {
            return null;
        }
    }

    public override void InitializeHolder()
    {
        m_costumesDic = new Dictionary<string, CostumeData>();
        foreach (CostumeData costumeData in m_costumes)
        {
            if (costumeData == null)
            {
                continue;
            }

            // Null entries are skipped and the first costume with a given ID wins; later
            // duplicates are ignored.
            if (!m_costumesDic.ContainsKey(costumeData.ID))
            {
                m_costumesDic.Add(costumeData.ID, costumeData);
            }
        }
    }
}
