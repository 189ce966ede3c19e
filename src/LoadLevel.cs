/*
 * Records the destination as visited when needed, then switches to the world state for the level.
 * The given actor is placed at a grid cell, facing a set direction. FinishAction runs from the
 * state change's completion callback, so the event waits until loading ends.
 */
using System;
using UnityEngine;

public class LoadLevel : SingleChoiceAction
{
    [SerializeField]
    private LocationData m_levelToLoad;

    [SerializeField]
    private int m_xPos;

    [SerializeField]
    private int m_yPos;

    [SerializeField]
    private ActorData m_actor;

    [SerializeField]
    public EDirection m_actorDirection;

    [SerializeField]
    private FadeInfo m_fadeInfo;

    [SerializeField]
    private bool m_preventFade;

    [SerializeField]
    private bool m_preventSaveVisitedLocation;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if (!m_preventSaveVisitedLocation)
        {
            Location newLocation = new Location(m_levelToLoad);

            // Entries with a null location, null data or an empty ID never count as matches.
            bool alreadyVisited = GameUtils.VisitedLocations.Exists(x => x != null && x.Data != null && !string.IsNullOrEmpty(x.Data.ID) && x.Data.ID.Equals(newLocation.Data.ID));

            if (!alreadyVisited)
            {
                // Locations with no section are never recorded, even on a first visit.
                if (newLocation.Data.LocationSection != LocationData.ELocationSection.NoSection)
                {
                    GameUtils.VisitedLocations.Add(newLocation);
                }
            }
        }

        WorldState worldState = MonoSingleton<GameStateManager>.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState);
        worldState.InitializeWorldState(m_levelToLoad, m_actor, m_actorDirection, new Vector2Int(m_xPos, m_yPos));

        // m_preventFade switches instantly and ignores m_fadeInfo.
        if (m_preventFade)
        {
            MonoSingleton<GameStateManager>.Instance.ChangeStateInstant(worldState, () => OnLoadFinish());
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.ChangeState(worldState, m_fadeInfo, () => OnLoadFinish());
        }
        return;
    }

    private void OnLoadFinish()
    {
        FinishAction();
    }
}
