/*
 * Editable asset describing one kind of entity: it stores ID, name, description, interaction and a
 * grid-movement flag, and subclasses supply the world and portrait prefabs. Name and Description
 * are localized on read, while their setters store the raw value.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class AnyData : ScriptableObject, IIdentifiable
{
    [FormerlySerializedAs("m_id")]
    [SerializeField]
    protected string m_id;

    [FormerlySerializedAs("m_name")]
    [SerializeField]
    protected string m_name;

    [FormerlySerializedAs("m_description")]
    [SerializeField]
    protected string m_description;

    [FormerlySerializedAs("m_interaction")]
    [SerializeField]
    protected EEntityInteraction m_interaction;

    /// <summary>
    /// Values saved under the older field name m_collides still load into this field.
    /// </summary>
    [FormerlySerializedAs("m_collides")]
    [SerializeField]
    protected bool m_canMoveOnGrid = true;

    public string ID
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }

    public string Name
    {
        // The getter passes the stored string through GetLocalizedFieldOrDefault, so setting a
        // value and reading it back may not give the same text.
        get { return m_name.GetLocalizedFieldOrDefault(); }
        set
        {
            m_name = value;
        }
    }

    public string Description
    {
        get { return m_description.GetLocalizedFieldOrDefault(); }
        set
        {
            m_description = value;
        }
    }

    public bool CanMoveOnGrid
    {
        get
        {
            return m_canMoveOnGrid;
        }
        set
        {
            m_canMoveOnGrid = value;
        }
    }

    public EEntityInteraction Interaction
    {
        get
        {
            return m_interaction;
        }
        set
        {
            m_interaction = value;
        }
    }

    public abstract GridBehaviour GetGridBehaviourPrefab();
    public abstract AnimatedPortrait GetWorldPortraitPrefab();
}
