/*
 * Shows one name descriptor per target, cloned from a template that Start hides. Each update
 * destroys the previous clones and builds new ones, and Descriptors stays null until the first
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Environment info container for multiple targets
/// </summary>
public class MultiTargetInfoUI : MonoBehaviour
{
    [SerializeField]
    private TargetInfoDescriptorUI       m_descriptorPrefab      = null;

    private List<TargetInfoDescriptorUI> m_descriptors           = null;
    public List<TargetInfoDescriptorUI>  Descriptors             { get { return m_descriptors; } }
                                       
    private void Start()
    {
        m_descriptorPrefab.gameObject.SetActive(false);
    }

    public void UpdateDescriptors(List<BattleActor> targets)
    {
        RemoveAllDescriptors();

        BattleActorEnemy target;
        for (int i = 0; i < targets.Count; i++)
        {
            // Every target must be a BattleActorEnemy; any other type throws InvalidCastException
            // partway through the loop.
            target = (BattleActorEnemy)targets[i];

            TargetInfoDescriptorUI descriptor = Instantiate(m_descriptorPrefab, gameObject.transform);
            descriptor.SetActorInfo(target);
            // Clones of the hidden template start inactive, so each one is switched on here.
            descriptor.gameObject.SetActive(true);
            m_descriptors.Add(descriptor);
        }
    }

    private void RemoveAllDescriptors()
    {
        if (m_descriptors != null)
        {
            foreach (TargetInfoDescriptorUI descriptor in m_descriptors)
            {
                // Destroy takes effect at the end of the frame, so old descriptors stay in the
                // hierarchy until then.
                Destroy(descriptor.gameObject);
            }
            m_descriptors.Clear();
        }
        else
        {
            m_descriptors = new List<TargetInfoDescriptorUI>();
        }
    }
}
