/*
 * Authoring asset describing an actor type: default costume, AI event containers, battle prefab
 * and parts, abilities, stat growth settings, starting level and gear, portraits and battle flags.
 * Actor reads it at construction and copies InitialLevel, NotIncludeInBattle and the costume's
 * name, so later edits to those values do not reach actors already built. Other members are read
 * through Actor.ConcreteData each time: Abilities for unlock filtering, StatCustomizers for lookup
 * by stat id, IsAIController to skip persistence, and CostumeData as the fallback costume. Apart
 * from the two overrides, the properties only get or set their fields.
 */
namespace Sybevik
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Serialization;

    [CreateAssetMenu(menuName = "Sybevik/Data/Actors/Actor Data")]
    [Serializable]
    public class ActorData : AnyData
    {
        #region Fields
        [FormerlySerializedAs("m_costumeData")]
        [SerializeField] protected CostumeData m_costumeData;
        [FormerlySerializedAs("m_aiActionContainer")]
        [SerializeField] protected EventContainer m_aiActionContainer;
        [FormerlySerializedAs("m_runAndHideEvent")]
        [SerializeField] protected EventContainer m_runAndHideEvent;
        [SerializeField] protected Vector2Int m_sniperRunTilePosition;
        [FormerlySerializedAs("m_actorSize")]
        [SerializeField] protected int m_actorSize = 2;
        [SerializeField] private BattleActorAI m_AI;
        [SerializeField] private BattleActorBehaviour m_battlePrefab;
        [SerializeField] private List<BattleActorPart> m_battleActorParts;
        [SerializeField] private List<AbilityEffectData> m_abilities;
        [SerializeField] private List<StatGrowthCustomizer> m_statCustomizers;
        [SerializeField] private int m_initialLevel;
        [SerializeField] private bool m_AIControlled;
        [SerializeField] private bool m_notIncludeInBattle;
        [SerializeField] private bool m_disableAttackInBattle;
        [SerializeField] private Sprite m_avatar;
        [SerializeField] private AnimatedPortrait m_portraitBattle;
        [SerializeField] private Sprite m_PortraitBattleAction;

        // Items
        [SerializeField] private ItemData m_weaponItemStarter;
        [SerializeField] private ItemData m_armorItemStarter;
        [SerializeField] private ItemData m_helmetItemStarter;
        [SerializeField] private ItemData m_accessoryItemStarter;
        // End of Items

        [SerializeField] private bool m_isPlayableActor;
        [SerializeField] private string m_deathSFX;
        #endregion

        #region Constructor
        /// <summary>
        /// Fills placeholder text and non-null empty lists for a fresh instance. Unity then
        /// overwrites serialized fields with whatever an existing asset stores.
        /// </summary>
        public ActorData()
        : base()
        {
            m_id = "default id";
            m_name = "default name";
            m_description = "default description";
            m_battleActorParts = new List<BattleActorPart>();
            m_abilities = new List<AbilityEffectData>();
            m_statCustomizers = new List<StatGrowthCustomizer>();
            m_deathSFX = string.Empty;
            m_notIncludeInBattle = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Actor falls back to this costume when its own costume id is empty, and it takes this
        /// costume's name as its initial costume id.
        /// </summary>
        public CostumeData CostumeData { get { return m_costumeData; } }
        /// <summary>
        /// When true, Actor.ActorDataUpdated returns early, so such actors are never registered as
        /// persistent and raise no update callback.
        /// </summary>
        public bool IsAIController 
        { 
            get 
            { 
                return m_AIControlled; 
            }
            set
            {
                m_AIControlled = value;
            }
        }

        public BattleActorAI AI
        {
            get
            {
                return m_AI;
            }

            set
            {
                m_AI = value;
            }
        }

        public BattleActorBehaviour BattlePrefab
        {
            get
            {
                return m_battlePrefab;
            }

            set
            {
                m_battlePrefab = value;
            }
        }

        public List<BattleActorPart> ActorParts
        {
            get
            {
                return m_battleActorParts;
            }

            set
            {
                m_battleActorParts = value;
            }
        }

        /// <summary>
        /// Entries may be null. Actor.AbilitiesUnlocked skips those and keeps only entries whose
        /// LevelToUnlock the actor has reached.
        /// </summary>
        public List<AbilityEffectData> Abilities
        {
            get
            {
                return m_abilities;
            }

            set
            {
                m_abilities = value;
            }
        }

        /// <summary>
        /// Getter only, but it hands out the stored list, so callers can still add or remove
        /// entries. Actor.GetStatGrowthCustomizer takes the first entry with a matching StatID.
        /// </summary>
        public List<StatGrowthCustomizer> StatCustomizers
        {
            get
            {
                return m_statCustomizers;
            }
        }

        /// <summary>
        /// Copied into Actor.m_currentLevel at construction, so changing it afterwards affects only
        /// actors built later.
        /// </summary>
        public int InitialLevel
        {
            get
            {
                return m_initialLevel;
            }

            set
            {
                m_initialLevel = value;
            }
        }

        public AnimatedPortrait PortraitBattle
        {
            get
            {
                return m_portraitBattle;
            }

            set
            {
                m_portraitBattle = value;
            }
        }

        public Sprite Avatar
        {
            get
            {
                return m_avatar;
            }

            set
            {
                m_avatar = value;
            }
        }

        public Sprite PortraitBattleAction
        {
            get
            {
                return m_PortraitBattleAction;
            }

            set
            {
                m_PortraitBattleAction = value;
            }
        }

        public EventContainer AIActionContainer
        {
            get
            {
                return m_aiActionContainer;
            }

            set
            {
                m_aiActionContainer = value;
            }
        }

        public EventContainer AIRunAndHideActionContainer
        {
            get
            {
                return m_runAndHideEvent;
            }

            set
            {
                m_runAndHideEvent = value;
            }
        }

        public Vector2Int SniperRunTilePosition
        {
            get
            {
                return m_sniperRunTilePosition;
            }

            set
            {
                m_sniperRunTilePosition = value;
            }
        }

        /// <summary>
        /// Starter gear holds one ItemData for each of the weapon, armor, helmet and accessory
        /// slots that Actor queries from the inventory.
        /// </summary>
        public ItemData WeaponItemStarter
        {
            get
            {
                return m_weaponItemStarter;
            }

            set
            {
                m_weaponItemStarter = value;
            }
        }

        public ItemData ArmorItemStarter
        {
            get
            {
                return m_armorItemStarter;
            }

            set
            {
                m_armorItemStarter = value;
            }
        }

        public ItemData HelmetItemStarter
        {
            get
            {
                return m_helmetItemStarter;
            }

            set
            {
                m_helmetItemStarter = value;
            }
        }

        public ItemData AccessoryItemStarter
        {
            get
            {
                return m_accessoryItemStarter;
            }

            set
            {
                m_accessoryItemStarter = value;
            }
        }

        public bool IsPlayableActor
        {
            get
            {
                return m_isPlayableActor;
            }

            set
            {
                m_isPlayableActor = value;
            }
        }

        public int ActorSize
        {
            get
            {
                return m_actorSize;
            }

            set
            {
                m_actorSize = value;
            }
        }

        public string DeathSFX
        {
            get
            {
                return m_deathSFX;
            }

            set
            {
                m_deathSFX = value;
            }
        }

        /// <summary>
        /// Copied into each Actor at construction. The actor's own copy changes only through
        /// SetNotIncludedInBattle.
        /// </summary>
        public bool NotIncludeInBattle
        {
            get
            {
                return m_notIncludeInBattle;
            }

            set
            {
                m_notIncludeInBattle = value;
            }
        }

        public bool DisableAttackInBattle
        {
            get
            {
                return m_disableAttackInBattle;
            }

            set
            {
                m_disableAttackInBattle = value;
            }
        }

        #endregion

        #region Virtual Implementations
        /// <summary>
        /// Reads the costume field directly with no fallback, so it expects a costume to be
        /// assigned. Actor.GetWorldPrefab goes instead through the actor's resolved costume and
        /// returns null when none is found.
        /// </summary>
        public override GridBehaviour GetGridBehaviourPrefab()
        {
            return m_costumeData.GridBehaviourPrefab;
        }

        /// <summary>
        /// Like the grid prefab, this comes from the assigned costume.
        /// </summary>
        public override AnimatedPortrait GetWorldPortraitPrefab()
        {
            return m_costumeData.AnimatedPortrait;
        }
        #endregion
    }
}
