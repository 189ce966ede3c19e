/*
 * Info panel for an enemy target. It fills the target's name descriptor and, when a part is given,
 * the part's localized name and two icon-and-text descriptors. It can also be placed at a world
 * target with an offset.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

/// <summary>
/// Environment info container for a single target
/// </summary>
public class TargetInfoUI : MonoBehaviour
{
    public enum EOffsetType
    {
        Selecting,
        Targeting
    }

    [SerializeField]
    private Vector3                     m_offsetSelecting           = Vector3.zero;
    [SerializeField]
    private Vector3                     m_offsetTargeting           = Vector3.zero;
    [SerializeField]
    private GameObject                  m_partInfoContainer         = null;
    [SerializeField]
    private TextMeshProUGUI             m_partName                  = null;
    [SerializeField]
    private Image                       m_iconDescriptorTop         = null;
    [SerializeField]
    private TextMeshProUGUI             m_textDescriptorTop         = null;
    [SerializeField]
    private Image                       m_iconDescriptorBottom      = null;
    [SerializeField]
    private TextMeshProUGUI             m_textDescriptorBottom      = null;
    [SerializeField]
    private TargetInfoDescriptorUI      m_targetInfoDescriptor      = null;

    public void Initialize(BattleActorEnemy target)
    {
        m_targetInfoDescriptor.SetActorInfo(target);
        // Hides the part section so values left from an earlier part initialization do not show.
        m_partInfoContainer.gameObject.SetActive(false);
    }

    public void Initialize(BattleActorEnemy target, BattleActorPart part)
    {
        m_targetInfoDescriptor.SetActorInfo(target);
        // TargetName is a localization key, while the descriptor texts below are shown as stored.
        m_partName.text                 = ScriptLocalization.Get(part.TargetName);
        // Requires at least two TargetDescriptors, index 0 for the top row and 1 for the bottom;
        // fewer throws.
        m_iconDescriptorTop.sprite      = part.TargetDescriptors[0].Icon;
        m_textDescriptorTop.text        = part.TargetDescriptors[0].Text;
        m_iconDescriptorBottom.sprite   = part.TargetDescriptors[1].Icon;
        m_textDescriptorBottom.text     = part.TargetDescriptors[1].Text;

        m_partInfoContainer.gameObject.SetActive(true);
    }

    public void MoveToWorldTarget(Transform target, Vector2 offset)
    {
        // z comes from the target alone; example: target (2, 3, 5) with offset (1, -1) gives (3,
        // 2, 5).
        gameObject.transform.position = target.position + new Vector3(offset.x, offset.y, 0f);
    }
}
