using UnityEngine;

/// <summary>
/// Emote bubble prefab shown over an actor; EmotesManager fires the Animator trigger named after
/// EmoteID, which is also the emote's key.
/// </summary>
public class EmoteIcon : MonoBehaviour
{
    [SerializeField]
    private string m_emoteID;

    [SerializeField]
    private Animator m_emoteAnimator;

    /// <summary>
    /// Mirrors the bubble horizontally.
    /// </summary>
    [SerializeField]
    private bool m_flip;

    public string EmoteID
    {
        get { return m_emoteID; }
    }

    public Animator EmoteAnimator
    {
        get { return m_emoteAnimator; }
    }

    public bool Flip
    {
        get { return m_flip; }
    }
}
