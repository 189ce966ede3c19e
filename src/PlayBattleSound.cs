/*
 * Event action that plays the configured sound's AmbienceKey as a 2D sound, passing 1f, and
 * finishes at once without waiting for playback.
 */
using UnityEngine;

public class PlayBattleSound : SingleChoiceAction
{
    [SerializeField] private SoundConfig m_SFXSoundConfig;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        AudioManager.Instance.Play2dSound(m_SFXSoundConfig.AmbienceKey, 1f);
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
