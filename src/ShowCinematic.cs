/*
 * Shows a given cinematic or hides the current one, chosen by the serialized EType, and finishes
 * right away without waiting for the cinematic to end.
 */
using UnityEngine;

public class ShowCinematic : SingleChoiceAction
{
    [SerializeField] private CinematicData m_cinematicData = default;
    [SerializeField] private EType m_type = default;

    private enum EType
    {
        Show,
        Hide
    }

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        switch (m_type)
        {
            case EType.Show:
                // The implicit bool check skips the show when no cinematic data is assigned, but
                // the action still finishes.
                if (m_cinematicData)
                {
                    CinematicsManager.Instance.ShowCinematic(m_cinematicData);
                }
                else
                {
                    // Nothing to do here - Invalid data setup
                }

                break;
            case EType.Hide:
                CinematicsManager.Instance.HideCurrentCinematic();
                break;
        }

        FinishAction();
    }
    
    public override void FinishAction()
    {
        base.FinishAction();
    }
}
