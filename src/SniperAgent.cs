/*
 * Marker for the sniper agent's position that moves under axis input within the level's sniper
 * bounds, more slowly while the status is Breathing, and can jump straight to a tile. It also
 * exposes the camera pivot, impact effects, breath speed limits and enemy hearing range to other
 * code, and draws that range as a gizmo.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;
using Rewired;

/// <summary>
/// Container class for the object representing the sniper agent's position
/// </summary>
public class SniperAgent : MonoBehaviour
{
    #region Internal Variables/Properties
    [SerializeField]
    private Transform                               m_cameraPivot                               = null;

    [Header("Movement Parameters")]
    [SerializeField]
    private float                                   m_moveSpeed                                 = 0.0f;
    [SerializeField]
    private float                                   m_breathingMoveSpeed                        = 0.0f;

    [Header("VFX")]
    [SerializeField]
    private GameObject                              m_npcImpact                                 = null;
    [SerializeField]
    private GameObject                              m_droneImpact                               = null;

    [Header("Breath Params")]
    [SerializeField]
    private Vector2                                 m_breathMaxSpeed                            = new Vector2(15.0f, 10.0f);

    [Header("Enemy Hearing Bullet Range")]
    [SerializeField]
    private float                                   m_enemyHearingRange                         = 40.0f;

    /// <summary>
    /// Drops the z component of the world position.
    /// </summary>
    public Vector2                                  Position                                    { get { return transform.position; } }
    public Transform                                CameraPivot                                 { get { return m_cameraPivot; } }
    public float                                    EnemyHearingRange                           { get { return m_enemyHearingRange; } }

    public Vector2                                  BreathMaxSpeed                              { get { return m_breathMaxSpeed; } }
    public GameObject                               DroneImpact                                 { get { return m_droneImpact; } }
    public GameObject                               NpcImpact                                   { get { return m_npcImpact; } }
    #endregion

    void Update ()
    {
		
    }

    public void TeleportAgent(Tile tile)
    {
        transform.position = tile.WorldPosition;
    }

    internal void TryMoveToDirection(float horizontalAxis, float verticalAxis, SniperState.ESniperStatus status)
    {
        Vector2 move                        = Vector2.zero;
        float moveSpeed                     = status == SniperState.ESniperStatus.Breathing ? m_breathingMoveSpeed : m_moveSpeed;

        if (horizontalAxis != 0.0f)
        {
            // The bounds check probes ten times the axis value ahead, so the agent stops short of
            // the edge by a distance that scales with the input.
            Vector2 horizontalMove          = new Vector2(move.x + horizontalAxis, move.y);
            if (LevelManager.Instance.SniperBoundings.IsInsideOfSniperBounds(Position + horizontalMove * 10f))
            {
                // Each axis is checked on its own, so when one is blocked the other still applies
                // and the agent slides along the boundary.
                move += horizontalMove;
            }
        }

        if (verticalAxis != 0.0f)
        {
            Vector2 verticalMove            = new Vector2(0.0f, verticalAxis);
            if (LevelManager.Instance.SniperBoundings.IsInsideOfSniperBounds(Position + verticalMove * 10f))
            {
                move += verticalMove;
            }
        }
        // Gives the same speed whatever the input size or direction: axes (0.5, 0.5) become about
        // (0.71, 0.71), and 0.2 alone becomes 1; a zero vector stays zero.
        move.Normalize();

        // Translate moves in local space by default, so any rotation of this transform turns the
        // movement; speed is in units per second.
        transform.Translate(move * moveSpeed * Time.deltaTime);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color                        = Color.white;
        Gizmos.DrawWireSphere(transform.position, m_enemyHearingRange);
    }
}
