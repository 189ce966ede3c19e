/*
 * Summarises one save slot with a version, slot id, location id, active party and play time,
 * serialised through its fsProperty fields. The default constructor sets version 1 and slot -1,
 * while the slot constructor stamps CURRENT_SAVE_VERSION and reads from the live save and level.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveInfo
{
    public const int MAX_SAVE_SLOTS = 8;
    public const int CURRENT_SAVE_VERSION = 2;

    [FullSerializer.fsProperty] int m_saveVersion;
    [FullSerializer.fsProperty] int m_saveId;
    [FullSerializer.fsProperty] string m_locationId;
    [FullSerializer.fsProperty] List<PartyMember> m_currentParty;
    [FullSerializer.fsProperty] TimeSpan m_gameplayTime;

    public SaveInfo()
    {
        m_saveId = -1;
        m_locationId = string.Empty;
        m_saveVersion = 1;
    }

    public SaveInfo(int saveIndex, SaveData currentSave)
    {
        // Play time is not taken from currentSave here; SetGameplayTime sets it.
        m_saveId = saveIndex;
        m_currentParty = currentSave.PartyMembers.GetActivePartyMembers();
        m_saveVersion = CURRENT_SAVE_VERSION;

        // With no current location, the location id stays null rather than empty.
        if (LevelManager.Instance.CurrentLocationData != null)
        {
            m_locationId = LevelManager.Instance.CurrentLocationData.ID;
        }
    }

    public int SaveVersion
    {
        get { return m_saveVersion; }
        set { m_saveVersion = value; }
    }

    public int SaveId
    {
        get { return m_saveId; }
        set { m_saveId = value; }
    }

    public string LocationId
    {
        get { return m_locationId; }
        set { m_locationId = value; }
    }

    public List<PartyMember> CurrentParty
    {
        get { return m_currentParty; }
        set { m_currentParty = value; }
    }

    public TimeSpan GameplayTime
    {
        get { return m_gameplayTime; }
    }
    public string GameplayTimeString
    {
        // Whole hours include any days, and minutes are not zero-padded: 1 day, 2 h, 5 min and 4 s
        // gives "26H:5m:4s".
        get { return (int)m_gameplayTime.TotalHours + "H:" + m_gameplayTime.Minutes + "m:" + m_gameplayTime.Seconds + "s" ; }
    }

    public void SetGameplayTime(TimeSpan timeSpan)
    {
        m_gameplayTime = timeSpan;
    }
}
