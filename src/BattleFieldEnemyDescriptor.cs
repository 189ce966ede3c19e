/*
 * Serializable entry placing one enemy: its actor data, world position and starting level.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleFieldEnemyDescriptor
{
    public ActorData ActorData;

    public Vector3 BattleActorWorldPosition;

    public int InitialLevel;
}
