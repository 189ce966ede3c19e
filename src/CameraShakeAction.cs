/*
 * Triggers a ProCamera2D shake with the serialized settings. It then either ends the action right
 * away or, when m_blockUntilFinish is set, waits for the shake's completion event.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class CameraShakeAction : SingleChoiceAction
{
    [SerializeField]
    private bool m_blockUntilFinish;

    [SerializeField]
    private float m_duration;

    [SerializeField]
    private Vector2 m_strength;

    [SerializeField]
    private int m_vibrato = 10;

    [SerializeField]
    private float m_randomness = 0.1f;

    [SerializeField]
    private float m_initialAngle = -1;

    [SerializeField]
    private Vector3 m_rotation;

    [SerializeField]
    private float m_smoothness = 0.1f;

    [SerializeField]
    private bool m_ignoreTimescale;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if(m_blockUntilFinish)
        {
            // The handler is subscribed before the shake starts, so the completion event cannot
            // fire unheard.
            ProCamera2DShake.Instance.OnShakeCompleted += OnShakeFinish;
            PerformShake();
            return;
        }

        PerformShake();
        // Without blocking, the event goes on while the shake still plays.
        FinishAction();
    }

    private void PerformShake()
    {
        ProCamera2DShake.Instance.Shake(m_duration, m_strength, m_vibrato, m_randomness, m_initialAngle, m_rotation, m_smoothness, m_ignoreTimescale);
    }

    private void OnShakeFinish()
    {
        // Unsubscribing first keeps later shakes from finishing this action again.
        ProCamera2DShake.Instance.OnShakeCompleted -= OnShakeFinish;
        FinishAction();
    }
}
