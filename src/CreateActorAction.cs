/*
 * Spawns an actor at a fixed grid coordinate on the current tile map, facing the set direction,
 * and finishes at once.
 */
using UnityEngine;

public class CreateActorAction : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_actorData;

    [SerializeField]
    private int m_positionX;

    [SerializeField]
    private int m_positionY;

    [SerializeField]
    private EDirection m_direction;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Tile tile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(new Vector2Int(m_positionX,m_positionY));

        // A coordinate outside the map gives no tile, so nothing is spawned, but the action still
        // ends.
        if(tile != null)
        {
            MonoSingleton<EntityManager>.Instance.InstantiateActor(m_actorData, tile, m_direction);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
