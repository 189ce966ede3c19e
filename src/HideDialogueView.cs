/// <summary>
/// Hides the dialogue view through the UI manager and finishes the action at once, without waiting
/// for any transition.
/// </summary>
public class HideDialogueView : SingleChoiceAction
{
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        MonoSingleton<UIManager>.Instance.HideView(ViewType.Dialogues);

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
