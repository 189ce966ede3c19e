/*
 * Opens the pause menu in a new game and drives it with UI key presses, then checks the shown
 * views, the played sounds and the party's stats, inventory and quests. Menu entries are reached
 * by counting downs: Items first, then Skills, Equip, Party, Notes and Quests. Heal, Gear and
 * Quest build assets through SceneBuilder, and Gear and Quest also add them to Setup. They run
 * before NewGame or OpenPause, since the game is built from Setup when it boots.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>
/// The pause menu (jobs 27-33), opened with B in the world and driven by the UI keys.
/// </summary>
public class PauseTests : GameTest
{
    /// <summary>
    /// Found by ID on each use rather than kept in a field.
    /// </summary>
    private Actor Rourke => GameUtils.PartyMembers.GetAllPartyActors().Find(a => a.ID == "Rourke");
    private Actor Ivan => GameUtils.PartyMembers.GetAllPartyActors().Find(a => a.ID == "Ivan");

    /// <summary>
    /// Starts a new game, lets the fade in end and presses B in the world.
    /// </summary>
    private void OpenPause()
    {
        NewGame();
        Host.Run(30);
        Press("b");
    }

    /// <summary>
    /// Fetches the view of the given type from UIManager as T.
    /// </summary>
    private static T View<T>(ViewType type) where T : BaseView
    {
        return MonoSingleton<UIManager>.Instance.GetView<T>(type);
    }

    /// <summary>
    /// An ability usable in the world whose one logic adds amount to hp; moraleCost is the morale
    /// it needs, and it unlocks at level 1.
    /// </summary>
    private static AbilityEffectData Heal(string id, int amount, int moraleCost = 0)
    {
        var logic = SceneBuilder.Asset<LogicPositiveAction>(id + "Logic", "m_targetStatId", "hp", "m_baseFactor", amount);
        return SceneBuilder.Asset<AbilityEffectData>(id, "m_id", id, "m_name", id, "m_abilityLogics", new List<AbilityLogic> { logic },
            "m_canUseInWorld", true, "m_moraleRequirement", moraleCost, "m_levelToUnlock", 1);
    }

    /// <summary>
    /// An item with one main attack modifier; equipList is its m_actorEquipList, and the item is
    /// added to Setup.Items, while callers also add it to InitialItems when the party should start
    /// with it.
    /// </summary>
    private ItemData Gear(string id, EItemType type, int attack, params ActorData[] equipList)
    {
        var modifier = SceneBuilder.Asset<ItemStatModifier>(id + "Attack", "StatID", "attack", "StatDisplayNameUI", "ATK",
            "Quantity", attack, "IsMainStat", true);
        ItemData item = SceneBuilder.Asset<ItemData>(id, "m_id", id, "m_name", id, "m_type", type,
            "m_itemStatModifiers", new List<ItemStatModifier> { modifier }, "m_actorEquipList", equipList.ToList());
        Setup.Items.Add(item);
        return item;
    }

    /// <summary>
    /// A quest whose progress is read from the named variable; each step string becomes one
    /// QuestStep, in order.
    /// </summary>
    private QuestData Quest(string id, string variable, LocationData location, params string[] steps)
    {
        QuestData quest = SceneBuilder.Asset<QuestData>(id, "m_id", id, "m_name", id, "m_variable", SceneBuilder.Asset<Variable>(variable),
            "m_questLocation", location, "m_steps", steps.Select(s => SceneBuilder.Value<QuestStep>("m_stepDescription", s)).ToList());
        Setup.Quests.Add(quest);
        return quest;
    }

    [Fact]
    public void BPausesOnThePartyCardsAndLocationAndBClosesIt()
    {
        OpenPause();
        var pause = View<PauseMenuView>(ViewType.PauseMenu);
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(0f, Manager<TimeManager>().DeltaTime);
        // Two party cards; the morale reads 50 of 101, and 50/101 = 49.5 shows as 49 percent.
        Assert.Equal(2, View<OverviewUIPanel>(ViewType.PauseMenuOverview).PartyContainer.childCount);
        var card = View<OverviewUIPanel>(ViewType.PauseMenuOverview).PartyContainer.GetChild(0).GetComponent<UIActorStatsHandler>();
        Assert.Equal("50 101 49", Text(card, "m_moraleText") + " " + Text(card, "m_maxMoraleText") + " " + Text(card, "m_moralePercentText"));
        Assert.Equal("City", pause.CityText.text);
        Assert.Equal("L_Test", pause.LocationText.text);

        // The fifth entry, Notes, has no notes to show, so it plays Menu_Negative and stays
        // closed.
        Press("down", "down", "down", "down", "a");
        Assert.Equal("Menu_Negative", MasterAudio.PlayedSounds.Last());
        Assert.False(View<NotesUIPanel>(ViewType.PauseMenuNotes).gameObject.activeSelf);
        // Cleared so that the next Last() can only come from the Quests press.
        MasterAudio.PlayedSounds.Clear();
        Press("down", "a");
        Assert.Equal("Menu_Negative", MasterAudio.PlayedSounds.Last());
        Assert.False(View<QuestUIPanel>(ViewType.PauseMenuQuests).gameObject.activeSelf);

        Press("b");
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(Manager<TimeManager>().DeltaTime > 0f);
    }

    [Fact]
    public void APotionFromTheConsumablesTabHealsTheChosenMemberAndIsUsedUp()
    {
        ItemData potion = Setup.Items[0];
        SceneBuilder.Set(potion, "m_itemAbility", Heal("PotionHeal", 5));
        Setup.InitialItems.Add(Gear("Key", EItemType.KeyItem, 0));
        OpenPause();
        Ivan.PersistentStats.AddToStat("hp", -8);
        int hp = Ivan.PersistentStats.CurrentHP;

        // A opens Items, and right moves to the consumables tab, which lists the potion but not
        // the key item.
        Press("a", "right");
        var list = (ItemContainerUIPanel)SceneBuilder.Get(View<ItemUIPanel>(ViewType.PauseMenuItems), "m_itemContainerPanel");
        Assert.Equal(new[] { "Potion" }, list.ItemContainer.Cast<Transform>().Select(t => t.name));
        // Picks the potion and uses it, with right choosing the second member, Ivan, as the
        // target.
        Press("a", "a", "right", "a");

        // Ivan gains 5 HP, the only potion is used up, and party selection closes.
        Assert.Equal(hp + 5, Ivan.PersistentStats.CurrentHP);
        Assert.Equal(0, GameUtils.Inventory.GetAmount(potion));
        Assert.False(View<PartySelectionUIPanel>(ViewType.PauseMenuPartySelection).gameObject.activeSelf);
    }

    [Fact]
    public void ASkillCostsTheCasterMoraleAndHealsTheChosenMember()
    {
        // Mend on the second actor, Ivan, heals 5 and costs 20 morale.
        Setup.Actors[1].Abilities.Add(Heal("Mend", 5, 20));
        OpenPause();
        Rourke.PersistentStats.AddToStat("hp", -8);
        Ivan.PersistentStats.AddToStat("morale", 25, true);
        int hp = Rourke.PersistentStats.CurrentHP;

        // Casts Mend from Ivan on Rourke: Ivan's 25 morale drops by 20 to 5, and Rourke gains 5
        // HP.
        Press("down", "a", "right", "a", "a", "a");

        Assert.Equal(5, Ivan.PersistentStats.CurrentMorale);
        Assert.Equal(hp + 5, Rourke.PersistentStats.CurrentHP);
    }

    [Fact]
    public void EquipListsTheWeaponsTheActorMayWearWithTheStatDifferenceAndEquipsOne()
    {
        SceneBuilder.Set(Setup.Actors[0], "m_weaponItemStarter", Gear("Pistol", EItemType.Weapon, 5));
        ItemData rifle = Gear("Rifle", EItemType.Weapon, 12, Setup.Actors[0]);
        Setup.InitialItems.Add(rifle);
        Setup.InitialItems.Add(Gear("Saber", EItemType.Weapon, 9, Setup.Actors[1]));
        OpenPause();

        // Only the rifle is offered to Rourke, since the saber is listed for the second actor; +7
        // is the rifle's 12 minus the equipped pistol's 5.
        Press("down", "down", "a", "a", "a");
        var selection = View<EquipSelectionPanelView>(ViewType.PauseMenuEquipSelectionPanel);
        var rows = ((GameObject)SceneBuilder.Get(selection, "m_itemsContainer")).GetComponentsInChildren<UIEquipInventoryItem>();
        Assert.Equal("Rifle", Text(Assert.Single(rows), "m_nameText"));
        Assert.Equal("ATK +7", Text(rows[0], "m_statDifferenceText"));

        int attack = Rourke.PersistentStats.CurrentAttack;
        // Equipping the rifle raises Rourke's attack by the same 7 and shows it in the weapon
        // slot.
        Press("a");
        Assert.Equal(rifle, Rourke.CurrentWeapon.Data);
        Assert.Equal(attack + 7, Rourke.PersistentStats.CurrentAttack);
        var weaponSlot = View<EquipNavigationPanelView>(ViewType.PauseMenuEquipNavigationPanel).transform.Find("WeaponSlot");
        Assert.Equal("Rifle", Text(weaponSlot.GetComponent<UIEquipInventoryItem>(), "m_nameText"));

        // Back out, move right to Ivan and open the weapon list: the pistol, now back in the
        // inventory, comes first with ATK +5.
        Press("b", "right", "a", "a");
        rows = ((GameObject)SceneBuilder.Get(selection, "m_itemsContainer")).GetComponentsInChildren<UIEquipInventoryItem>();
        Assert.Equal("Pistol ATK +5", Text(rows[0], "m_nameText") + " " + Text(rows[0], "m_statDifferenceText"));
    }

    [Fact]
    public void ArmorWithAnHpBonusHandedToAnotherMemberTakesTheBonusFromItsFormerWearer()
    {
        var bonus = SceneBuilder.Asset<ItemStatModifier>("VestHp", "StatID", "hp", "StatDisplayNameUI", "HP", "Quantity", 5);
        ItemData vest = SceneBuilder.Asset<ItemData>("Vest", "m_id", "Vest", "m_name", "Vest", "m_type", EItemType.Armor,
            "m_itemStatModifiers", new List<ItemStatModifier> { bonus }, "m_actorEquipList", new List<ActorData>());
        Setup.Items.Add(vest);
        SceneBuilder.Set(Setup.Actors[0], "m_armorItemStarter", vest);
        NewGame();
        // Rourke's 16 HP includes the vest's 5 bonus.
        Assert.Equal(16, Rourke.PersistentStats.CurrentHP);

        // Moving the vest to Ivan takes the bonus off Rourke: 16 - 5 = 11.
        GameUtils.Inventory.EquipItem(Ivan, Rourke.CurrentArmor);

        Assert.Equal(11, Rourke.PersistentStats.CurrentHP);
        Assert.Equal(14, Ivan.PersistentStats.CurrentHP);
    }

    [Fact]
    public void PartyTogglesWhoIsActiveButRourkeStays()
    {
        Setup.Actors.Add(Setup.Actor("Mira", 9, 20));
        Setup.Party.Add(Setup.Actors[2]);
        OpenPause();
        // Mira starts inactive for this test.
        GameUtils.PartyMembers.SetPartyMemberActive("Mira", false);

        // The first party row is Rourke, who can't be switched off, so A plays Menu_Negative.
        Press("down", "down", "down", "a", "a");
        Assert.Equal("Menu_Negative", MasterAudio.PlayedSounds.Last());
        // Down and A switch Ivan off, then down and A switch Mira on, leaving Rourke and Mira
        // active.
        Press("down", "a", "down", "a");

        Assert.Equal(new[] { "Rourke", "Mira" }, GameUtils.PartyMembers.GetActivePartyActors().Select(a => a.ID));
    }

    [Fact]
    public void NotesListsTheNotesAndShowsTheSelectedOne()
    {
        Setup.InitialItems.Add(SceneBuilder.Asset<ItemData>("Letter", "m_id", "Letter", "m_name", "Letter", "m_description", "Dear Ivan",
            "m_type", EItemType.Note));
        // The letter is added to both InitialItems and Items, so the party starts with it and the
        // game knows it.
        Setup.Items.Add(Setup.InitialItems[1]);
        OpenPause();

        // The fifth entry opens Notes now that a note exists.
        Press("down", "down", "down", "down", "a");

        var notes = View<NotesUIPanel>(ViewType.PauseMenuNotes);
        Assert.True(notes.gameObject.activeSelf);
        Assert.Equal("Dear Ivan", Text((Component)SceneBuilder.Get(notes, "m_itemDescription"), "m_descriptionText"));
    }

    [Fact]
    public void QuestsListTheVisitedSectionsWithTheirPercentageThenEachQuestsStep()
    {
        SceneBuilder.Set(Setup.FirstLevel, "m_locationSection", LocationData.ELocationSection.Forest);
        Quest("FindIvan", "Q_Ivan", Setup.FirstLevel, "Start", "Search", "Done");
        NewGame();
        // Visiting the level and setting Q_Ivan to 1 both happen after NewGame; a value of 1
        // selects the second step, Search.
        GameUtils.VisitedLocations.Add(new Location(Setup.FirstLevel));
        GameUtils.EventData.SetVariableValue("Q_Ivan", 1);
        Host.Run(30);
        Press("b");

        Press("down", "down", "down", "down", "down", "a");
        var quests = View<QuestUIPanel>(ViewType.PauseMenuQuests);
        var location = quests.GetComponentInChildren<UIQuestLocationItem>();
        // The Forest section shows 0% because its only quest has not reached its last step.
        Assert.Equal("Forest 0%", Text(location, "m_locationNameText") + " " + Text(location, "m_percentageText"));

        Press("a");
        Assert.Equal("Search", Text((Component)SceneBuilder.Get(quests, "m_questDescription"), "m_stepDescriptionText"));
    }

    [Fact]
    public void QuestPercentageCountsCompletedQuestsOfVisitedSectionsOnly()
    {
        SceneBuilder.Set(Setup.FirstLevel, "m_locationSection", LocationData.ELocationSection.Forest);
        LocationData unvisited = Setup.Location("L_Far", "FarMap", 4, 4);
        SceneBuilder.Set(unvisited, "m_locationSection", LocationData.ELocationSection.Germany);
        QuestData first = Quest("A", "Q_A", Setup.FirstLevel, "Start", "Done");
        Quest("B", "Q_B", Setup.FirstLevel, "Start", "Middle", "Done");
        Quest("C", "Q_C", unvisited, "Start", "Done");
        NewGame();
        GameUtils.VisitedLocations.Add(new Location(Setup.FirstLevel));
        QuestManager quests = Manager<QuestManager>();
        string forest = Setup.FirstLevel.LocationSectionName;

        // Q_A at 5 is past A's last step, so the current step is Done and A counts as complete: 1
        // of the 2 Forest quests, 50. C's section is not visited and is not listed.
        GameUtils.EventData.SetVariableValue("Q_A", 5);
        Assert.Equal(new[] { forest }, quests.GetAllCitiesWithQuests());
        Assert.Equal(50, quests.GetCityPercentCompleted(forest));
        Assert.Equal("Done", first.GetCurrentStep().StepDescription);
        // Q_B at 2 reaches B's last step, Done at index 2, so both Forest quests are complete:
        // 100.
        GameUtils.EventData.SetVariableValue("Q_B", 2);
        Assert.Equal(100, quests.GetCityPercentCompleted(forest));
    }
}
