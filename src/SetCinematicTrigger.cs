/*
 * Forwards a named trigger to the cinematics manager and finishes at once; a null or empty trigger
 * name just finishes without calling it.
 */
using UnityEngine;

public class SetCinematicTrigger : SingleChoiceAction
{
    [SerializeField] private string m_trigger = default; 

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if (!string.IsNullOrEmpty(m_trigger))
        {
            CinematicsManager.Instance.SetCinematicTrigger(m_trigger);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    } 
}
