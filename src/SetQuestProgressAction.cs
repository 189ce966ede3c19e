/*
 * Advances a quest by adding one to its progress variable, then shows a popup and reports
 * analytics as started, completed or progressed, depending on the quest's state before and after
 * the increment.
 */
using UnityEngine;

public class SetQuestProgressAction : SingleChoiceAction
{
    [SerializeField] private Variable m_variable = default;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if (m_variable != null)
        {
            int currentValue = GameUtils.EventData.GetVariableValue(m_variable.name);
            QuestData quest = QuestManager.Instance.GetQuestByVariableName(m_variable.name);

            // Read before the increment, so it tells whether this call is the quest's first step
            // of progress.
            bool hadNoProgress = quest.GetCompletedPercent() == 0; 

            GameUtils.EventData.SetVariableValue(m_variable.name, currentValue + 1);

            string questPageMessage = "\n<color=#f5d548>More information can be found inside the Quest tab in the Menu.</color>";
            
            // Example: a quest with 4 steps at 0% shows Quest Started; one with exactly 2 steps
            // completes on its first progress, so it gets the completed popup and sound instead.
            if (hadNoProgress && quest.Steps.Count > 2)
            {
                UIManager.Instance.ShowPopup($"Quest Started - {quest.Name}",
                    $"{questPageMessage} ");
                
                AnalyticsManager.Instance.QuestStarted(quest.Name);
            }
            else if (hadNoProgress && quest.Steps.Count == 2)
            {
                UIManager.Instance.ShowPopup($"Quest Completed - {quest.Name}", $"{questPageMessage}");
                AudioEventManager.Instance.PlaySoundEvent("UI_Collect_01");
                AnalyticsManager.Instance.QuestCompleted(quest.Name);
            }
            else if (quest.IsQuestCompleted())
            {
                UIManager.Instance.ShowPopup($"Quest Completed - {quest.Name}", $"{questPageMessage}");
                AudioEventManager.Instance.PlaySoundEvent("UI_Collect_01");
                AnalyticsManager.Instance.QuestCompleted(quest.Name);
            }
            else
            {
                UIManager.Instance.ShowPopup($"Progress unlocked - {quest.Name}", $"{questPageMessage}");
                AnalyticsManager.Instance.QuestProgress(quest.Name);
            }
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
