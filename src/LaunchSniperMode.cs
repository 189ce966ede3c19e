/*
 * Sets up the sniper state with a location, a start cell, bullet and target counts and an optional
 * time limit, then fades into it.
 */
using System;
using UnityEngine;

public class LaunchSniperMode : SingleChoiceAction
{
    [SerializeField]
    private LocationData m_location;

    [SerializeField]
    private int m_posX;

    [SerializeField]
    private int m_posY;

    [SerializeField]
    private int m_bulletQuantity;

    [SerializeField]
    private int m_targetQuantity;

    [SerializeField]
    private bool m_timeEnabled = true;

    [SerializeField]
    private float m_timeInSeconds;

    [SerializeField]
    private FadeInfo m_fadeInfo;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        SniperState sniperState = MonoSingleton<GameStateManager>.Instance.GetState<SniperState>(GameStateManager.EGameState.SniperState);

        sniperState.InitializeSniperState(new Vector2Int(m_posX, m_posY), m_timeEnabled, m_timeInSeconds, m_targetQuantity, m_bulletQuantity, m_location);

        // Casting null to System.Action picks the ChangeState overload that takes that delegate
        // type, so no callback runs after the change.
        MonoSingleton<GameStateManager>.Instance.ChangeState(sniperState, m_fadeInfo, (System.Action)null);

        // The action ends right after the change is requested, without waiting for the fade.
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
