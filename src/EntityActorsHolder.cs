/*
 * Holds actor assets in a serialized list and indexes them by ID in InitializeHolder for use by
 * GetActorData.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityActorsHolder : AbstractHolder
{
    [SerializeField]
    private List<ActorData> m_actors = null;

    private Dictionary<string, ActorData> m_actorsDic;

    public override void AddDataToHold<T>(T data) =>
        m_actors.Add(data as ActorData);
    /// <summary>
    /// Returns null for an unknown ID. Data added through AddDataToHold can only be found after
    /// InitializeHolder runs again.
    /// </summary>
    public ActorData GetActorData(string id)
    {
        if (m_actorsDic.ContainsKey(id))
        {
            return m_actorsDic[id];
        }

        return null;
    }

    public override List<T> GetAll<T>() =>
        m_actors as List<T>;

    public override void InitializeHolder()
    {
        m_actorsDic = new Dictionary<string, ActorData>();
        foreach (var actor in m_actors)
        {
            if (actor == null)
            {
                continue;
            }

            // For duplicate IDs, the first actor in list order is kept.
            if (!m_actorsDic.ContainsKey(actor.ID))
                m_actorsDic.Add(actor.ID, actor);
        }
    }
} 
