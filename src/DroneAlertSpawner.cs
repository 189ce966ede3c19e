/*
 * Shows a running effect on an AI drone once it starts running to hide, keeps the effect's sprites
 * drawn just above the drone, and turns the effect off when the drone dies. Start subscribes to
 * the AI, agent and actor events, and all of it is skipped when no EntityAI is on the object.
 */
using Sybevik.SystemDesign.EntitySystem;
using UnityEngine;

public class DroneAlertSpawner : MonoBehaviour
{
    [SerializeField] private GameObject m_runningVFX;

    private SpriteRenderer[] m_spriteRenderers;
    private EntityAI m_entityAiComponent;
    private Actor m_droneActor;

    private void Start()
    {
        m_entityAiComponent = GetComponent<EntityAI>();
        if (m_entityAiComponent)
        {
            // Renderers are cached once; the layer handler puts each one above the drone's order,
            // so drone order 5 draws the effect at 6.
            m_spriteRenderers = m_runningVFX.GetComponentsInChildren<SpriteRenderer>();
            m_entityAiComponent.Entity.Agent.OnLayerOrderChanged += LayerOrderChanged;
            m_entityAiComponent.OnRunAndHideActivated += OnHiding;

            // The death hook is added only when the runtime entity is an Actor.
            if (m_entityAiComponent.Entity.RuntimeEntity is Actor actor)
            {
                m_droneActor = actor;
                m_droneActor.PersistentStats.OnStatsOwnerDeath += DroneKilled;
            }
        }
    }

    private void LayerOrderChanged(int layerOrder)
    {
        foreach (var spriteRenderer in m_spriteRenderers)
        {
            spriteRenderer.sortingOrder = layerOrder + 1;
        }
    }

    private void OnHiding()
    {
        // Runs once: the handler unsubscribes itself before turning on the effect.
        m_entityAiComponent.OnRunAndHideActivated -= OnHiding;
        m_runningVFX.SetActive(true);
    }

    private void DroneKilled()
    {
        m_droneActor.PersistentStats.OnStatsOwnerDeath -= DroneKilled;
        m_runningVFX.SetActive(false);
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        // Only the layer-order handler is removed here, and only if Start subscribed it; the hide
        // and death handlers remove themselves when they fire.
        if (m_entityAiComponent)
        {
            m_entityAiComponent.Entity.Agent.OnLayerOrderChanged -= LayerOrderChanged;
        }
    }
}
