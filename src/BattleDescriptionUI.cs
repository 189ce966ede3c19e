/*
 * Writes one-line battle narration into a TextMeshPro label, and each Show call replaces whatever
 * text was there before. Names, skills, statuses and stats are passed through HighLightString,
 * which wraps them in a rich-text color tag so they render highlighted within the sentence.
 * SetVisible switches the whole container on or off. Hiding also empties the label, so the next
 * message starts from a blank line.
 */
using TMPro;
using UnityEngine;

public class BattleDescriptionUI : MonoBehaviour
{
    #region ATTRIBUTES

    [Header("Attributes")]
    [SerializeField] TextMeshProUGUI m_battleDescription;
    [SerializeField] GameObject m_container;

    #endregion

    /// <summary>
    /// Opening rich-text color tag that TextMeshPro parses; HighLightString always pairs it with
    /// HLColorTagClose so the color does not leak into the rest of the sentence.
    /// </summary>
    private const string HLColorTag = "<color=#FFC300>";

    private const string HLColorTagClose = "</color>";

    public const int MESSAGE_DURATION = 2;

    public void SetVisible(bool show)
    {
        m_container.gameObject.SetActive(show);
        // Clearing on hide keeps an old message from flashing up when the container is shown again
        // before a new Show call.
        if(!show) m_battleDescription.text = string.Empty;
    }

    /// <summary>
    /// Every Show method assigns the text rather than appending to it, so only the most recent
    /// battle event is ever visible.
    /// </summary>
    public void ShowActorAttacksDescription(string sourceName)
    {
        string actorDescription = 
            HighLightString(sourceName)+" attacks";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorUseSkillDescription(string sourceName,string skill)
    {
        string actorDescription = 
            HighLightString(sourceName)+" uses " +HighLightString(skill);
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorDiedDescription(string sourceName)
    {
        string actorDescription = 
            HighLightString(sourceName)+" has been defeated.";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorLoseMoraleDescription(string sourceName)
    {
        // The possessive suffix is concatenated before highlighting, so "'s" is colored too; e.g.
        // "Goblin" gives the tagged "Goblin's" followed by " Morale has dropped!".
        string actorDescription = 
            HighLightString(sourceName+ "'s")+ " Morale has dropped!";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorGainMoraleDescription(string sourceName)
    {
        string actorDescription = 
            HighLightString(sourceName + "'s")+ " Morale has raised!";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorGainStatusEffectDescription(string sourceName,string status)
    {
        // Both the actor and the status name are highlighted, with plain text between and after
        // them, e.g. "Hero has been inflicted with Poison!".
        string actorDescription = 
            $"{HighLightString(sourceName)} has been inflicted with " +
            $"{HighLightString(status)}!";
        m_battleDescription.text = actorDescription;
    }
    
    public void ShowActorRemoveStatusEffectDescription(string sourceName,string status)
    {
        string actorDescription = 
            $"{HighLightString(sourceName)} has recovered from "+
            $"{HighLightString(status)}.";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorBleedingDescription(string sourceName)
    {
        string actorDescription = 
            $"{HighLightString(sourceName)} is bleeding";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorPositiveBuffDescription(string sourceName,string stat)
    {
        string actorDescription =
            $"{HighLightString(sourceName+ "'s")} {HighLightString(stat)} has been raised!";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorNegativeBuffDescription(string sourceName,string stat)
    {
        string actorDescription =
            $"{HighLightString(sourceName+ "'s")} {HighLightString(stat)} has been lowered!";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorBuffRemovalDescription(string sourceName, string stat)
    {
        string actorDescription =
            $"{HighLightString(sourceName+ "'s")} {HighLightString(stat)}"+
            " has gone back to normal.";
        m_battleDescription.text = actorDescription;
    }

    public void ShowActorParalysisDescription(string sourceName)
    {
        string actorDescription =
            $"{HighLightString(sourceName)} is paralyzed.";
        m_battleDescription.text = actorDescription;
    }

    /// <summary>
    /// Empties the label but leaves the container active, unlike SetVisible(false).
    /// </summary>
    public void Clean()
    {
        m_battleDescription.text = string.Empty;
    }

    /// <summary>
    /// Concatenates the open tag, the text and the close tag, e.g. "Fire" becomes
    /// "&lt;color=#FFC300&gt;Fire&lt;/color&gt;"; a null str concatenates as empty and yields an
    /// empty colored span.
    /// </summary>
    private string HighLightString(string str)
    {
        return HLColorTag+str+HLColorTagClose;
    }
}
