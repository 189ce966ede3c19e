using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns several positioned choice boxes, shows the one SetActiveChoiceContainer chose last and
/// fills it with one DialogueChoiceField per option.
/// </summary>
public class ChoiceMessagePanel : MonoBehaviour
{
    public List<ChoiceMessageContainer> ChoiceContainers
    {
        get
        {
            return this.m_choiceContainers;
        }
    }

    public ChoiceMessageContainer ActiveChoiceContainer
    {
        get
        {
            return this.m_activeChoiceContainer;
        }
    }

    /// <summary>
    /// Hides every other container before activating the match, leaving at most one visible.
    /// </summary>
    public void SetActiveChoiceContainer(EMsgVerticalPosition position)
    {
        for (int i = 0; i < this.m_choiceContainers.Count; i++)
        {
            if (this.m_choiceContainers[i].MessagePosition != position)
            {
                this.m_choiceContainers[i].ContainerGO.SetActive(false);
            }
        }
        this.m_activeChoiceContainer = this.m_choiceContainers.Find((ChoiceMessageContainer x) => x.MessagePosition.Equals(position));
        if (!this.m_activeChoiceContainer.ContainerGO.activeSelf)
        {
            this.m_activeChoiceContainer.ContainerGO.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the rows of the active container with one row per option; row i answers with the
    /// key of options[i].
    /// </summary>
    public void InitializeChoices(DialogueChoiceField choicePrefab, List<OptionField> options)
    {
        List<DialogueChoiceField> choices = this.m_activeChoiceContainer.ActiveChoices;
        foreach (DialogueChoiceField choice in choices)
        {
            if (choice != null)
            {
                Destroy(choice.gameObject);
            }
        }
        choices.Clear();

        for (int i = 0; i < options.Count; i++)
        {
            DialogueChoiceField choice = Instantiate(choicePrefab, this.m_activeChoiceContainer.ChoicesParent);
            choice.Initialize(i, options[i]);
            choice.gameObject.SetActive(true);
            choices.Add(choice);
        }
    }

    [SerializeField]
    private List<ChoiceMessageContainer> m_choiceContainers;

    private ChoiceMessageContainer m_activeChoiceContainer;
}
