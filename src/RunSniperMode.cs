/*
 * Multiple-choice action that stays open during the sniper game state and finishes with whichever
 * of three outcomes fires first: all targets killed, bullets exhausted, or time up. It subscribes
 * to the current SniperState's events only for outcomes that HasOptionResult accepts, and each
 * handler unhooks all three events before finishing so no later event reaches this action again.
 */
using System.Collections.Generic;

public class RunSniperMode : MultipleChoiceAction
{
    /// <summary>
    /// Replaces the options set up by the base with exactly three, whose names are the strings the
    /// handlers later pass to SetOptionResult.
    /// </summary>
    public override void InitializeOptions()
    {
        base.InitializeOptions();
        m_options = new List<OptionField>();
        m_options.Add(new OptionField("ActorsKilled"));
        m_options.Add(new OptionField("OutOfBullets"));
        m_options.Add(new OptionField("OutOfTime")); 
    }
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if (GameStateManager.Instance.CurrentStateType == GameStateManager.EGameState.SniperState)
        {
            if (HasOptionResult("ActorsKilled"))
            {
                GameStateManager.Instance.GetCurrentState<SniperState>().OnActorKilledCallBack += OnActorKilledCallBack;
            }

            if (HasOptionResult("OutOfBullets"))
            {
                GameStateManager.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack += OnBulletChange;
            }
            
            if (HasOptionResult("OutOfTime"))
            {
                GameStateManager.Instance.GetCurrentState<SniperState>().OnSniperOutOfTime += OnOutOfTime;
            }
        }
        else
        {
            // Nothing to do here really, this is a Bad setup.
        }
    }

    private void OnOutOfTime()
    {
        SetOptionResult("OutOfTime");
        ClearCallbacks();
        FinishAction();
    }

    private void OnActorKilledCallBack(Actor actor, int remainingTargets)
    {
        // Only the kill that leaves zero or fewer remaining targets ends the action; earlier kills
        // are ignored.
        if (remainingTargets <= 0)
        {
            SetOptionResult("ActorsKilled");
            
            ClearCallbacks();
            
            FinishAction();
        }
    }

    private void OnBulletChange(int bullets)
    {
        // Bullet changes above zero are ignored; the action ends when the count reaches zero.
        if (bullets <= 0)
        {
            ClearCallbacks();

            SetOptionResult("OutOfBullets");
            
            FinishAction();
        }
    }

    /// <summary>
    /// Removing a handler that was never added is a no-op for C# events, so all three can be
    /// dropped whichever were subscribed.
    /// </summary>
    private void ClearCallbacks()
    {
        GameStateManager.Instance.GetCurrentState<SniperState>().OnActorKilledCallBack -= OnActorKilledCallBack;
        GameStateManager.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack -= OnBulletChange;
        GameStateManager.Instance.GetCurrentState<SniperState>().OnSniperOutOfTime -= OnOutOfTime;
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
