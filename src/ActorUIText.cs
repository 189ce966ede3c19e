/*
 * Pairs an animation state name with the text element filled for it.
 */
using TMPro;

[System.Serializable]
public class ActorUIText
{
    public string AnimationState;
    public TextMeshProUGUI Text;
}
