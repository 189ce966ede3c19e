/*
 * Asset holding serialized lists of Variables and Switches; both properties return the stored
 * lists themselves, so edits through them change the asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/ActionEvent/01 - Create EventActionDatabase")]
public class EventActionDatabase : ScriptableObject
{
    [SerializeField]
    private List<Variable> m_variables;
    [SerializeField]
    private List<Switch> m_switches;
    
    public List<Variable> Variables => m_variables;
    public List<Switch> Switches => m_switches;
}
