/*
 * Keeps location assets and indexes them by ID in InitializeHolder for use by GetLocationData.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityLocationsHolder : AbstractHolder
{
    [SerializeField]
    private List<LocationData> m_locations;

    private Dictionary<string, LocationData> m_locationsDic;

    public override void AddDataToHold<T>(T data) =>
        m_locations.Add(data as LocationData);

    public override List<T> GetAll<T>() =>
        m_locations as List<T>;

    public LocationData GetLocationData(string id)
    {
        // Requires InitializeHolder to have built the dictionary. An unknown ID returns null.
        if (m_locationsDic.ContainsKey(id))
        {
            return m_locationsDic[id];
        }

        return null;
    }

    public override void InitializeHolder()
    {
        m_locationsDic = new Dictionary<string, LocationData>();
        int counter = 0;
        foreach (var location in m_locations)
        {
            if (location == null)
            {
                continue;
            }

            // Unlike the other holders, this one also skips entries with a null or empty ID, so no
            // null key reaches the dictionary.
            if (string.IsNullOrEmpty(location.ID))
            {
                continue;
            }

            // The first location for each ID is kept.
            if (!m_locationsDic.ContainsKey(location.ID))
                m_locationsDic.Add(location.ID, location);

            counter++;
        }


    }
} 
