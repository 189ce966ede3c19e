/*
 * Plays a list of dialogue messages one after another through the UI, each shown with this
 * action's options and calling back into OnMessageFinish, and finishes with the option result
 * given for the last message.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleDialogue : SingleChoiceAction
{
    [SerializeField] private List<DialogueMessageData> m_messageList = default;
    [SerializeField] private Sprite m_customBackground = default;
    [SerializeField] private bool m_showOverFade = default;
    
    /// <summary>
    /// Index of the message on screen; reset to 0 on every run.
    /// </summary>
    private int m_dialogueIndex;
    private bool m_showMessageDecoded;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        
        m_dialogueIndex = 0;

        if (m_messageList.Count > 0)
        {
            DialogueMessageData messageData = m_messageList[m_dialogueIndex];
            string unlockActorID = messageData.InterpretedMessage.UnlockActorID;
            
            bool canUnlockActor = !string.IsNullOrEmpty(unlockActorID) && GameUtils.PartyMembers.PartyActorExist(unlockActorID);
            // Decided from the first message only and reused for every later message in the list.
            m_showMessageDecoded = messageData.IsNormalMessage || canUnlockActor;
                 
            UIManager.Instance.ShowDialogue(EDialogueShowMode.Text,  messageData, m_options, OnMessageFinish, m_showMessageDecoded, m_customBackground, m_showOverFade);
        }
        else
        {
            // An empty list finishes at once without setting an option result.
            FinishAction();
        }
    }

    private bool IsLastMessage()
    {
        // Example: with 3 messages the last index is 2, so OnMessageFinish advances after indexes
        // 0 and 1 and ends after 2; results given for earlier messages are discarded.
        return m_dialogueIndex >= m_messageList.Count - 1;
    }

    public void OnMessageFinish(string optionResult)
    {
        if (IsLastMessage())
        {
            EndDialogueWithResult(optionResult);
        }
        else
        {
            m_dialogueIndex++;
            UIManager.Instance.ShowDialogue(EDialogueShowMode.Text, m_messageList[m_dialogueIndex], m_options, OnMessageFinish, m_showMessageDecoded, m_customBackground, m_showOverFade);
        }
    }

    private void EndDialogueWithResult(string optionResult)
    {
        SetOptionResult(optionResult);
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
