/*
 * Stores one event's pages as a ScriptableObject asset, together with container-wide settings for
 * affected tiles, alert display and detection distance. GetAction looks up an action node by ID on
 * a given page. The editor helpers track a selected page and set that page's starting node.
 */
using System;
using System.Collections.Generic;
using _1_Core.ActionEvents.MessageData;
using UnityEngine;
using UnityEngine.Serialization;

public class EventContainer : ScriptableObject
{
    /// <summary>
    /// FormerlySerializedAs keeps values that were saved under the old field name when the asset
    /// loads.
    /// </summary>
    [FormerlySerializedAs("m_selectedPage")] [SerializeField]
    private int m_editorSelectedPage;

    [FormerlySerializedAs("m_affectQuantity")] [SerializeField]
    private int m_affectQuantity;

    [FormerlySerializedAs("m_showAlertInEveryPage")] [SerializeField]
    private bool m_showAlertInEveryPage;

    [FormerlySerializedAs("m_eventPages")] [SerializeField]
    private List<EventPage> m_eventPages = new();

    [FormerlySerializedAs("m_affectDirection")] [SerializeField]
    private EDirection m_affectDirection = EDirection.Down;

    [FormerlySerializedAs("m_detectionDistanceForAllPages")] [SerializeField]
    private float m_detectionDistanceForAllPages = 96f;

    public int EditorSelectedPage
    {
        get => m_editorSelectedPage;
        set => m_editorSelectedPage = value;
    }

    public List<EventPage> EventPages
    {
        get => m_eventPages;
        set => m_eventPages = value;
    }

    public EDirection AffectDirection
    {
        get => m_affectDirection;
        set => m_affectDirection = value;
    }

    public int AffectQuantity
    {
        get => m_affectQuantity;
        set => m_affectQuantity = value;
    }

    public bool ShowAlertInEveryPage
    {
        get => m_showAlertInEveryPage;
        set => m_showAlertInEveryPage = value;
    }

    public float DetectionDistanceForAllPages
    {
        get => m_detectionDistanceForAllPages;
        set => m_detectionDistanceForAllPages = value;
    }

    public BaseAction GetAction(int currentPage, int actionId)
    {
        // Returns null when no node on the page has that ID; a page index outside the list throws.
        return m_eventPages[currentPage].ActionNodes.Find(x => x.ID.Equals(actionId));
    }

    /// <summary>
    /// Any positive quantity marks the event as affecting tiles; zero or a negative value does not.
    /// </summary>
    public bool AffectTiles => m_affectQuantity > 0;

    public void EditorSetStartingPage(BaseAction action)
    {
        // Writes to the page selected in the editor, so EditorSelectedPage must index an existing
        // page.
        m_eventPages[m_editorSelectedPage].StartingNodeId = action.ID;
    }
}
