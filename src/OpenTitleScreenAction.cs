/*
 * Starts loading the "Init" scene asynchronously and finishes at once, without waiting for the
 * load.
 */
using UnityEngine;

public class OpenTitleScreenAction : SingleChoiceAction
{
	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Init");
		FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
