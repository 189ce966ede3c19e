/*
 * Ends the dialogue: Update hides the dialogue view when the message is the last one, then passes
 * the stored selection response to OnDialogueFinished.
 */
using Doozy.Engine.Progress;
using Doozy.Engine.Progress.Tweeners;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// Este estado se utiliza para decir cuando el proceso finalizo.
/// </summary>
public class DialogueStateWaitingFinish : State<DialogueView> {
    /// <summary>
    /// Set by the state that switches here, either to the chosen option key or to DEFAULT_CHOICE.
    /// </summary>
    private string m_selectionResponse;

    public void SetSelectionResponse(string selectionResponse) {
        m_selectionResponse = selectionResponse;
    }
    
    public override void Enter(DialogueView owner, bool revertingTransition) {
    }

    public override void Exit(DialogueView owner) {
    }

    public override void Update(DialogueView owner) {
        if (owner.MessageData.IsLastMessage) {
            MonoSingleton<UIManager>.Instance.HideView(ViewType.Dialogues);
        }

        owner.OnDialogueFinished.SafeInvoke(m_selectionResponse);
    }
}
