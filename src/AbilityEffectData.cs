using System;
using System.Collections.Generic;

using UnityEngine;
using I2.Loc;

/// <summary>
/// Data asset that defines one ability: targeting flags, cost, chance, animation and audio ids, and
/// the logics run when it is cast.
/// </summary>
[CreateAssetMenu(menuName = "Sybevik/Data/Abilities/Ability Effect Data")]
public class AbilityEffectData : ScriptableObject, IIdentifiable
{
    [SerializeField]
    private string m_id = default;
    /// <summary>
    /// Id of the ability able to distinguish itself from others
    /// </summary>
    public string ID { get => m_id; set => m_id = value; }

    [SerializeField]
    private string m_name = default;

    /// <summary>
    /// Localized name of this ability
    /// </summary>
    public string Name
    {
        // The stored value is used as a localization key, and the raw value is returned when no
        // translation exists.
        get => m_name.GetLocalizedFieldOrDefault();
        set => m_name = value;
    }

    [SerializeField]
    private int m_levelToUnlock = default;

    /// <summary>
    /// Minimum level needed to use this ability.
    /// </summary>
    public int LevelToUnlock
    {
        get { return m_levelToUnlock; }
        set { m_levelToUnlock = value; }
    }

    /// <summary>
    /// A percentage from 0 to 100 that is checked by the cast success roll; Blind can push the
    /// effective value below zero.
    /// </summary>
    [SerializeField][Range(0,100)]
    private int m_castSuccessChance = default;

    [SerializeField]
    private string m_description = default;

    /// <summary>
    /// Localized description of this ability
    /// </summary>
    public string Description
    {
        get => m_description.GetLocalizedFieldOrDefault();
        set => m_description = value;
    }

    /// <summary>
    /// Run in list order when cast unless CastRandomLogic is set; the battle path loops over this
    /// list, so null is not expected.
    /// </summary>
    [SerializeField]
    private List<AbilityLogic> m_abilityLogics = default; 

    public List<AbilityLogic> Logics
    {
        get { return m_abilityLogics; }
        set { m_abilityLogics = value; }
    }

    [SerializeField]
    private Sprite m_abilityIcon = default;

    /// <summary>
    /// Miniature icon of this loaded ability
    /// </summary>
    public Sprite AbilityIcon
    {
        get => m_abilityIcon;
        set => m_abilityIcon = value;
    }

    [SerializeField]
    private bool m_canUseInWorld = default;

    public bool CanUseInWorld
    {
        get => m_canUseInWorld;
        set => m_canUseInWorld = value;
    }

    [SerializeField]
    private bool m_targetAllies = default;
    /// <summary>
    /// True only if this ability should target an ally actor
    /// </summary>
    public bool TargetAllies
    {
        get => m_targetAllies;
        set => m_targetAllies = value;
    }


    [SerializeField]
    private bool m_isSingleActorPartTarget = default;

    public bool IsSingleActorPartTarget
    {
        get => m_isSingleActorPartTarget;
        set => m_isSingleActorPartTarget = value;
    }

    [SerializeField]
    private bool m_isSingleEntireActorTarget = default;
    /// <summary>
    /// True only if this ability should target a single whole actor, not in parts (like in the enemy selection UI)
    /// </summary>
    public bool IsSingleEntireActorTarget
    {
        get => m_isSingleEntireActorTarget;
        set => m_isSingleEntireActorTarget = value;
    }

    [SerializeField]
    private bool m_isMultiTargetActorTarget = default;

    public bool IsMultiTargetActorTarget
    {
        get => m_isMultiTargetActorTarget;
        set => m_isMultiTargetActorTarget = value;
    }

    [SerializeField]
    private string m_animationID = default;
    /// <summary>
    /// Used to determine the animator of its respective battle system
    /// </summary>
    public string AnimationID
    {
        get => m_animationID;
        set => m_animationID = value; 
    }

    /// <summary>
    /// In battle only ally casters pay this cost; the world path charges it to any caster.
    /// </summary>
    [SerializeField]
    private int m_moraleRequirement = default;
    /// <summary>
    /// The cost of an ability. Will be discounted on the caster's HUD.
    /// Zero (0) doesn't subtract anything
    /// </summary>
    public int MoraleRequirement
    {
        get => m_moraleRequirement;
        set => m_moraleRequirement = value;
    }

    /// <summary>
    /// Chance of Cast Success
    /// </summary>
    public int CastSuccessChance
    {
        get => m_castSuccessChance;
        set => m_castSuccessChance = value;
    }

    [SerializeField]
    private bool m_ignoreAbilityAnimation = default;
    /// <summary>
    /// Whether that will ignore the ability launching animation
    /// </summary>
    public bool IgnoreAbilityAnimation { 
        get => m_ignoreAbilityAnimation;
        set => m_ignoreAbilityAnimation = value;    
    }

    [SerializeField]
    private bool m_isUnavoidable = default;
    /// <summary>
    /// True: this ability reaches all targets, <b>ignoring evasion</b>. False: otherwise
    /// </summary>
    public bool IsUnavoidable { 
        get => m_isUnavoidable;
        set => m_isUnavoidable = value;    
    }

    /// <summary>
    /// Weapon abilities skip the description message when cast.
    /// </summary>
    [SerializeField]
    protected bool m_isWeaponAbility = default;
    public bool IsWeaponAbility {
        get => m_isWeaponAbility;
        set => m_isWeaponAbility = value;
    }

    [SerializeField]
    private string m_launchAudioEffect = default;
    /// <summary>
    /// Plays the respective audio effect
    /// </summary>
    public string LaunchAudioEffect {
        get => m_launchAudioEffect;
        set => m_launchAudioEffect = value;    
    }

    [SerializeField]
    private string m_impactAudioEffect = default;
    /// <summary>
    /// Plays the respective audio effect
    /// </summary>
    public string ImpactAudioEffect {
        get => m_impactAudioEffect;
        set => m_impactAudioEffect = value;    
    }

    /// <summary>
    /// Placeholder values are written when the asset is created, so Name and Description show these
    /// until they are edited.
    /// </summary>
    public AbilityEffectData()
    {
        m_id = "default id";
        m_name = "default name";
        m_description = "default description";
        m_abilityLogics = new List<AbilityLogic>();
        m_animationID = string.Empty;
        m_launchAudioEffect = string.Empty;
        m_impactAudioEffect = string.Empty;
    }

    [SerializeField, Header("Only works for ally selection")]
    private bool m_targetDead = default;
    public bool TargetDead { 
        get => m_targetDead;
        set => m_targetDead = value;    
    }

    [SerializeField]
    private bool m_ignoreAttackAnimation = default;
    public bool IgnoreAttackAnimation {
        get => m_ignoreAttackAnimation;
        set => m_ignoreAttackAnimation = value;
    }

    [SerializeField]
    private bool m_avoidCriticalCheck = default;
    public bool AvoidCriticalCheck {
        get => m_avoidCriticalCheck;
        set => m_avoidCriticalCheck = value;
    }

    /// <summary>
    /// When true, one entry of Logics is chosen at random per battle cast; the world path still
    /// runs all of them.
    /// </summary>
    [SerializeField]
    private bool m_castRandomLogic = default;
    public bool CastRandomLogic {
        get => m_castRandomLogic;
        set => m_castRandomLogic = value;
    }

}
