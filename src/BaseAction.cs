/*
 * Defines the nodes of an event's action graph and the data an editor keeps for them. Each
 * BaseAction has an ID and a list of OptionField outputs, each linking to another node ID, where
 * -1 means no link. A subclass runs in RunAction, may set m_optionResult, and calls FinishAction.
 * The stored callback then lets the owning ActionEvent read GetNextActionId and follow the option
 * whose key matches. ActionEditorData holds the node's rectangle and scroll position.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

[Serializable]
public class ActionEditorData
{
    [SerializeField]
    private Rect m_editorRect = new Rect(60, 60, 260, 320);
    public Vector2 ScrollPosition = Vector2.zero;

    public Rect EditorRect
    {
        get => m_editorRect;
        set => m_editorRect = value;
    }

    public void SetRectPosition(float posX, float posY)
    {
        m_editorRect.x = posX;
        m_editorRect.y = posY;
    }

    public void SetRectPosition(Vector2 position)
    {
        m_editorRect.position = position;
    }

    public void SetRectSize(Vector2 size)
    {
        m_editorRect.size = size;
    }

    public void SetRectYMax(float yMax)
    {
        m_editorRect.yMax = yMax;
    }

    public void SetEditorRect(Rect rect)
    {
        m_editorRect = rect;
    }
}

[Serializable]
public class OptionField
{
    /// <summary>
    /// Private without SerializeField, so Unity does not save it; it only holds runtime layout.
    /// </summary>
    private Vector2 m_transitionExitPos;
    [SerializeField] private string m_text;
    [SerializeField] private string m_key;
    [SerializeField] private bool m_localized = true;

    /// <summary>
    /// -1 marks an unlinked option; GetNextActionId returns it to end the event.
    /// </summary>
    [SerializeField] private int m_nextNodeID = -1;

    public OptionField(string key)
    {
        m_text = string.Empty;
        m_key = key;
    }

    public Vector2 TransitionExitPos { get => m_transitionExitPos; set => m_transitionExitPos = value; }
    public bool Localized
    {
        get => m_localized;
        set => m_localized = value;
    }

    public int NextNodeID { get => m_nextNodeID; set => m_nextNodeID = value; }
    public string Text { get => m_text; set => m_text = value; }
    /// <summary>
    /// The translation term is Text, not Key.
    /// </summary>
    public string LocalizedText => ScriptLocalization.Get(m_text);
    public string Key { get => m_key; set => m_key = value; }

    public void RemoveLink()
    {
        m_nextNodeID = -1;
    }

    public bool HasOptionLinked()
    {
        return m_nextNodeID != -1;
    }
}

public class BaseAction : ScriptableObject
{   
    public delegate void OnActionFinish(BaseAction actionFinished);
    
    protected ActionEvent m_actionEvent;

    [SerializeField, HideInInspector] protected List<OptionField> m_options;
    [SerializeField, HideInInspector] protected int m_id;

    [SerializeField, HideInInspector] protected ActionEditorData m_editorData = new ActionEditorData();
    protected bool m_finished;

    /// <summary>
    /// When true, RunAction finishes straight away and calls back before returning.
    /// </summary>
    [SerializeField] protected bool m_finishInmediately = false;
    private OnActionFinish m_onActionFinish;
    private Action m_onActionInterrupted;
    
    /// <summary>
    /// Starts as "Default"; GetNextActionId matches option keys against it.
    /// </summary>
    protected string m_optionResult = "Default";

    public ActionEditorData EditorData { get => m_editorData; set => m_editorData = value; }
    public List<OptionField> Options => m_options;
    public int ID { get => m_id; set => m_id = value; }

    /// <summary>
    /// Replaces the option list with an empty one, dropping all existing links.
    /// </summary>
    public virtual void InitializeOptions()
    {
        m_options = new List<OptionField>();
    }

    protected void SetOptionResult(string result)
    {
        m_optionResult = result;
    }

    protected bool HasOptionResult(string result)
    {
        foreach (var option in m_options)
        {
            if (option.Key == result)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The first option whose key equals the result wins, so duplicate keys hide later ones. No
    /// match returns -1, which ActionEvent treats as the end.
    /// </summary>
    public int GetNextActionId()
    {
        foreach (var option in m_options)
        {
            if (option.Key == m_optionResult)
            {
                return option.NextNodeID;
            }
        }

        return -1;
    }

    /// <summary>
    /// Subclasses call this first so the callback is stored before they call FinishAction.
    /// </summary>
    public virtual void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        m_actionEvent = actionEvent;
        m_onActionFinish = onActionFinish;

        if (m_finishInmediately)
            FinishAction();
    }

    /// <summary>
    /// The callback is cleared after use, so a second call does nothing, including a call after an
    /// immediate finish.
    /// </summary>
    public virtual void FinishAction()
    {
        if (m_onActionFinish != null)
        {
            m_onActionFinish.Invoke(this);
        }

        m_onActionFinish = null;
    }

    /// <summary>
    /// Dropping the finish callback stops the graph from advancing; the base never calls
    /// onInterruptFinish, and subclasses report through InterruptFinish.
    /// </summary>
    public virtual void InterruptAction(Action onInterruptFinish)
    {
        m_onActionFinish = null;
        m_onActionInterrupted = onInterruptFinish;
    }

    protected void InterruptFinish()
    {
        m_onActionInterrupted.SafeInvoke();
    }
}
