/*
 * An icon paired with a line of text describing a target.
 */
namespace Sybevik
{
    using UnityEngine;

    [System.Serializable]
    public class TargetDescriptor
    {
        public Sprite Icon;
        public string Text;
    }
}
