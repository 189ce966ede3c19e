using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void BootFadesInTheTitleMenuAndSendsGameStart()
    {
        Boot();
        Assert.Contains("views: MainMenu, MainMenuOptions", Host.Screen());
        Assert.Contains(Analytics.SentEvents, e => e.Key == "game_start");
    }

    [Fact]
    public void NewGameLoadsTheFirstLevelWithTheParty()
    {
        NewGame();
        Actor player = Manager<EntityManager>().PlayerActor;
        Assert.Equal("Rourke", player.ID);
        Assert.Equal(new Vector2Int(3, 3), player.GridBehaviourInstance.Agent.CurrentTile.GridPosition);
        Assert.Equal("L_Test", GameUtils.SaveData.LocationID);
        Assert.Equal(2, GameUtils.PartyMembers.ActivesCount);
        Assert.Equal(1, GameUtils.Inventory.GetAmount(Setup.Items[0]));
    }
}
