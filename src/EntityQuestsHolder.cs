/*
 * Keeps quest assets in a serialized list and builds an ID dictionary in InitializeHolder. GetAll
 * backs GameDataManager.GetAllQuests.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityQuestsHolder : AbstractHolder
{
    [SerializeField]
    private List<QuestData> m_quests;

    private Dictionary<string, QuestData> m_questsDic;

    public override void AddDataToHold<T>(T data) =>
        m_quests.Add(data as QuestData);

    /// <summary>
    /// Returns the serialized list itself when T is QuestData, so changes to the result alter the
    /// holder's list.
    /// </summary>
    public override List<T> GetAll<T>() =>
        m_quests as List<T>;

    public QuestData GetQuestData(string id)
    {
        if (m_questsDic.ContainsKey(id))
        {
            return m_questsDic[id];
        }

        return null;
    }

    public override void InitializeHolder()
    {
        m_questsDic = new Dictionary<string, QuestData>();
        foreach (var quest in m_quests)
        {
            if (quest == null)
            {
                continue;
            }

            // Null entries are skipped, and duplicate IDs keep the first quest.
            if (!m_questsDic.ContainsKey(quest.ID))
                m_questsDic.Add(quest.ID, quest);
        }
    }
} 
