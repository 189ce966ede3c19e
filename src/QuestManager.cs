/*
 * Groups every quest by its location's section name and answers per-city questions from those
 * groups. Init loads all quests, sorts them by location order, and fills the dictionary. Each city
 * list therefore keeps that order. Queries read only this cached data, so quests added later to
 * the game data are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestManager : MonoSingleton<QuestManager>
{
    private List<QuestData> m_allQuestList;


    private Dictionary<string, List<QuestData>> m_cityQuestsDict = new Dictionary<string, List<QuestData>>();

    protected override void Init()
    {
        base.Init();

        // Get all quests and sort them by location order
        m_allQuestList = GameDataManager.Instance.GetAllQuests();
        // List.Sort is not stable, so quests that share a LocationOrder may come out in any order.
        m_allQuestList.Sort(delegate (QuestData a, QuestData b) { return a.QuestLocation.LocationOrder.CompareTo(b.QuestLocation.LocationOrder); });

        // Add the quests to each city quest list
        foreach (QuestData questData in m_allQuestList)
        {
            AddQuestToDict(questData);
        }
    }

    private void AddQuestToDict(QuestData questData)
    {
        // The first quest of a section creates its list, and later ones append to it.
        if (!m_cityQuestsDict.ContainsKey(questData.QuestLocation.LocationSectionName))
        {
            m_cityQuestsDict.Add(questData.QuestLocation.LocationSectionName, new List<QuestData>());
        }
        m_cityQuestsDict[questData.QuestLocation.LocationSectionName].Add(questData);
    }


    public List<string> GetAllCitiesWithQuests()
    {
        List<Location> visitedLocations = GameUtils.VisitedLocations;
        Dictionary<string, string> visitedLocationsWithQuest = new Dictionary<string, string>();

        // Create dictionary with visited locations that have quests
        foreach(Location location in visitedLocations)
        {
            // Several visited locations can share a section name. The second check keeps each city
            // to one entry.
            if (m_cityQuestsDict.ContainsKey(location.Data.LocationSectionName) && !visitedLocationsWithQuest.ContainsKey(location.Data.LocationSectionName))
            {
                visitedLocationsWithQuest.Add(location.Data.LocationSectionName, location.Data.LocationSectionName);
            }
        }
        
        // Return list of city strings
        return visitedLocationsWithQuest.Values.ToList<string>();
    }

    public int GetCityPercentCompleted(string cityName)
    {
        var questList = GetAllCityQuests(cityName);
        // An empty or unknown city gives 0 instead of dividing by zero.
        if (questList.Count == 0)
            return 0;
        int numberOfCompletedQuests = 0;
        foreach(QuestData quest in questList)
        {
            if (quest.IsQuestCompleted())
                numberOfCompletedQuests++;
        }
        // For example, 2 of 3 completed gives 0.666…, then 66.67 after scaling, and the int cast
        // truncates it to 66.
        float percent = (float)numberOfCompletedQuests / questList.Count;
        percent = percent * 100f;
        return (int)percent;
    }

    public List<QuestData> GetAllCityQuests(string cityName)
    {
        if (m_cityQuestsDict.ContainsKey(cityName))
        {
            // Returns the stored list itself, so a caller that changes it changes this manager's
            // data.
            return m_cityQuestsDict[cityName];
        }
        else
        {
            return new List<QuestData>();
        }
    }

    public QuestData GetQuestByVariableName(string variableName)
    {
        // Returns the first match in location order, or null when no quest variable has that name.
        return m_allQuestList.Find(x => x.Variable.name == variableName);
    }
}
