/// <summary>
/// A combatant in battle, ally or enemy: its data, battle Stats and StatusEffects, and the hooks
/// that drive its animations, floating texts and stat bars.
/// </summary>
public abstract class BattleActor
{
    public abstract string ID { get; }
    public abstract ActorData Data { get; }
    public abstract Stats Stats { get; }
    public abstract StatusEffects StatusEffects { get; }
    public abstract bool IsDead { get; }
    public abstract Item Weapon { get; }
    public abstract int TotalHP { get; }
    public abstract int TotalMorale { get; }
    public abstract int CurrentLevel { get; }

    public abstract void SetWeapon(Item weapon);

    /// <summary>
    /// Detaches the actor from the events it listens to when the battle ends.
    /// </summary>
    public abstract void UnsubscribeEvents();

    public abstract void HandleStatusEffectAdded(ECharacterStatusType status);

    public abstract void HandleStatusEffectRemoved(ECharacterStatusType status);

    public abstract void PerformActorDeath();

    public abstract void PlayAnimation(EBattleAnimationTarget target, string state);

    /// <summary>
    /// Seconds the given animation state lasts, used to time the battle sequence.
    /// </summary>
    public abstract float GetAnimationDuration(EBattleAnimationTarget target, string state);

    /// <summary>
    /// Sets the floating text shown by the given animation state before it plays.
    /// </summary>
    public abstract void SetAnimatedText(string targetState, string text);

    public abstract void SetStatUI(ActorStatsUI.EStatBarTarget target, int previousValue, int newValue);
}
