/*
 * Copies an enemy's ID and display name into a label; ActorID lets callers tell which actor a
 * descriptor belongs to.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Environment info container for a single target
/// </summary>
public class TargetInfoDescriptorUI : MonoBehaviour
{
    /// <summary>
    /// Not serialized; null until SetActorInfo runs.
    /// </summary>
    private string                  m_actorID                  = null;
    [SerializeField]
    private TextMeshProUGUI         m_actorName                = null;

    public  string                  ActorID                     { get { return m_actorID; } }

    public void SetActorInfo(BattleActorEnemy target)
    {
        m_actorID               = target.ID;
        m_actorName.text        = target.Data.Name;
    }
}
