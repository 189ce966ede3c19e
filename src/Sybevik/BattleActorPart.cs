/*
 * Asset describing one targetable part of a battle actor: its identifier, shown name, popup and
 * crosshair offsets, descriptor entries, evasion chance, defense, and whether hitting it can
 * paralyze. Every property is read-only, so values come only from the asset as edited in the
 * inspector.
 */
namespace Sybevik
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(menuName = "Sybevik/Data/Battle Actor Part")]
    public class BattleActorPart : ScriptableObject
    {
        #region Fields
        [SerializeField] private EActorPartIdentifier m_identifier;
        [SerializeField] private string m_targetName;
        [SerializeField] private Vector2 m_infoPopupOffset;
        [SerializeField] private Vector2 m_crosshairOffset;
        [SerializeField] private List<TargetDescriptor> m_targetDescriptors;
        /// <summary>
        /// Range limits only the inspector slider to 0 through 100. It does not clamp values stored
        /// in the asset or set from code.
        /// </summary>
        [SerializeField][Range(0, 100)] private int m_evasionPercentage;
        [SerializeField] private int m_defense;
        [SerializeField] private bool m_isParalyzeTarget;
        #endregion

        #region Implementation
        public EActorPartIdentifier Identifier
        {
            get
            {
                return m_identifier;
            }
        }

        public string TargetName
        {
            get
            {
                return m_targetName;
            }
        }

        public Vector2 InfoPopupOffset
        {
            get
            {
                return m_infoPopupOffset;
            }
        }

        public Vector2 CrosshairOffset
        {
            get
            {
                return m_crosshairOffset;
            }
        }

        public List<TargetDescriptor> TargetDescriptors
        {
            get
            {
                return m_targetDescriptors;
            }
        }

        public int EvasionPercentage
        {
            get
            {
                return m_evasionPercentage;
            }
        }

        public int Defense
        {
            get
            {
                return m_defense;
            }
        }

        public bool IsParalyzeTarget
        {
            get
            {
                return m_isParalyzeTarget;
            }
        }
        #endregion
    }
}
