// The host's scene builder, exploration part: the grid animations of actors, non-playable actors
// placed by events, and the "!" alert prefab that LevelManager hands out.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// Gives the actor's grid prefab a one-frame animation for each state, as the animation editor
    /// would.
    /// </summary>
    public static ActorData Animated(ActorData actor, params EStates[] states)
    {
        EntityAnimator animator = actor.CostumeData.GridBehaviourPrefab.GetComponent<EntityAnimator>();
        foreach (EStates state in states)
        {
            SimpleAnimation animation = new SimpleAnimation(state, EDirection.None);
            animation.m_frames.Add(new Sprite());
            animator.SimpleAnimations.Add(animation);
        }

        return actor;
    }

    /// <summary>
    /// A non-playable actor whose grid prefab carries the given GridBehaviour type.
    /// </summary>
    public static ActorData Npc(GameSetup setup, string id, Type behaviour, EEntityInteraction interaction)
    {
        ActorData actor = setup.Actor(id, 5, 5);
        GameObject grid = Prefab(id + "Grid", typeof(SpriteRenderer), typeof(EntityAgent), typeof(EntityAnimator), behaviour);
        Set(actor.CostumeData, "m_gridBehaviourPrefab", grid.GetComponent<GridBehaviour>());
        Set(actor, "m_isPlayableActor", false);
        Set(actor, "m_interaction", interaction);
        return Animated(actor, EStates.Idle, EStates.Walk, EStates.PushingRocks, EStates.InteractionIn, EStates.InteractionLoop, EStates.InteractionOut);
    }

    /// <summary>
    /// The "!" prefab that LevelManager gives the events that show an alert.
    /// </summary>
    private static void AlertPrefab(GameObject levelManager)
    {
        Set(levelManager.GetComponent<LevelManager>(), "m_gridAlert", Prefab("GridAlert", typeof(Animator), typeof(GridAlert)).GetComponent<GridAlert>());
    }
}
