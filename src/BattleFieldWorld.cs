/*
 * Presents a battle on screen. It spawns the background, keeps a pool of impact effects, steers
 * the world camera between a visible crosshair, an invisible crosshair and a default target, and
 * tracks which enemy and enemy part the player has selected. Initialize must run first, because it
 * sets the battle field reference and the impact pool that most other methods read. Every camera
 * change goes through AdjustCameraSmoothness and FollowTarget on CameraManager's world camera, and
 * selection changes move a crosshair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BattleFieldWorld : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer m_fieldBackground;
    /// <summary>
    /// Instance spawned from the background prefab, when the battle data has one.
    /// </summary>
    private GameObject m_fieldBackgroundObject;

    [SerializeField]
    private SpriteRenderer m_crosshairRenderer;
    /// <summary>
    /// Aim point moved onto the selected enemy and followed by the camera, while the visible
    /// crosshair marks individual enemy parts.
    /// </summary>
    [SerializeField]
    private GameObject m_invisibleCrosshair;    
    [SerializeField]
    private GameObject m_defaultCamTarget;
    /// <summary>
    /// Follow smoothness used whenever no custom value above 0 is passed to AdjustCameraSmoothness.
    /// </summary>
    [SerializeField]
    private float m_crosshairDelay = 0.08f;

    [SerializeField]
    private Animator m_abilitiesAnimator;
    [SerializeField]
    private GameObject m_impactVFXPrefab;

    /// <summary>
    /// Pool holding one impact instance per enemy alive at Initialize; nothing here adds to it
    /// afterwards.
    /// </summary>
    private List<GameObject> m_impacts;
    private BattleField m_battleField;
    private BattleActorEnemy m_currentSelectedEnemy;

    public BattleActorEnemy SelectedEnemy
    {
        get { return m_currentSelectedEnemy; }
    }

    public void Initialize(BattleField field)
    {
        m_battleField = field;

        // A background prefab takes precedence over the background sprite.
        if (field.Data.BackgroundObject != null)
        {
            SetBattleFieldBackground(field.Data.BackgroundObject);
        }
        else
        {
            SetBattleFieldBackground(field.Data.BackgroundImage);           
        }

        SetCrosshairEnabled(false);

        // The template is deactivated before cloning, so every pooled instance starts hidden.
        m_impactVFXPrefab.SetActive(false);
        m_impacts = new List<GameObject>();

        for (int i = 0; i < field.BattleEnemiesAliveCount; i++)
        {
            GameObject newImpact = Instantiate(m_impactVFXPrefab, transform, false);
            m_impacts.Add(newImpact);
        }

        // With no enemies alive, the battle ends at once with true and no enemy is selected.
        if (field.BattleEnemiesAliveCount > 0)
        {
            m_currentSelectedEnemy = field.BattleEnemiesAlive[0] as BattleActorEnemy;
        }
        else
        {   
            field.EndBattle(true);
        }
    }

    public void DestroyImpactsObjects()
    {
        foreach (var impact in m_impacts)
        {
            Destroy(impact);
        }

        // Once the pool is cleared, the impact play methods do nothing until Initialize fills it
        // again.
        m_impacts.Clear();
    }

    public BattleActorEnemy CreateEnemyActor(BattleFieldEnemyDescriptor descriptor)
    {
        // The actor is built under this transform with the abilities animator. Its starter weapon
        // is created through EntityManager before the actor is shown playing Idle.
        var battleEnemyActor = new BattleActorEnemy(descriptor, transform, m_abilitiesAnimator);

        var weaponToActivate = MonoSingleton<EntityManager>.Instance.CreateItem(descriptor.ActorData.WeaponItemStarter);
        battleEnemyActor.SetWeapon(weaponToActivate);
        
        battleEnemyActor.SetBehaviourVisible(true);
        battleEnemyActor.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");

        return battleEnemyActor;
    }

    public void SetBattleFieldBackground(GameObject background)
    {
        // Parented under this object but placed at the world origin.
        m_fieldBackgroundObject = Instantiate(background, gameObject.transform, false);
        m_fieldBackgroundObject.transform.position = Vector3.zero;
    }

    public void SetBattleFieldBackground(Sprite background)
    {
        // A null sprite leaves the current sprite in place.
        if (background != null)
        {
            m_fieldBackground.sprite = background;
        }
    }

    public void SetCrosshairEnabled(bool enabled)
    {
        m_crosshairRenderer.gameObject.SetActive(enabled);
    }

    public void FollowCrosshair(bool follow)
    {
        // Smoothness is set before the target swap; turning follow off sets smoothness to 0 and
        // returns the camera to the default target.
        AdjustCameraSmoothness(follow);

        if (follow)
        {
            FollowTarget(m_crosshairRenderer.gameObject.transform);
        }
        else
        {
            FollowTarget(m_defaultCamTarget.transform);
        }
    }

    public void FollowInvisibleCrosshair(bool follow)
    {
        AdjustCameraSmoothness(follow);

        if (follow)
        {
            FollowTarget(m_invisibleCrosshair.transform);
        }
        else
        {
            FollowTarget(m_defaultCamTarget.transform);
        }
    }

    public void FollowDefaultCameraTargetDelayed(float delay, Action callback)
    {
        // Immediately follows the default target with smoothness 0.06, waits delay seconds, resets
        // smoothness to 0, then runs callback on completion.
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            AdjustCameraSmoothness(true, 0.06f);
            FollowTarget(m_defaultCamTarget.transform);
        });

        sequence.AppendInterval(delay);
        sequence.AppendCallback(() =>
        {
            AdjustCameraSmoothness(false);
        });

        sequence.OnComplete(() =>
        {
            callback.SafeInvoke();
        });

        sequence.Play();
    }

    public void PointCameraToTarget(Transform target, bool follow)
    {
        // When following, the invisible crosshair is placed on target, and
        // FollowInvisibleCrosshair then replaces the camera target with it, so the camera ends on
        // the crosshair at target's position.
        if (follow)
        {
            FollowTarget(target);
            m_invisibleCrosshair.transform.position = target.position;
        }

        FollowInvisibleCrosshair(follow);
    }

    private void AdjustCameraSmoothness(bool follow, float customSmoothness = 0f)
    {
        // For example, (true, 0) uses m_crosshairDelay (0.08 by default), (true, 0.06) uses 0.06,
        // and follow false sets both axes to 0.
        float smoothness = customSmoothness > 0f ? customSmoothness : m_crosshairDelay;
        MonoSingleton<CameraManager>.Instance.WorldCamera.HorizontalFollowSmoothness = follow ? smoothness : 0f;
        MonoSingleton<CameraManager>.Instance.WorldCamera.VerticalFollowSmoothness = follow ? smoothness : 0f;
    }

    private void FollowTarget(Transform target)
    {
        // Clearing first leaves exactly one camera target.
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
        MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(target);
    }

    public void PlayImpactOnCrosshair()
    {
        PlayImpactVFX(m_crosshairRenderer.transform);
    }

    public void PlayImpactVFX(Transform target)
    {
        // Only the first pooled instance is used, and nothing plays if the pool is empty.
        if (m_impacts.Count > 0)
        {
            var impactGameObject = m_impacts[0];
            impactGameObject.transform.position = target.position;
            impactGameObject.SetActive(true);
        }
    }

    public void PlayImpactsVFX(List<Transform> targets)
    {
        // All or nothing: with fewer pooled impacts than targets, none play; otherwise target i
        // gets impact i.
        if (m_impacts.Count >= targets.Count)
        {
            for (int i = 0, c = targets.Count; i < c; i++)
            {
                var target = targets[i];
                var impactGameObject = m_impacts[i];
                impactGameObject.transform.position = target.position;
                impactGameObject.SetActive(true);
            }
        }
    }

    public void HideImpactVFX()
    {
        foreach (var impact in m_impacts)
        {
            impact.SetActive(false);
        }
    }

    public void MoveCrosshairToPart(BattlePartIdBehaviour part, Vector2 offset)
    {
        // The offset shifts x and y, while z stays the part's own.
        m_crosshairRenderer.transform.position = part.transform.position + new Vector3(offset.x, offset.y, 0f);
    }

    public void MoveCrosshairToSelectedEnemyBehaviour()
    {
        // Moves the invisible crosshair, not the visible one, and shows the selected enemy's
        // target info in the battle field popups.
        m_invisibleCrosshair.transform.position = SelectedEnemy.Behaviour.transform.position;
        m_battleField.Popups.SetActorTargetInfo(SelectedEnemy);
    }

    public void MoveSelectedEnemyCursor(bool left)
    {
        int indexCurrentEnemy = 0;
        int battleEnemiesAlive = m_battleField.BattleEnemiesAliveCount;

        // Locates the selected enemy by ID; if it is not found, the index stays 0.
        for (int i = 0; i < battleEnemiesAlive; i++)
        {
            if (m_battleField.BattleEnemiesAlive[i].ID == SelectedEnemy.ID)
            {
                indexCurrentEnemy = i;
                break;
            }
        }

        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");

        // Wraps around: with 3 enemies, left from 0 gives 2 and right from 2 gives 0.
        if (left)
        {
            indexCurrentEnemy--;

            if (indexCurrentEnemy < 0)
            {
                indexCurrentEnemy = battleEnemiesAlive - 1;
            }
        }
        else
        {
            indexCurrentEnemy++;

            if (indexCurrentEnemy > battleEnemiesAlive - 1)
            {
                indexCurrentEnemy = 0;
            }
        }

        BattleActorEnemy enemy = m_battleField.BattleEnemiesAlive[indexCurrentEnemy] as BattleActorEnemy;

        // If the entry is not a BattleActorEnemy, the selection stays as it was.
        if (enemy != null)
        {
            m_currentSelectedEnemy = enemy;
            MoveCrosshairToSelectedEnemyBehaviour();
        }
    }

    public void FindFirstAvailableEnemy()
    {
        // The foreach cast throws if an entry is not a BattleActorEnemy. If every enemy is dead
        // the selection is unchanged, and no crosshair is moved here.
        foreach (BattleActorEnemy enemy in m_battleField.BattleEnemiesAlive)
        {
            if (!enemy.IsDead)
            {
                m_currentSelectedEnemy = enemy;
                break;
            }
        }
    }

    public void MoveSelectedEnemyPartCursor(bool left)
    {
        // Uses the same wraparound as enemy selection, over the selected enemy's parts, then moves
        // the visible crosshair to the chosen part plus its CrosshairOffset.
        int indexCurrentPart = SelectedEnemy.SelectedPartIndex;

        int enemyPartsCount = SelectedEnemy.PartsCount;

        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");

        if (left)
        {
            indexCurrentPart--;

            if (indexCurrentPart < 0)
            {
                indexCurrentPart = enemyPartsCount - 1;
            }
        }
        else
        {
            indexCurrentPart++;

            if (indexCurrentPart > enemyPartsCount - 1)
            {
                indexCurrentPart = 0;
            }
        }

        SelectedEnemy.SetPartIndexSelected(indexCurrentPart);
        MoveCrosshairToPart(SelectedEnemy.SelectedPartBehaviour, SelectedEnemy.SelectedPart.CrosshairOffset);
    }
}
