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
#endif
    }



    private static List<T> LoadAllAssets<T>() where T : ScriptableObject
    {
        List<T> all = new List<T>();
        try
        {
            string[] files = Directory.GetFiles(EntityEditorDatabase.GetTypePath<T>(), "*.asset", SearchOption.TopDirectoryOnly);
            foreach (string fileName in files)
            {
            }
        }
        catch (System.Exception) { }
        return all;
    }
} 
