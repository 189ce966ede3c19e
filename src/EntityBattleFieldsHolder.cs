/*
 * Holds battlefield assets in a serialized list, builds an ID dictionary in InitializeHolder and
 * serves GetBattleFieldData from it for GameDataManager.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityBattleFieldsHolder : AbstractHolder
{

    [SerializeField]
    private List<BattleFieldData> m_battleFields = null;

    private Dictionary<string, BattleFieldData> m_battleFieldsDic;

    public override void AddDataToHold<T>(T data) =>
        m_battleFields.Add(data as BattleFieldData);


    public override List<T> GetAll<T>() =>
        m_battleFields as List<T>;


    public BattleFieldData GetBattleFieldData(string id)
    {
        // Calling this before InitializeHolder fails because the dictionary is still null. An ID
        // that is not in the dictionary returns null.
        if (m_battleFieldsDic.ContainsKey(id))
        {
            return m_battleFieldsDic[id];
        }

        return null;
    }

    public override void InitializeHolder()
    {
        m_battleFieldsDic = new Dictionary<string, BattleFieldData>();
        foreach (var battleField in m_battleFields)
        {
            if (battleField == null)
            {
                continue;
            }

            // The first battlefield with a given ID is kept, and later duplicates are ignored.
            if (!m_battleFieldsDic.ContainsKey(battleField.ID))
                m_battleFieldsDic.Add(battleField.ID, battleField);
        }
    }
}
