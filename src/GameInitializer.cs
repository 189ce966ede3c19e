using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start the whole game proccess after managers are loaded
/// </summary>
public class GameInitializer : MonoSingleton<GameInitializer>
{
    /// <summary>
    /// Location selected in case the game is started from the first level
    /// </summary>
    [SerializeField]
    private LocationData m_level;

    /// <summary>
    /// Initial actors given to the player
    /// </summary>
    [SerializeField]
    private List<ActorData> m_partyMemebers;

    /// <summary>
    /// Initial X coordinate for starting the game
    /// </summary>
    [SerializeField]
    private int m_spawnPosX;

    /// <summary>
    /// Initial Y coordinate for starting the game
    /// </summary>
    [SerializeField]
    private int m_spawnPosY;

    /// <summary>
    /// If the cursor needs to show on the main menu
    /// </summary>
    [SerializeField]
    private bool m_hideMouseCursor;

	/// <summary>
    /// Items already owned at the start of a new game
    /// </summary>
	[SerializeField]
    private List<ItemData> m_initialItems;

    /// <summary>
    /// Delay per frame when fading in
    /// </summary>
    [SerializeField]
    private float m_fadeInDelayPerFrame;

    /// <summary>
    /// Delay per frame when fading out
    /// </summary>
    [SerializeField]
    private float m_fadeOutDelayPerFrame;

    private void Start()
    {
        MonoSingleton<ManagersLoader>.Instance.LoadManagers();

        // The menu stays busy until the fade in completes, so its buttons can't start a game mid
        // fade.
        SetMainMenuBusy(true);

        MonoSingleton<TransitionsManager>.Instance.Fade(TransitionsManager.ETransitionMode.In, m_fadeInDelayPerFrame, null, () => { SetMainMenuBusy(false); });

        MonoSingleton<UIManager>.Instance.ShowView(ViewType.MainMenu);

        MonoSingleton<AnalyticsManager>.Instance.SendEvent(EAnalyticsKeys.game_start);
    }

    /// <summary>
    /// Actions performed when the player starts a game (new or from continue)
    /// This method is called in UnityEvents (UI) on buttons
    /// </summary>
    public void LoadInitLevel(string level = "")
    {
        SetMainMenuBusy(true);

        MonoSingleton<TransitionsManager>.Instance.Fade(TransitionsManager.ETransitionMode.Out, m_fadeOutDelayPerFrame, null, () =>
        {
            // The party leader is looked up by the fixed ID "Rourke" and must be in the party
            // list.
            ActorData rourkeData = m_partyMemebers.Find(x => x.ID.Equals("Rourke"));
            WorldState worldState = MonoSingleton<GameStateManager>.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState);

            LocationData targetLevel = m_level;

            // An empty or unknown level name falls back to the level set in the inspector.
            if(!string.IsNullOrEmpty(level))
            {
                LocationData potentialLocation = MonoSingleton<GameDataManager>.Instance.GetLocation(level);
                if(potentialLocation != null)
                    targetLevel = potentialLocation;
            }
    
            worldState.InitializeWorldState(targetLevel, rourkeData, EDirection.Right, new Vector2Int(m_spawnPosX, m_spawnPosY));

            // The manager status is busy from this call, so the fade it starts does not run state
            // updates until its fade in ends.
            MonoSingleton<GameStateManager>.Instance.ChangeState(worldState, FadeInfo.CreateDefault());

            int currentMembers = 0;

            //starting party members
            foreach(var actorData in m_partyMemebers)
            {
                // Only the first four members are passed true as the third argument; later ones
                // get false.
                GameUtils.PartyMembers.AddPartyMember(actorData, true, currentMembers < 4);
                ++currentMembers;
            }

            //starting items
            foreach(var itemData in m_initialItems)
            {
                Item item = MonoSingleton<EntityManager>.Instance.CreateItem(itemData);
                GameUtils.Inventory.Add(item);
            }
            
            MonoSingleton<UIManager>.Instance.HideView(ViewType.MainMenu);

            MonoSingleton<TimeManager>.Instance.SetUpdatePlayedTime(true);

            // The session start time feeds the duration that AnalyticsManager stores on quit.
            MonoSingleton<TimeManager>.Instance.InitializeSessionTime();

            SetMainMenuBusy(false);
        });
    }

    private void SetMainMenuBusy(bool isBusy)
    {
        MonoSingleton<UIManager>.Instance.BroadcastMessageFromRoot(ViewType.MainMenu, isBusy ? "busy" : "available", null);
    }
}
