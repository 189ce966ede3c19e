/// <summary>
/// Shared battle constants grouped by topic: numeric tuning factors, animator state and trigger
/// names, menu sound keys, camera shake preset names, sound config IDs, stat IDs, fixed texts and
/// battle action IDs. The string groups are const, so their values are compiled into each caller.
/// The Factors are static fields that any code can reassign at run time, and the new value is then
/// seen by every reader. String matches against these values are case-sensitive, so a key here must
/// equal its counterpart exactly.
/// </summary>
public static class BattleConstants
{
    public static class Factors
    {
        /// <summary>
        /// Not readonly: an assignment anywhere changes the value seen by all later battle code for
        /// the rest of the run.
        /// </summary>
        public static float CRITICAL_FACTOR                 = 1.45f;
        public static float DEMORALIZED_FACTOR              = 0.5f;
        /// <summary>
        /// Stored as a whole-number percentage, unlike the float multipliers beside it.
        /// </summary>
        public static int   PARALYSIS_PERCENTAGE            = 15;
        public static float DELAY_TO_CAMERA_TARGET          = 0.48f;
    }
    public static class Animation
    {
        public static class Actor
        {
            /// <summary>
            /// If one of these names is passed to Animator.SetTrigger, as
            /// AnimatedPortrait.PlayAnimation does with its argument, it must equal a trigger
            /// parameter in the controller; an unknown name makes Unity log a warning and nothing
            /// plays.
            /// </summary>
            public const string AttackState                 = "Attack";
            public const string CurrentTurnState            = "CurrentTurn";
            public const string IdleState                   = "Idle";
            public const string HurtState                   = "Hurt";
            public const string HealedState                 = "Healed";
            public const string DeadState                   = "Dead";
            public const string EuphoriaState               = "Euphoria";
            public const string BuffState                   = "Buff";
            public const string StatusRemovedState          = "StatusRemoved";
            public const string StatusCausedState           = "StatusCaused";
            public const string DemoralizedState            = "Demoralized";
        }
        public static class Text
        {
            public const string EvasionState               = "Evasion";
            public const string FailedCastState            = "FailedCast";
            public const string HealState                  = "Heal";
            public const string DamageState                = "Damage";
            public const string CauseStatusState           = "CauseStatus";
            public const string MoraleDownState            = "MoraleDown";
            public const string MoraleUpState              = "MoraleUp";
        }
    }

    public static class MenuSounds
    {
        public const string ACCEPT_SOUND                    ="SE_Menu_Accept";
        public const string CANCEL_SOUND                    ="SE_Menu_Back";
        public const string CURSOR_SOUND                    ="SE_Menu_Click";
    }

    public static class ShakePresets
    {
        public const string ShakeLow                        = "ShakeLow";
        public const string ShakeMedium                     = "ShakeMedium";
        public const string ShakeHigh                       = "ShakeHigh";
    }

    public static class Sounds
    {
        public const string CoverSoundConfigID              = "Block";
        public const string EvasionSoundConfigID            = "Evasion";
        public const string DamageSoundConfigID             = "Damage";
        public const string HurtSoundIdConfigID             = "Hurt";
        public const string HealSoundIdConfigID             = "Heal";
        public const string DeadSoundIdConfigID             = "KO";
        public const string EuphoriaSoundConfigID           = "Euphoria";
        public const string FailedCastSoundConfigID         = "FailedCast";
    }

    public static class Stats
    {
        /// <summary>
        /// Lowercase keys; a lookup spelled with different case will not match.
        /// </summary>
        public const string HPStatID                        = "hp";
        public const string MoraleStatID                    = "morale";
        public const string DefenseStatID                   = "defense";
        public const string AttackStatID                    = "attack";
        public const string AgilityStatID                   = "agility";
        public const string LuckStatID                      = "luck";
    }

    public static class Texts
    {
        public const string AttackEvadedText                = "Evaded";
        public const string SkipTurnText                    = "Skip Turn";
        public const string FailedCastText                  = "Failed";
    }

    public static class UI
    {
        /// <summary>
        /// Identifiers for the three battle menu actions, lowercase and distinct from the
        /// capitalized Texts values.
        /// </summary>
        public const string BattleAction_Attack             = "attack";
        public const string BattleAction_Skills             = "skills";
        public const string BattleAction_Items              = "items";
    }
}
