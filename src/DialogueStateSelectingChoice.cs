/*
 * Lets the player move a highlight through the dialogue options with up and down, wrapping at both
 * ends, and confirm with A. Confirming plays the choice animation, then stores the chosen key in
 * the finish state and switches to it. A lock stops repeat presses while the animation runs.
 */
using Doozy.Engine.Progress;
using UnityEngine;

public class DialogueStateSelectingChoice : State<DialogueView> {
    /// <summary>
    /// Zero-based; with three options, up from 0 goes to 2 and down from 2 goes to 0.
    /// </summary>
    private int m_currentSelectedChoiceIndex;
    private string m_selectedChoice;

    public override void Enter(DialogueView owner, bool revertingTransition) {
        // The text panel stays shown with the options unless HideTextOnChoice is set.
        owner.SetTextMessageContainerEnabled(!owner.MessageData.HideTextOnChoice);
        owner.SetChoiceMessageContainerEnabled(true);
        m_currentSelectedChoiceIndex = 0;
        owner.ChoiceMessagePanel.SetActiveChoiceContainer(owner.MessageData.VerticalPosition);
        owner.ChoiceMessagePanel.InitializeChoices(owner.DialogueChoicePrefab, owner.Options);
    }

    public override void Exit(DialogueView owner) {
        // Releases the confirm lock so that A works again the next time choices are shown.
        m_lockChoiceInput = false;
    }

    public override void Update(DialogueView owner) {
        ManageSelectingChoice(owner);
        ListenChoiceResponse(owner);
    }

    private void ManageSelectingChoice(DialogueView owner) {
        int maxChoice = owner.Options.Count - 1;
        int minChoice = 0;

        if (MonoSingleton<InputManager>.Instance.UIController.GetButtonDown(EButtonCode.FAKE_UI_UP)) {
            m_currentSelectedChoiceIndex = m_currentSelectedChoiceIndex <= minChoice ? maxChoice : m_currentSelectedChoiceIndex - 1;
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");
        }
        else if (MonoSingleton<InputManager>.Instance.UIController.GetButtonDown(EButtonCode.FAKE_UI_DOWN)) {
            m_currentSelectedChoiceIndex = m_currentSelectedChoiceIndex >= maxChoice ? minChoice : m_currentSelectedChoiceIndex + 1;
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");
        }
    }

    /// <summary>
    /// Set on the first A press and cleared only in Exit, so a confirmation fires once while its
    /// animation plays.
    /// </summary>
    private bool m_lockChoiceInput;

    private void ListenChoiceResponse(DialogueView owner) {
        // Re-highlights on every update and captures the highlighted option's key, which the
        // callback later reports.
        string selectedKey = owner.HighlightChoice(owner.ChoiceMessagePanel.ActiveChoiceContainer.ActiveChoices, m_currentSelectedChoiceIndex);

        if (MonoSingleton<InputManager>.Instance.UIController.GetButtonDown(EButtonCode.A_Button) && !m_lockChoiceInput) {
            m_lockChoiceInput = true;
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            owner.PlayChoiceSelected(m_currentSelectedChoiceIndex, () => {
                m_selectedChoice = selectedKey;
                owner.WaitingFinish.SetSelectionResponse(m_selectedChoice);
                owner.SetState(DialogueView.WAITING_FINISH);
            });
        }
    }
}
