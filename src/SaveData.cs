/*
 * Holds the game state written to a save, and FullSerializer stores the private fields marked
 * fsProperty. The constructor fills every field with an empty value. After loading, InitializeData
 * sets up the inventory and calls InitializeFromData on the stored actors and visited locations,
 * and ResetData returns the object to new-game values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    [FullSerializer.fsProperty] string m_locationID;
    [FullSerializer.fsProperty] Inventory m_inventory;
    [FullSerializer.fsProperty] EventData m_eventData;
    [FullSerializer.fsProperty] PartyMembers m_partyMembers;
    [FullSerializer.fsProperty] PersistentActors m_persistentActors;
    [FullSerializer.fsProperty] List<Location> m_visitedLocations;
    [FullSerializer.fsProperty] TimeSpan m_timePlayed;

    public SaveData()
    {
        m_timePlayed = TimeSpan.Zero;
        m_locationID = string.Empty;
        m_inventory = new Inventory();
        m_eventData = new EventData();
        m_partyMembers = new PartyMembers();
        m_persistentActors = new PersistentActors();
        m_visitedLocations = new List<Location>();
    }

    public string LocationID
    {
        get { return m_locationID; }
        set { m_locationID = value; }
    }

    public Inventory Inventory
    {
        get { return m_inventory; }
    }

    public EventData EventData
    {
        get { return m_eventData; }
    }

    public PartyMembers PartyMembers
    {
        get { return m_partyMembers; }
    }

    public PersistentActors PersistentActors
    {
        get { return m_persistentActors; }
    }

    public List<Location> VisitedLocations
    {
        get { return m_visitedLocations; }
    }

    public TimeSpan TimePlayed
    {
        get { return m_timePlayed; }
        set { m_timePlayed = value; }
    }

    public void InitializeData()
    {
        InitializeActors();
        m_inventory.InitializeInventory();
        InitializeVisitedLocations();
    }

    public void ResetData()
    {
        m_locationID = string.Empty;
        m_inventory.ResetInventory();
        m_eventData.ResetEventData();
        // Inventory and event data are reset in place, while party, actors and visited locations
        // are replaced with new objects, so references taken earlier from those three getters no
        // longer point into this save.
        m_partyMembers = new PartyMembers();
        m_persistentActors = new PersistentActors();
        m_visitedLocations = new List<Location>();
        m_timePlayed = TimeSpan.Zero;
    }

    private void InitializeActors()
    {
        foreach (Actor actor in m_persistentActors.GetAllPersistentActors())
        {
            actor.InitializeFromData();
        }
    }

    private void InitializeVisitedLocations()
    {
        foreach (Location location in m_visitedLocations)
        {
            location.InitializeFromData();
        }
    }
}
