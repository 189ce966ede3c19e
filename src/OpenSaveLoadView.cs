/*
 * Opens the save/load menu in m_mode and waits until it closes. The close result becomes the
 * option result as "True" or "False", and FinishAction unsubscribes so that later closes no longer
 * reach this action.
 */
using UnityEngine;

public class OpenSaveLoadView : StatementAction
{
	[SerializeField] private SaveLoadMenuView.EWindowMode m_mode;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        MonoSingleton<UIManager>.Instance.ShowSaveLoadMenu(m_mode);
		SaveLoadMenuView view = MonoSingleton<UIManager>.Instance.GetView<SaveLoadMenuView>(ViewType.SaveLoadMenu);
		view.AddOnCloseViewSubscription(Result);
    }

	public void Result(bool result)
    {
        SetOptionResult(result.ToString());
		FinishAction();
    }

    public override void FinishAction()
    {
		SaveLoadMenuView view = MonoSingleton<UIManager>.Instance.GetView<SaveLoadMenuView>(ViewType.SaveLoadMenu);
		view.RemoveOnCloseViewSubscription(Result);
        base.FinishAction();
    }
}
