/*
 * Shows a choice dialogue built from m_messageData and this action's options. When the dialogue
 * returns the chosen option name, the action stores it as the option result and finishes.
 */
using UnityEngine;

public class ChoiceDialogue : MultipleChoiceAction
{
    [SerializeField] private MessageData m_messageData;
    [SerializeField] private bool m_showOverFade;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        MonoSingleton<UIManager>.Instance.ShowDialogue(EDialogueShowMode.Choice, m_messageData, m_options, OnMessageFinish, m_showOverFade);
    }

    public void OnMessageFinish(string optionResult)
    {
        SetOptionResult(optionResult);
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
