using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager to show ui emotes (exclamation marks, question marks, etc) above our actors, in game
/// </summary>
public class EmotesManager : MonoSingleton<EmotesManager>
{
    [SerializeField]
    private GameObject m_emoteParent;
    [SerializeField]
    private List<EmoteIcon> m_emotePrefabs;

    private Dictionary<string, EmoteIcon> m_emotes;

    protected override void Init()
    {
        base.Init();

        // Emote IDs must be unique among the prefabs, or Add throws during Init.
        m_emotes = new Dictionary<string, EmoteIcon>();

        foreach (var emote in m_emotePrefabs)
        {
            m_emotes.Add(emote.EmoteID, emote);
        }
    }

    /// <summary>
    /// Invokes the logic for showing an emote with a given params
    /// </summary>
    /// <param name="emoteID"> ID of the emote to show </param>
    /// <param name="target"> Target on whose head emote will be displayed </param>
    /// <param name="duration"> Total time the emote will be displayed </param>
    /// <param name="offset"> Extra offset to be added to the position of the emote along with the offset calculated according to target sprite rect </param>
    /// <param name="onFinishCallback"> Event to be triggered after emote pops off</param>
    public void ShowEmote(string emoteID, Actor target, float duration, Vector3 offset, System.Action onFinishCallback)
    {
        EmoteIcon icon;

        // With an unknown ID or no world object, the callback still fires at once so callers
        // waiting on it aren't left hanging.
        if(m_emotes.TryGetValue(emoteID, out icon) && target.GridBehaviourInstance != null)
        {
            SpriteRenderer spriteRenderer = target.GridBehaviourInstance.GetComponentInChildren<SpriteRenderer>();
            
            Vector3 spriteOffset = Vector3.zero;

            if (spriteRenderer != null)
            {
                // The sprite's pixel height is used as a world offset, e.g. a 32 pixel sprite puts
                // the emote 32 units above the actor's position.
                spriteOffset = new Vector3(0, spriteRenderer.sprite.rect.height, 0);
            }

            Vector3 instancePos = spriteOffset + target.GridBehaviourInstance.transform.position + offset;

            EmoteIcon instance = Instantiate(icon);
            // Parented with worldPositionStays false and positioned afterwards, so the world
            // position set next is the final one.
            instance.transform.SetParent(m_emoteParent.transform, false);
            instance.transform.position = instancePos;

            if(instance.Flip)
            {
                Vector3 currentScale = instance.transform.localScale;
                instance.transform.localScale = new Vector3(currentScale.x * -1, currentScale.y, currentScale.z);
            }

            StartCoroutine(WaitToHideEmote(instance, duration, onFinishCallback));
        }
        else
        {
            onFinishCallback.SafeInvoke();
        }
    }

    private IEnumerator WaitToHideEmote(EmoteIcon emoteInstance, float duration, System.Action onFinishCallback)
    {
        emoteInstance.gameObject.SetActive(true);

        emoteInstance.EmoteAnimator.SetTrigger(emoteInstance.EmoteID);

        // Scaled time, so the emote stays longer while time scale is below one.
        yield return new WaitForSeconds(duration);

        emoteInstance.gameObject.SetActive(false);
        Destroy(emoteInstance.gameObject);

        onFinishCallback.SafeInvoke();
    }
}
