using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One positioned choice box: its root object, where its rows go and the rows spawned for the
/// current question.
/// </summary>
[Serializable]
public class ChoiceMessageContainer
{
    /// <summary>
    /// Key used by ChoiceMessagePanel to pick this container; only the first match is used.
    /// </summary>
    public EMsgVerticalPosition MessagePosition
    {
        get
        {
            return this.m_messagePosition;
        }
    }

    public GameObject ContainerGO
    {
        get
        {
            return this.m_containerGO;
        }
    }

    /// <summary>
    /// Parent of the spawned rows; the container's own object when not set.
    /// </summary>
    public Transform ChoicesParent
    {
        get
        {
            return this.m_choicesParent != null ? this.m_choicesParent : this.m_containerGO.transform;
        }
    }

    public List<DialogueChoiceField> ActiveChoices
    {
        get
        {
            return this.m_activeChoices;
        }
    }

    [SerializeField]
    private EMsgVerticalPosition m_messagePosition;

    [SerializeField]
    private GameObject m_containerGO;

    [SerializeField]
    private Transform m_choicesParent;

    private List<DialogueChoiceField> m_activeChoices = new List<DialogueChoiceField>();
}
