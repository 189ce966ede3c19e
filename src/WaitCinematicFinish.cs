/// <summary>
/// Blocks until the current cinematic reports it has finished.
/// </summary>
public class WaitCinematicFinish : SingleChoiceAction
{
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // With no cinematic playing, it finishes at once rather than waiting forever.
        if (CinematicsManager.Instance.CurrentCinematic)
        {
            // The handler unhooks itself when called, so a later finish event of this cinematic
            // does not call it again.
            CinematicsManager.Instance.CurrentCinematic.m_onCinematicFinish += OnCinematicFinishCallback;
        }
        else
        {
            FinishAction();
        }
    }

    private void OnCinematicFinishCallback(Cinematic cinematic)
    {
        cinematic.m_onCinematicFinish -= OnCinematicFinishCallback;
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
