/*
 * Defines the serializable data behind events: named boolean switches and integer variables, an
 * EventData store that looks them up by ID, and EventPage, which bundles a page's trigger,
 * conditions, actor settings and action nodes. EventData creates an entry on the first write to an
 * ID and returns false or 0 for IDs that were never written.
 */
using System;
using System.Collections.Generic;
using _1_Core.ActionEvents.MessageData;
using UnityEngine;
using UnityEngine.Serialization;


/// <summary>
/// A named boolean flag kept in EventData's switch list.
/// </summary>
[Serializable]
public class SwitchData : IIdentifiable
{
    [SerializeField] private string m_id;
    [SerializeField] private bool m_value;

    public SwitchData(string id, bool value)
    {
        m_id = id;
        m_value = value;
    }

    public string ID { get => m_id; set => m_id = value; }
    public bool Value { get => m_value; set => m_value = value; }
}

/// <summary>
/// A named integer value kept in EventData's variable list.
/// </summary>
[Serializable]
public class VariableData : IIdentifiable
{
    [SerializeField] private string m_id;
    [SerializeField] private int m_value;

    public VariableData(string id, int value)
    {
        m_id = id;
        m_value = value;
    }

    public string ID { get => m_id; set => m_id = value; }
    public int Value { get => m_value; set => m_value = value; }
}

[Serializable]
public class EventData : IClonable<EventData>
{
    /// <summary>
    /// Lookups scan these lists linearly by ID. The Set methods only add an entry when none
    /// matches, but lists assigned from outside are used as given.
    /// </summary>
    [SerializeField] private List<SwitchData> m_switchList;
    [SerializeField] private List<VariableData> m_variableList;

    public EventData()
    {
        m_switchList = new List<SwitchData>();
        m_variableList = new List<VariableData>();
    }

    public List<SwitchData> SwitchList { get => m_switchList; set => m_switchList = value; }

    public bool GetSwitchValue(string id)
    {
        // IDs are compared with string ==, so case matters; an unknown ID reads as false.
        var switchData = m_switchList.Find(x => x.ID == id);

        if(switchData != null)
        {
            return switchData.Value;
        }

        return false;
    }

    public void SetSwitchValue(string id, bool value)
    {
        // Updates the first matching entry or appends a new one, so SetSwitchValue("door", true)
        // on an empty list adds one entry, and a later call with false changes that same entry.
        var switchData = m_switchList.Find(x => x.ID == id);

        if(switchData != null)
        {
            switchData.Value = value;
        }
        else
        {
            var newData = new SwitchData(id, value);
            m_switchList.Add(newData);
        }
    }

    public int GetVariableValue(string id)
    {
        var variableData = m_variableList.Find(x => x.ID == id);

        if(variableData != null)
        {
            return variableData.Value;
        }

        // A variable that was never written reads as 0, which looks the same as a stored 0.
        return 0;
    }

    public void SetVariableValue(string id, int value)
    {
        var variableData = m_variableList.Find(x => x.ID == id);

        if(variableData != null)
        {
            variableData.Value = value;
        }
        else
        {
            m_variableList.Add(new VariableData(id, value));
        }
    }

    /// <summary>
    /// MemberwiseClone copies only the list references, so the clone shares both lists and their
    /// entries with this instance until ResetEventData replaces them.
    /// </summary>
    public EventData Clone()
    {
        return (EventData) MemberwiseClone();
    }

    /// <summary>
    /// Assigns new empty lists rather than clearing the old ones, so a clone made earlier keeps the
    /// old entries.
    /// </summary>
    public void ResetEventData()
    {
        m_switchList = new List<SwitchData>();
        m_variableList = new List<VariableData>();
    }
}

[Serializable]
public class EventPage
{
    public enum EEventType
    {
        Step,
        Parallel
    }

    [SerializeField] private EEventTrigger m_eventTrigger;
    [SerializeField] private List<BaseAction> m_actionNodes;
    [SerializeField] private EventConditions m_eventConditions;
    [FormerlySerializedAs("m_eventActor")]
    [SerializeField] private AnyData m_eventActor;
    [SerializeField] private EDirection m_actorDirection;
    [FormerlySerializedAs("m_entityBehaviour")]
    [SerializeField] private EEntityBehaviour m_entityBehaviour;
    [FormerlySerializedAs("m_showAlert")]
    [SerializeField] private bool m_showAlert;
    /// <summary>
    /// Stays -1 until a starting node ID is assigned, for example by
    /// EventContainer.EditorSetStartingPage.
    /// </summary>
    [SerializeField] private int m_startingNodeId = -1;
    [FormerlySerializedAs("m_detectionDistance")]
    [SerializeField] private float m_detectionDistance = 96f;

    /// <summary>
    /// Starts with an empty node list and a new EventConditions, which ConditionsMeet delegates to.
    /// </summary>
    public EventPage()
    {
        m_actionNodes = new List<BaseAction>();
        m_eventConditions = new EventConditions();
    }

    public EEventTrigger EventTrigger { get => m_eventTrigger; set => m_eventTrigger = value; }


    public List<BaseAction> ActionNodes { get => m_actionNodes; set => m_actionNodes = value; }
    public int StartingNodeId { get => m_startingNodeId; set => m_startingNodeId = value; }
    public EventConditions EventConditions { get => m_eventConditions; set => m_eventConditions = value; }
    public AnyData EventActor { get => m_eventActor; set => m_eventActor = value; }
    public EDirection ActorDirection { get => m_actorDirection; set => m_actorDirection = value; }
    public EEntityBehaviour EntityBehaviour { get => m_entityBehaviour; set => m_entityBehaviour = value; }
    public bool ShowAlert { get => m_showAlert; set => m_showAlert = value; }
    public float DetectionDistance { get => m_detectionDistance; set => m_detectionDistance = value; }

    public bool ConditionsMeet(ActionEvent actionEvent)
    {
        return m_eventConditions.ConditionMeet(actionEvent);
    }
}
