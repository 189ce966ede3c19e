using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class EntityDBHelper
{
    static EntityEditorDatabase m_database; 
    public static EntityEditorDatabase Database
    {
        get
        {
            ReloadDB();
            return m_database;
        }
    }

    private static void ReloadDB()
    {
#if UNITY_EDITOR
        m_database = new EntityEditorDatabase();
        m_database.Quests = LoadAllAssets<QuestData>();
        m_database.Actors = LoadAllAssets<ActorData>();
        m_database.Items = LoadAllAssets<ItemData>();
        m_database.Locations = LoadAllAssets<LocationData>();
        m_database.BattleFields = LoadAllAssets<BattleFieldData>();
        m_database.AbilityEffects = LoadAllAssets<AbilityEffectData>();
        m_database.Basics = LoadAllAssets<BasicData>();
#endif
    }



    private static List<T> LoadAllAssets<T>() where T : ScriptableObject
    {
        List<T> assets = new List<T>();
        try
        {
            string[] files = Directory.GetFiles(EntityEditorDatabase.GetTypePath<T>(), "*.asset", SearchOption.TopDirectoryOnly);
            foreach (string fileName in files)
            {
#if UNITY_EDITOR
                assets.Add(UnityEditor.AssetDatabase.LoadAssetAtPath<T>(fileName));
#endif
            }
        }
        catch (System.Exception) { }
        return assets;
    }
} 
