/*
 * Keeps the current SaveData in a static field and moves it to and from disk. Each slot uses two
 * files: an info file, read by LoadSaveInformation for the slot list, and a data file, read by
 * TryLoadSaveData. SaveProgressData writes both. Each file holds FullSerializer JSON written as a
 * single string by BinaryFormatter, and reading attaches a binder that rejects every type lookup
 * before the string is parsed. The static accessors read through SaveData, so a slot must be
 * created or loaded first.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using FullSerializer;
using UnityEngine;

public static class GameUtils
{
    public const string m_actionContainerPath = "Assets/GameData/EventData/EventData.asset";

    public delegate void LoadDataOperationCallback(bool success, SaveData saveData);
    public delegate void LoadInfoOperationCallback(bool success, SaveInfo saveInfo);

    private static readonly fsSerializer _serializer = new fsSerializer();

    /// <summary>
    /// A slot number and ".save" are appended, so slot 2 uses "SaveData2.save" and "SaveInfo2.save"
    /// under the persistent data folder.
    /// </summary>
    public static string m_dataPath = Application.persistentDataPath + "/SaveData";
    public static string m_dataInfoPath = Application.persistentDataPath + "/SaveInfo";

    private static SaveData m_saveData;
    public static SaveData SaveData
    {
        get { return m_saveData; }
    }

    private static Inventory m_inventory;

    public static Inventory Inventory
    {
        get
        {
            // Reads through SaveData, so this throws NullReferenceException until CreateSaveSlot
            // or TryLoadSaveData has set it.
            return SaveData.Inventory;
        }
    }

    private static EventData m_eventData;
    public static EventData EventData
    {
        get
        {
            return SaveData.EventData;
        }
    }

    private static PartyMembers m_partyMembers;
    public static PartyMembers PartyMembers
    {
        get
        {
            return SaveData.PartyMembers;
        }
    }

    public static PersistentActors PersistentActors
    {
        get
        {
            return SaveData.PersistentActors;
        }
    }

    public static List<Location> VisitedLocations
    {
        get
        {
            return SaveData.VisitedLocations;
        }
    }

    public static void CreateSaveSlot()
    {
        // Replaces the current save outright. Nothing is written to disk until SaveProgressData is
        // called.
        m_saveData = new SaveData();
    }

    public static List<SaveInfo> LoadSaveInformation()
    {
        List<SaveInfo> saveInfos = new List<SaveInfo>();
        for (int i = 0; i < SaveInfo.MAX_SAVE_SLOTS; i++)
        { 
            SaveInfo saveInfo = new SaveInfo();
            string path = string.Format("{0}{1}.save", m_dataInfoPath, i);

            LoadFile(path, saveInfo);

            // A slot whose info file is missing keeps the values of a new SaveInfo. Only entries
            // with a SaveId other than -1 and the current save version are listed.
            if (saveInfo.SaveId != -1 && saveInfo.SaveVersion == SaveInfo.CURRENT_SAVE_VERSION)
            {
                saveInfos.Add(saveInfo);
            }
        }

        return saveInfos;
    }

    private static void LoadFile<T> (string path, T target) where T : class
    {
        if (File.Exists(path))
        {
            FileStream file = File.Open(path, FileMode.Open);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new StringOnlyBinder();
            string data;
            try
            {
                data = (string)binaryFormatter.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            fsData dataObj = fsJsonParser.Parse(data);
            // target is a local copy of the caller's reference, so the caller only sees changes
            // made to the object it passed in.
            _serializer.TryDeserialize<T>(dataObj, ref target);
        }
    }

    public static void TryLoadSaveData(int saveSlot, LoadDataOperationCallback callBack)
    {
        string path = m_dataPath + saveSlot + ".save";

        if(File.Exists(path))
        {
            if (m_saveData != null)
            {
                // The old contents are cleared before the JSON is read into m_saveData.
                m_saveData.ResetData();
            }

            FileStream file = File.Open(path, FileMode.Open);

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new StringOnlyBinder();
            string data;
            try
            {
                data = (string)binaryFormatter.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            fsData dataObj = fsJsonParser.Parse(data);
            fsResult result = _serializer.TryDeserialize<SaveData>(dataObj, ref m_saveData);

            // Runs even when deserialization did not succeed, and the callback then reports
            // result.Succeeded.
            m_saveData.InitializeData();

            if(callBack != null)
            {
                callBack(result.Succeeded, m_saveData);
            }
        }
        else
        {
            if (callBack != null)
            {
                // When there is no file, the callback gets false and the current m_saveData, which
                // may still be null.
                callBack(false, m_saveData);
            }
        }
    }

    public static void SetAndReloadGameData(SaveData saveData)
    {
        m_saveData = saveData;
        LevelManager.Instance.ReloadLevelFromData();
    }

    public static void SaveProgressData (int saveSlot )
    {
        SaveInfo saveInfo = new SaveInfo(saveSlot, m_saveData);

        System.DateTime originalTime = TimeManager.Instance.SessionStartTime;
        System.TimeSpan sessionTime = System.DateTime.Now.Subtract(originalTime);

        // Adds the time since the session started: 2h played plus a 30-minute session gives 2h30m.
        // The session clock is restarted below, so the next save adds only the time after this
        // one.
        m_saveData.TimePlayed = m_saveData.TimePlayed.Add(sessionTime);

        saveInfo.SetGameplayTime(m_saveData.TimePlayed);
        TimeManager.Instance.InitializeSessionTime();

        fsData dataObj;
        // The info file is written first and the data file second, each as compressed JSON wrapped
        // in one BinaryFormatter string.
        _serializer.TrySerialize<SaveInfo>(saveInfo, out dataObj);
        string json = fsJsonPrinter.CompressedJson(dataObj);
        string path = m_dataInfoPath + saveSlot + ".save";

        BinaryFormatter bFormatter = new BinaryFormatter();
        FileStream file = File.Create(path);
        bFormatter.Serialize(file, json);
        file.Close();

        fsData saveDataObj;
        _serializer.TrySerialize<SaveData>(m_saveData, out saveDataObj);
        string saveDataJson = fsJsonPrinter.CompressedJson(saveDataObj);
        string saveDataPath = m_dataPath + saveSlot + ".save";

        bFormatter = new BinaryFormatter();
        file = File.Create(saveDataPath);
        bFormatter.Serialize(file, saveDataJson);
        file.Close();
    }

    public static void SafeLog(string message)
    {
        Debug.Log(message);
    }

    public static void SafeLogError(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Save files only hold a string; refuse any other type.
    /// </summary>
    private sealed class StringOnlyBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Any type the formatter asks to bind raises SerializationException. The exception
            // leaves LoadFile or TryLoadSaveData after the finally block has closed the file.
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
