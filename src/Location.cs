/*
 * Serializable reference to a location that keeps only the LocationData ID. After loading,
 * InitializeFromData fetches the asset through GameDataManager, looking the ID up even when it is
 * empty.
 */
using System;
using FullSerializer;
using UnityEngine;

[Serializable]
public class Location
{
    private LocationData m_data;

    [SerializeField]
    private string m_id;

    public LocationData Data
    {
        get { return m_data; }
    }

    public string ID
    {
        get { return m_id; }
    }

    public Location(LocationData data)
    {
        this.m_data = data;
        this.m_id = data.ID;
    }

    /// <summary>
    /// BACK UP MANUAL MethodSurrogate for deserialization
    /// </summary>
    public void InitializeFromData()
    {
        m_data = MonoSingleton<GameDataManager>.Instance.GetLocation(m_id);
    }
}
