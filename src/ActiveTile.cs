/*
 * Tile asset that holds a serialized action id, is walkable by default, and has empty enter and
 * exit hooks that subclasses can override.
 */
using UnityEngine;

public class ActiveTile : ScriptableObject
{
    [SerializeField]
    private string m_actionId;

    public string ActionId { get { return m_actionId; } set { m_actionId = value; } }

    public virtual bool IsWalkable => true;

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }
}
