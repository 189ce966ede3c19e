/*
 * An asset describing how one stat grows: a starting amount plus, for each level, either a
 * level-specific increment or the default growth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/Data/Stat Growth Customizer")]
public class StatGrowthCustomizer : ScriptableObject 
{
    public ActorStat StatOwner;
    public int InitialQuantity;
    public int DefaultGrowthQuantity;
    public List<StatLevelDescriptor> StatsDefinitionsPerLevel;

    public StatGrowthCustomizer()
    {
        StatsDefinitionsPerLevel = new List<StatLevelDescriptor>();
    }

    public string StatID
    {
        get { return StatOwner != null ? StatOwner.ID : "empty id"; }
    }

    public bool HasStatID(string statID)
    {
        return StatOwner.ID == statID;
    }

    /// <summary>
    /// Sums the increments for levels 1 through level, then adds InitialQuantity. For example, with
    /// Initial 10, default 2 and level 2 listed as 5, level 3 gives 2+5+2+10 = 19, while level 0 or
    /// below gives just 10. If a level is listed twice, the first entry wins.
    /// </summary>
    public int GetStatAtLevel(int level)
    {
        int result = 0;
        for (int i = 1; i <= level; i++)
        {
            StatLevelDescriptor descriptor = StatsDefinitionsPerLevel.Find(x => x.Level.Equals(i));
            if (descriptor != null)
            {
                result += descriptor.StatToAdd;
            }
            else
            {
                result += DefaultGrowthQuantity;
            }
        }

        return result + InitialQuantity;
    }
}

[Serializable]
public class StatLevelDescriptor
{
    public int Level;
    public int StatToAdd;
}
