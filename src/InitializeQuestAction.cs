/*
 * Sets a quest's variable to 1, then shows a popup and logs analytics for either a completed or a
 * started quest, chosen by the quest's state before the change.
 */
using UnityEngine;

public class InitializeQuestAction : SingleChoiceAction
{
    [SerializeField]
    private Variable m_variable;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // A null variable skips everything and just finishes.
        if(m_variable != null)
        {
            QuestData questData = MonoSingleton<QuestManager>.Instance.GetQuestByVariableName(m_variable.name);

            // This is read before the variable is set to 1. A completion percent of 0 on a quest
            // with exactly two steps takes the completed branch; every other case takes the
            // started branch.
            bool questFinished = questData.GetCompletedPercent() == 0;

            string moreInfo = "\n<color=#f5d548>More information can be found inside the Quest tab in the Menu.</color>";

            GameUtils.EventData.SetVariableValue(m_variable.name, 1);

            if (questFinished && questData.Steps.Count == 2)
            {
                MonoSingleton<UIManager>.Instance.ShowPopup(string.Format("Quest Completed - {0}", questData.Name), string.Format("{0}", moreInfo));
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Collect_01");
                MonoSingleton<AnalyticsManager>.Instance.QuestCompleted(questData.Name);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowPopup(string.Format("Quest Started - {0}", questData.Name), string.Format("{0} ", moreInfo));
                MonoSingleton<AnalyticsManager>.Instance.QuestStarted(questData.Name);
            }

        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
