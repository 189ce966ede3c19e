/*
 * Shows an emote over an actor, plays a matching UI sound for some emote IDs, and either finishes
 * at once or waits for the emote's completion callback.
 */
using UnityEngine;

public class ShowEmoteAction : SingleChoiceAction
{
    [SerializeField] private ActorData m_target = default;
    [SerializeField] private string m_emoteID = default;
    [SerializeField] private float m_duration = default;
    [SerializeField] private Vector3 m_offset = default;
    [SerializeField] private bool m_blockUntilFinish = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor target = EntityManager.Instance.GetOrCreateActor(m_target);

        // Only these four exact IDs play a sound; the comparison is case-sensitive, so other
        // spellings stay silent.
        if (m_emoteID == "moraleup" || m_emoteID == "moraleplus")
        {
            AudioEventManager.Instance.PlaySoundEvent("UI_MoraleUp");
        }
        
        if (m_emoteID == "shock" || m_emoteID == "doubt")
        {
            AudioEventManager.Instance.PlaySoundEvent("UI_Alert");
        }

        // When blocking, FinishAction is passed as the completion callback so the event chain
        // resumes only after the emote ends; otherwise null is passed and the action finishes
        // right after starting it.
        if (m_blockUntilFinish)
        {
            EmotesManager.Instance.ShowEmote(m_emoteID, target, m_duration, m_offset, () => { FinishAction(); });
        }
        else
        {
            EmotesManager.Instance.ShowEmote(m_emoteID, target, m_duration, m_offset, null);
            FinishAction();
        }
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
