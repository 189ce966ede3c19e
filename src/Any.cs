/*
 * Holds the runtime state of one placed entity. The constructor copies ID, name, description,
 * grid-movement flag and interaction from an AnyData asset and gives the object a fresh GUID
 * instance ID. Most setters call the abstract ActorDataUpdated so a subclass can react to each
 * change, while grid position, persistence and the data reference change without that call. The
 * scene object is not created here: BehaviourFactory builds it from GetWorldPrefab and stores it
 * back through SetBehaviour.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Any 
{
    /// <summary>
    /// Not marked SerializeField, so Unity serialization keeps only the copied fields below, not
    /// this asset reference.
    /// </summary>
    private AnyData m_data;

    [SerializeField]
    protected string m_instanceId;
    [SerializeField]
    private string m_id;
    [SerializeField]
    private string m_name;
    [SerializeField]
    private string m_description;
    [SerializeField]
    private bool m_playingFootStepAudio;
    [SerializeField]
    private string m_footStepAudioClipId;
    [SerializeField]
    protected Vector2Int m_playerGridPosition;
    [SerializeField]
    private EEntityInteraction m_interaction;
    [SerializeField]
    private bool m_isPersistent;
    [SerializeField]
    bool m_canMoveOnGrid = true;

    private GridBehaviour m_gridBehaviour;

    /// <summary>
    /// Name and Description receive what AnyData returns after its localization lookup, so they
    /// keep the text of the language active at construction.
    /// </summary>
    public Any (AnyData data)
    {
        m_data = data;
        m_id = data.ID;
        m_name = data.Name;
        m_description = data.Description;
        m_canMoveOnGrid = data.CanMoveOnGrid;
        m_interaction = data.Interaction;

        SetInstanceID();
    }

    /// <summary>
    /// Replacing the asset here does not re-copy the ID, name or other fields taken in the
    /// constructor.
    /// </summary>
    public AnyData Data
    {
        get
        {
            return m_data;
        }
        set
        {
            m_data = value;
        }
    }

    public GridBehaviour GridBehaviourInstance
    {
        get { return m_gridBehaviour; }
    }

    public string InstanceID
    {
        get { return m_instanceId; }
    }

    public string ID
    {
        get
        {
            return m_id;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
            ActorDataUpdated();
        }
    }

    public string Description
    {
        get
        {
            return m_description;
        }
        set
        {
            m_description = value;
            ActorDataUpdated();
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
            ActorDataUpdated();
        }
    }

    public bool PlayingFootStepAudio
    {
        get
        {
            return m_playingFootStepAudio;
        }
        set
        {
            m_playingFootStepAudio = value;
            ActorDataUpdated();
        }
    }

    public string FootStepAudioClipId
    {
        get
        {
            return m_footStepAudioClipId;
        }
        set
        {
            m_footStepAudioClipId = value;
            ActorDataUpdated();
        }
    }

    public virtual Vector2Int PlayerGridPosition
    {
        get
        {
            return m_playerGridPosition;
        }
        set
        {
            // Unlike most setters, this one does not call ActorDataUpdated.
            m_playerGridPosition = value;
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
            ActorDataUpdated();
        }
    }

    public bool IsPersistent
    {
        get { return m_isPersistent; }
        set
        {
            m_isPersistent = value;
        }
    }

    /// <summary>
    /// Called from the base constructor, so an override runs before the derived constructor body.
    /// Each call makes a new GUID, so two objects built from the same asset get different instance
    /// IDs.
    /// </summary>
    public virtual void SetInstanceID()
    {
        m_instanceId = System.Guid.NewGuid().ToString();
    }

    public void SetBehaviour(GridBehaviour gridBehaviour)
    {
        m_gridBehaviour = gridBehaviour;
    }

    public abstract void ActorDataUpdated();
    public abstract GridBehaviour GetWorldPrefab();
    public abstract AnimatedPortrait GetWorldPortraitPrefab();
}
