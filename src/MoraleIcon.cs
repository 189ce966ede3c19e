/*
 * A UI element that shows a morale sprite beside an actor portrait and keeps the actor ID it
 * displays; callers set each part separately. MoraleRangeIcon pairs a morale range with a sprite
 * for serialized lookup data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoraleIcon : MonoBehaviour
{
    [SerializeField] private Image m_moraleIcon;
    [SerializeField] private Image m_actorIcon;
    private string m_actorID;
    public string ActorID => m_actorID;

    public void SetActorID(string id)
    {
        m_actorID = id;
    }

    public void SetActorImage(Sprite actorIcon)
    {
        m_actorIcon.sprite = actorIcon;
    }

    public void SetMoraleIcon(Sprite icon)
    {
        m_moraleIcon.sprite = icon;
    }
}

[System.Serializable]
public class MoraleRangeIcon
{
    public EMoraleRange RangeType;
    public Sprite Icon;
}
