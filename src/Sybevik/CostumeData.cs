/*
 * Asset bundling a costume's grid-world prefab, animated portrait and morale HUD icon. Its ID is
 * the asset name in both directions, so renaming the asset changes the id that Actor stores and
 * looks up.
 */
namespace Sybevik
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Sybevik/Data/Costume Data")]
    public class CostumeData : ScriptableObject, IIdentifiable
    {
        [SerializeField] GridBehaviour m_gridBehaviourPrefab;
        [SerializeField] AnimatedPortrait m_animatedPortrait;
        [SerializeField] private Sprite m_moraleHudIcon;

        /// <summary>
        /// Setting ID renames the object itself.
        /// </summary>
        public string ID 
        {
            get { 
                return this.name; 
            } 
            set
            {
                name = value;
            }
        }

        public GridBehaviour GridBehaviourPrefab
        {
            get
            {
                return m_gridBehaviourPrefab;
            }
        }

        public AnimatedPortrait AnimatedPortrait
        {
            get
            {
                return m_animatedPortrait;
            }
        }

        public Sprite MoraleHudIcon
        {
            get
            {
                return m_moraleHudIcon;
            }
        }
    }
}
