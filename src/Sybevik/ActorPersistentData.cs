/*
 * Plain serializable record of actor settings: identity and text, a world prefab name, grid
 * movement and interaction, battle AI, prefab, parts, abilities, a stat list, battle position,
 * starting level, the AI flag and a portrait. It is not a Unity asset and is created with new.
 * Each property returns its field, and all except Stats also set it. The constructor fills
 * placeholder identity text, empty lists and the life stat id, and leaves the other fields at
 * their declared or type defaults.
 */
namespace Sybevik
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ActorPersistentData
    {
        #region Fields
        [SerializeField] protected string m_id;
        [SerializeField] protected string m_worldPrefab;
        [SerializeField] protected string m_name;
        [SerializeField] protected string m_description;
        /// <summary>
        /// New instances start able to move on the grid.
        /// </summary>
        [SerializeField] protected bool m_canMoveOnGrid = true;
        [SerializeField] protected EEntityInteraction m_interaction;
        [SerializeField] private BattleActorAI m_AI;
        [SerializeField] private BattleActorBehaviour m_battlePrefab;
        [SerializeField] private List<BattleActorPart> m_battleActorParts;
        [SerializeField] private List<AbilityEffectData> m_abilities;
        /// <summary>
        /// Names the stat that counts as life. It defaults to hp, the same id the positive-action
        /// logics and Actor.SniperModeActorHit use for health.
        /// </summary>
        [SerializeField] private string m_statIDAsLife;
        /// <summary>
        /// The getter-only Stats property exposes this list directly, so entries are edited in
        /// place rather than by replacing the list.
        /// </summary>
        [SerializeField] private List<ActorStat> m_stats;
        [SerializeField] private Vector3 m_worldBattlePosition;
        [SerializeField] private int m_initialLevel;
        [SerializeField] private bool m_AIControlled;
        /// <summary>
        /// A plain Sprite here, whereas ActorData keeps its battle portrait as an AnimatedPortrait.
        /// </summary>
        [SerializeField] private Sprite m_portraitBattle;
        #endregion

        #region Constructor
        /// <summary>
        /// Fields not assigned here keep their declared defaults, so m_canMoveOnGrid starts true
        /// and m_initialLevel starts at 0.
        /// </summary>
        public ActorPersistentData(ActorData data)
        {
            m_id = "default id";
            m_name = "default name";
            m_description = "default description";
            m_battleActorParts = new List<BattleActorPart>();
            m_abilities = new List<AbilityEffectData>();
            m_stats = new List<ActorStat>();
            m_statIDAsLife = "hp";
        }
        #endregion

        #region Properties

        public string ID
        {
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }
        }

        public string WorldPrefab
        {
            get
            {
                return m_worldPrefab;
            }

            set
            {
                m_worldPrefab = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }

            set
            {
                m_description = value;
            }
        }

        public bool CanMoveOnGrid
        {
            get
            {
                return m_canMoveOnGrid;
            }

            set
            {
                m_canMoveOnGrid = value;
            }
        }

        public EEntityInteraction Interaction
        {
            get
            {
                return m_interaction;
            }

            set
            {
                m_interaction = value;
            }
        }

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
        #endregion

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

        public string StatIDAsLife
        {
            get
            {
                return m_statIDAsLife;
            }

            set
            {
                m_statIDAsLife = value;
            }
        }

        public List<ActorStat> Stats
        {
            get
            {
                return m_stats;
            }
        }

        public Vector3 WorldBattlePosition
        {
            get
            {
                return m_worldBattlePosition;
            }

            set
            {
                m_worldBattlePosition = value;
            }
        }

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

        public Sprite PortraitBattle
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
    }
}
