/*
 * Shows or hides the morale HUD, either as a whole view or, when
 * m_preventMoraleUpdateOnTransitions is set, only the icon container inside the MoraleView,
 * leaving the view's own visibility untouched; finishes immediately either way.
 */
using UnityEngine;

public class SetMoraleHudEnabled : SingleChoiceAction
{
    [SerializeField] private bool m_enabled = default;
    [SerializeField] private bool m_preventMoraleUpdateOnTransitions = default;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        
        if (m_preventMoraleUpdateOnTransitions)
        {
            HandleContainer();
        }
        else
        {
            HandleView();
        }
        
        FinishAction();
    }

    private void HandleView()
    {
        if (m_enabled)
        {
            UIManager.Instance.ShowView(ViewType.MoraleHud);
        }
        else
        {
            UIManager.Instance.HideView(ViewType.MoraleHud);
        }
    }

    /// <summary>
    /// Looks up the existing morale view and toggles just its icon container with m_enabled.
    /// </summary>
    private void HandleContainer()
    {
        MoraleView moraleView = UIManager.Instance.GetView<MoraleView>(ViewType.MoraleHud);

        moraleView.SetIconContainerVisible(m_enabled);
    }
}
