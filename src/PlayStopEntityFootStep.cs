/*
 * Switches footstep audio on or off for one actor and sets which clip ID it uses. Both branches
 * store m_audioClipId and differ only in the flag, and the action finishes at once.
 */
using UnityEngine;

public class PlayStopEntityFootStep : SingleChoiceAction
{
	private enum EStopPlay
	{
		Play,
		Stop
	}

	[SerializeField] private ActorData m_actorData;
	[SerializeField] private EStopPlay m_playSound;
	[SerializeField] private string m_audioClipId;

	private Any m_any;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);

		m_any = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);

		// The enum has only these two values, so one branch always runs.
		switch (m_playSound)
		{
			case EStopPlay.Play:
				m_any.PlayingFootStepAudio = true;
				m_any.FootStepAudioClipId = m_audioClipId;
				break;
			case EStopPlay.Stop:
				m_any.PlayingFootStepAudio = false;
				m_any.FootStepAudioClipId = m_audioClipId;
				break;
		}

		FinishAction();
	}

	

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
