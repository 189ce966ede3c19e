/*
 * Asset naming one stat by ID, display name and icon; the constructor only supplies placeholder
 * text.
 */
namespace Sybevik
{
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(menuName = "Sybevik/Data/Battle Actor Stat")]
    public class ActorStat : ScriptableObject
    {
        public string ID;
        public string Name;
        public Sprite Icon;

        public ActorStat()
        {
            ID = "Default Stat ID";
            Name = "Default Stat Name";
        }
    }
}
