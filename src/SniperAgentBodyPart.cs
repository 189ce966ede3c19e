/*
 * Declares head and body part kinds and, during Awake, caches the GridBehaviour found on this
 * object or a parent for other code to read.
 */
using UnityEngine;

public class SniperAgentBodyPart : MonoBehaviour
{
    public enum EBodyPart
    {
        Head,
        Body,
    }
    
    private GridBehaviour m_gridBehaviour;

    public GridBehaviour GridBehaviour => m_gridBehaviour;

    private void Awake()
    {
        m_gridBehaviour = GetComponentInParent<GridBehaviour>();
    }
}
