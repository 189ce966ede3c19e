/*
 * Represents one runtime actor built from an ActorData asset. It holds the state that changes in
 * play: level, chosen costume, stats, status effects and whether the actor sits out of battle. The
 * setters for level, costume, grid position and the battle flag all lead into ActorDataUpdated.
 * That method skips actors without data and AI-controlled ones, registers the rest with the
 * persistent-actor registry when they are not yet persistent, and then raises
 * OnActorDataUpdatedCallback. The costume asset is resolved lazily from the stored costume id and
 * cached, while equipped items are looked up from the inventory on every read.
 */
namespace Sybevik
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class Actor : Any
    {
        public delegate void OnActorDataUpdated(Actor actor);

        #region Fields
        [SerializeField] private int m_currentLevel;
        [SerializeField] private string m_costumeId;
        /// <summary>
        /// Cache of the costume asset for m_costumeId. It has no SerializeField, so after loading
        /// it is null until CostumeData or InitializeFromData fills it again.
        /// </summary>
        private CostumeData m_costumeData;
        [SerializeField] private Stats m_stats;
        [SerializeField] private StatusEffects m_statusEffects;
        [SerializeField] private bool m_notIncludedInBattle;
        #endregion

        #region Callbacks
        public OnActorDataUpdated OnActorDataUpdatedCallback;
        #endregion

        #region Constructor
        public Actor(ActorData data)
        : base(data)
        {
            m_statusEffects = new StatusEffects();
            m_currentLevel = data.InitialLevel;
            // The default costume is recorded by asset name, which is also the CostumeData ID, so
            // the lazy lookup through GameDataManager can find it. With no costume on the data the
            // id stays empty.
            m_costumeId = (data.CostumeData != null) ? data.CostumeData.name : string.Empty;
            m_notIncludedInBattle = data.NotIncludeInBattle;
            m_stats = new Stats(this);
        }
        #endregion

        #region Properties
        public int CurrentLevel
        {
            get { return m_currentLevel; }
        }

        /// <summary>
        /// The equipment properties ask the inventory on every read and store no item references,
        /// so each result reflects the current equipment.
        /// </summary>
        public Item CurrentArmor
        {
            get
            {
                return GameUtils.Inventory.GetEquippedItem(this, EItemType.Armor);
            }
        }

        public Item CurrentHelmet
        {
            get
            {
                return GameUtils.Inventory.GetEquippedItem(this, EItemType.Helmet);
            }
        }

        public Item CurrentAccessory
        {
            get
            {
                return GameUtils.Inventory.GetEquippedItem(this, EItemType.Accessory);
            }
        }

        public Item CurrentWeapon
        {
            get
            {
                 return GameUtils.Inventory.GetEquippedItem(this, EItemType.Weapon);
            }
        }

        public string CostumeID
        {
            get
            {
                return m_costumeId;
            }

            set
            {
                m_costumeId = value;
                // Clearing the cache makes the next CostumeData read resolve the new id.
                m_costumeData = null;
                ActorDataUpdated();
            }
        }

        public override Vector2Int PlayerGridPosition
        {
            get
            {
                return m_playerGridPosition;
            }

            set
            {
                m_playerGridPosition = value;
                ActorDataUpdated();
            }
        }

        public CostumeData CostumeData
        {
            get
            {
                // Resolution happens only while the cache is null. A lookup that returns null
                // leaves it null, so the next read tries again, falling back to the ActorData
                // costume when the id is empty.
                if (m_costumeData == null)
                {
                    if (!string.IsNullOrEmpty(m_costumeId))
                    {
                        m_costumeData = MonoSingleton<GameDataManager>.Instance.GetCostume(m_costumeId);
                    }
                    else
                    {
                        m_costumeData = ConcreteData.CostumeData;
                    }
                }

                return m_costumeData;
            }
        }

        public bool NotIncludeInBattle
        {
            get
            {
                return m_notIncludedInBattle;
            }
        }

        /// <summary>
        /// Builds a new list on each read, keeping entries that are non-null and whose
        /// LevelToUnlock is at most the current level; at level 3, abilities unlocking at 1, 3 and
        /// 5 yield the first two.
        /// </summary>
        public List<AbilityEffectData> AbilitiesUnlocked
        {
            get
            {
                List<AbilityEffectData> abilities = new List<AbilityEffectData>();

                foreach (var ability in ConcreteData.Abilities)
                {
                    if (ability != null && m_currentLevel >= ability.LevelToUnlock)
                    {
                        abilities.Add(ability);
                    }
                }

                return abilities;
            }
        }

        public override void ActorDataUpdated()
        {
            if (ConcreteData == null)
            {
                return;
            }

            // AI-controlled actors stop here, so they are never registered as persistent and never
            // notify listeners.
            if (ConcreteData.IsAIController)
            {
                return;
            }

            if (!IsPersistent)
            {
                GameUtils.PersistentActors.AddPersistentActor(this);
            }

            if (OnActorDataUpdatedCallback != null)
            {
                OnActorDataUpdatedCallback(this);
            }
        }

        public ActorData ConcreteData
        {
            get
            {
                return Data as ActorData;
            }
        }

        public Stats PersistentStats
        {
            get
            {
                return m_stats;
            }
        }

        public StatusEffects StatusEffects
        {
            get
            {
                return m_statusEffects;
            }
        }

        #endregion

        #region Events

        public void SniperModeActorHit()
        {
            m_stats.AddToStat("hp", -100, true);
            GridBehaviourInstance.Agent.StopAgent();
            GridBehaviourInstance.Animator.PlayAnimation(EStates.Custom1, GridBehaviourInstance.Animator.LookDirection); // Sniper Mode Hit prefab
        }

        /// <summary>
        /// Samples up to 50 random grid points and sends the agent at fast speed to the first one
        /// whose tile exists and is walkable; if all 50 miss, the actor stays put.
        /// </summary>
        public void SniperModeTryToHide()
        {
            Tile randomTile = null;
            int maxTries = 50;

            for (int tryN = 0; tryN < maxTries; ++tryN)
            {
                // Integer Random.Range excludes the upper bound, so coordinates run from 0 to the
                // grid size minus one.
                int randX = UnityEngine.Random.Range(0, MonoSingleton<LevelManager>.Instance.CurrentTileMap.m_gridSizeX);
                int randY = UnityEngine.Random.Range(0, MonoSingleton<LevelManager>.Instance.CurrentTileMap.m_gridSizeY);
                Vector2Int newGridPosition = new Vector2Int(randX, randY);

                randomTile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(newGridPosition);

                if (randomTile != null && randomTile.Walkable)
                {
                    GridBehaviourInstance.Agent.MoveToTile(randomTile, EntityAgent.ESpeed.Fast);
                    break;
                }
            }
        }

        #endregion

        #region Virtual Implementations

        public override void SetInstanceID()
        {
            // The instance ID is the data ID, so every actor built from the same ActorData gets
            // the same instance ID.
            m_instanceId = ConcreteData.ID;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reloads the ActorData by ID, then resolves the costume directly from m_costumeId,
        /// without the ActorData fallback, and then recalculates stats. Data is replaced first so
        /// that ConcreteData returns the reloaded asset from then on.
        /// </summary>
        public void InitializeFromData()
        {
            this.Data = MonoSingleton<GameDataManager>.Instance.GetActorData(this.ID);
            this.m_costumeData = MonoSingleton<GameDataManager>.Instance.GetCostume(this.m_costumeId);
            m_stats.UpdateStats(this, false);
        }

        /// <summary>
        /// The CostumeID setter clears the cache and fires ActorDataUpdated. The costume is then
        /// cached again under costume.ID, which equals its name, before the world behaviour is
        /// rebuilt.
        /// </summary>
        public void SetNewActorCostume(CostumeData costume)
        {
            CostumeID = costume.name;
            this.m_costumeData = MonoSingleton<GameDataManager>.Instance.GetCostume(costume.ID);
            BehaviourFactory.UpdateBehaviour(this);
        }

        public override GridBehaviour GetWorldPrefab()
        {
            // Uses Unity's object truth test, so a missing or destroyed costume yields null.
            if (this.CostumeData)
            {
                return this.CostumeData.GridBehaviourPrefab;
            }

            return null;
        }

        public override AnimatedPortrait GetWorldPortraitPrefab()
        {
            if (this.CostumeData)
            {
                return this.CostumeData.AnimatedPortrait;
            }

            return null;
        }

        /// <summary>
        /// Searches only unlocked abilities, so an ability above the current level returns null
        /// just like an unknown id.
        /// </summary>
        public AbilityEffectData GetUnlockedAbility(string id)
        {
            return AbilitiesUnlocked.Find(x => x.ID.Equals(id));
        }

        public StatGrowthCustomizer GetStatGrowthCustomizer(string statId)
        {
            return ConcreteData.StatCustomizers.Find(x => x.StatID.Equals(statId));
        }

        /// <summary>
        /// No range check is applied. The new level at once changes what AbilitiesUnlocked returns.
        /// </summary>
        public void SetLevel(int level)
        {
            m_currentLevel = level;
            ActorDataUpdated();
        }

        public void SetNotIncludedInBattle(bool notIncludedInBattle)
        {
            m_notIncludedInBattle = notIncludedInBattle;
            ActorDataUpdated();
        }
        #endregion
    }
}
