/*
 * Pairs a character status type with the icon shown for it.
 */
namespace Sybevik
{
    using UnityEngine;

    [System.Serializable]
    public class CharacterStatusDescriptor
    {
        public ECharacterStatusType StatusType;
        public Sprite Icon;
    }
}
