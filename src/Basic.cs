/*
 * Wraps a BasicData asset as an entity, passing world grid prefab and portrait prefab requests
 * straight to that data.
 */
using UnityEngine;

public class Basic : Any
{
    public Basic(BasicData data) : base(data)
    {
        Data = data;
    }

    public override void ActorDataUpdated() {
        if (!IsPersistent) {

        }
    }
    
    public override GridBehaviour GetWorldPrefab()
    {
        return ConcreteData.GetGridBehaviourPrefab();
    }

    public override AnimatedPortrait GetWorldPortraitPrefab()
    {
        return ConcreteData.GetWorldPortraitPrefab();
    }

    public BasicData ConcreteData
    {
        // Data cast back to BasicData; null when Data holds another type.
        get { return Data as BasicData; }
    }

    private GridBehaviour m_currentPrefab;
}
