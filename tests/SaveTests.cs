/*
 * These tests cover saving at a save-point event, restoring a slot in a fresh run, which slot
 * files get listed, and which files are refused. Each test builds its event or writes its files
 * first, then drives the game with Boot or Play and button presses, and asserts on variables,
 * files and the Host screen text. Write fakes save files as BinaryFormatter output under DataPath.
 * Json turns SaveData into compressed fsSerializer text, so a whole save can be compared as one
 * string.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DarkTonic.MasterAudio;
using FullSerializer;
using UnityEngine;
using Xunit;
using static SceneBuilder;

/// <summary>
/// Saving at a save point (job 34) and continuing from a slot (job 4): the save point stands on the
/// tile in front of the new game's leader and is started with the action button.
/// </summary>
public class SaveTests : GameTest
{
    /// <summary>
    /// OpenSaveLoadView in Saving mode; "True" adds 1 to the variable Saved.
    /// </summary>
    private void SavePoint()
    {
        // The "True" answer of step 1 is linked to step 2, so Saved is only raised once the save
        // view answers True.
        Event(Setup.Levels["TestMap"], 4, 3, "SavePoint", Page(EEventTrigger.ActionButton,
            Link(Step<OpenSaveLoadView>(1, "m_mode", SaveLoadMenuView.EWindowMode.Saving), "True", 2),
            Step<ControlVariables>(2, "m_variable", Asset<Variable>("Saved"), "m_operation", ControlVariables.EOperation.Add, "m_constant", 1)));
    }

    /// <summary>
    /// A save file as the game writes one: the payload through a BinaryFormatter.
    /// </summary>
    private void Write(string file, object payload)
    {
        // File.Create replaces any existing file, so each Write fully decides what that slot
        // holds.
        using (FileStream stream = File.Create(Path.Combine(DataPath, file)))
        {
#pragma warning disable SYSLIB0011
            // The payload object itself is the root of the stream, so passing a string writes a
            // serialized string, and passing any other type writes a file whose root is not a
            // string.
            new BinaryFormatter().Serialize(stream, payload);
#pragma warning restore SYSLIB0011
        }
    }

    private static string Json(SaveData data)
    {
        // The result of TrySerialize is ignored; the test only needs the printed text to be equal
        // for equal save data.
        new fsSerializer().TrySerialize(data, out fsData json);
        return fsJsonPrinter.CompressedJson(json);
    }

    /// <summary>
    /// A new game, once the fade has ended and the leader can act.
    /// </summary>
    private void Play()
    {
        NewGame();
        Host.Run(40);
    }

    [Fact]
    public void SavePointWritesTheChosenSlotAndAnswersTrue()
    {
        SavePoint();
        Play();
        // "a" opens the save view and "b" leaves it without saving, so Saved must stay 0 and the
        // view must be closed.
        Press("a", "b");
        Assert.Equal(0, GameUtils.EventData.GetVariableValue("Saved"));
        Assert.DoesNotContain("SaveLoadMenu", Host.Screen());

        // Opening the view again and confirming the first entry saves to slot 0, which is why the
        // files for slot 0 are expected next.
        Press("a", "a");
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Saved"));
        Assert.DoesNotContain("SaveLoadMenu", Host.Screen());
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Assert.True(File.Exists(Path.Combine(DataPath, "SaveInfo0.save")));
        Assert.True(File.Exists(Path.Combine(DataPath, "SaveData0.save")));
    }

    [Fact]
    public void ContinueRestoresTheSavedSlotInANewRun()
    {
        // The event sits at (5, 4), so the leader must first move with "up" and "right" before "a"
        // opens the save view.
        Event(Setup.Levels["TestMap"], 5, 4, "SavePoint", Page(EEventTrigger.ActionButton,
            Step<OpenSaveLoadView>(1, "m_mode", SaveLoadMenuView.EWindowMode.Saving)));
        Play();
        // The new game starts with one of this item, so adding one here leads to the 2 checked
        // after the restore.
        GameUtils.Inventory.Add(Setup.Items[0]);
        GameUtils.EventData.SetSwitchValue("Door", true);
        GameUtils.EventData.SetVariableValue("Keys", 3);
        GameUtils.PartyMembers.GetActivePartyActors()[0].PersistentStats.AddToStat("morale", -20);
        Press("up", "right", "a", "down", "down", "a");
        // This is captured before the reset below, so it holds the state that was written to the
        // slot.
        string saved = Json(GameUtils.SaveData);

        // A new program run: no save data in memory, and the Init scene built again.
        typeof(GameUtils).GetField("m_saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Boot starts from the Init scene again with no save data in memory, so any restored state
        // must come from the slot files.
        Boot();
        // "down", "down", "a" opens the load list, and the slot's location line shows that its
        // info file was read.
        Press("down", "down", "a");
        Assert.Contains("m_cityAndLocationText: L_Test, City", Host.Screen());
        // The same presses that picked the slot when saving pick it again here, and the 60 frames
        // let the load finish before comparing.
        Press("down", "down", "a");
        Host.Run(60);
        // The restored save data must match the saved data exactly, field for field, as compressed
        // JSON.
        Assert.Equal(saved, Json(GameUtils.SaveData));
        Assert.Equal(2, GameUtils.Inventory.GetAmount(Setup.Items[0]));
        Assert.Contains("views: MoraleHud", Host.Screen());
        // (4, 4) is where the leader stood when the save was made.
        Assert.Contains("player: Rourke at (4, 4)", Host.Screen());
    }

    [Fact]
    public void OnlySlotsWithAnIdAndVersionTwoAreListed()
    {
        // Slot 1 has both a version of 2 and an id, slot 2 has no version, and slot 3 has no id,
        // so only id 1 may be listed.
        Write("SaveInfo1.save", "{\"m_saveVersion\":2,\"m_saveId\":1,\"m_locationId\":\"L_Test\"}");
        Write("SaveInfo2.save", "{\"m_saveId\":2,\"m_locationId\":\"L_Test\"}");
        Write("SaveInfo3.save", "{\"m_saveVersion\":2,\"m_locationId\":\"L_Test\"}");

        Assert.Equal(new[] { 1 }, GameUtils.LoadSaveInformation().Select(x => x.SaveId));
    }

    [Fact]
    public void AFileHoldingAnythingButAStringIsRefused()
    {
        // The file's root is a List<string> rather than a string, and loading slot 0 is expected
        // to throw a SerializationException.
        Write("SaveData0.save", new System.Collections.Generic.List<string> { "{}" });

        Assert.Throws<SerializationException>(() => GameUtils.TryLoadSaveData(0, null));
    }

    [Fact]
    public void EmptyOrMissingSlotsDoNotLoadAndBackReturnsToWhereTheListCameFrom()
    {
        // Slot 0 has an info file with an empty party but no SaveData0 file.
        Write("SaveInfo0.save", "{\"m_saveVersion\":2,\"m_saveId\":0,\"m_locationId\":\"L_Test\",\"m_currentParty\":[]}");
        Boot();
        // Picking slot 0 is expected to fail and play the failed sound, not to load.
        Press("down", "down", "a", "a");
        Assert.Equal("UI_Failed_Shot", MasterAudio.PlayedSounds.Last());
        // The next entry has no info file at all, so it gives the negative menu sound and the list
        // stays open.
        Press("down", "a");
        Assert.Equal("Menu_Negative", MasterAudio.PlayedSounds.Last());
        Assert.Contains("views: SaveLoadMenu", Host.Screen());
        // Going back from a list opened from the title menu returns to the title menu.
        Press("b");
        Assert.Contains("views: MainMenu, MainMenuOptions", Host.Screen());

        // This time the list is opened from the game over menu, so "b" must return to it and not
        // to the title menu.
        Manager<UIManager>().HideView(ViewType.MainMenu);
        Manager<UIManager>().ShowView(ViewType.GameOverMenu);
        Host.Run(200);
        Press("a", "b");
        Assert.Contains("views: GameOverMenu", Host.Screen());
    }
}
