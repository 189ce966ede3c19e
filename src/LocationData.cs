/*
 * ScriptableObject asset that describes a location: its ID, localized name, city and location
 * names, image, prefab name, rain flag and the section it belongs to. The section enum drives both
 * a display label and a sort number. Location instances store only the ID and fetch this asset
 * again through GameDataManager.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Locations/Location Data")]
public class LocationData : ScriptableObject, IIdentifiable
{
    /// <summary>
    /// The numeric values are what LocationOrder reports, so renumbering or reordering members
    /// changes location sorting and changes how section values already serialized as numbers are
    /// read back.
    /// </summary>
    public enum ELocationSection
    {
        NoSection = 0,
        TheCore = 1,
        SmallOutpost = 2,
        Forest = 3,
        Kaliningrad = 4,
        KaliningradNight = 5,
        Germany = 6,
        NSB = 7
    }

    [SerializeField]
    private ELocationSection m_locationSection;

    [SerializeField]
    private string m_id;

    [SerializeField]
    private string m_name;

    /// <summary>
    /// FormerlySerializedAs makes Unity load data saved under the field name m_city into this
    /// field; m_locationName likewise reads data saved as m_description.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("m_city")]
    private string m_cityName;

    [SerializeField]
    [FormerlySerializedAs("m_description")]
    private string m_locationName;

    [SerializeField]
    private Sprite m_locationImage;

    [SerializeField]
    private string m_prefabName;

    [SerializeField]
    private bool m_loadWithRain;

    public string ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public string Name
    {
        get { return m_name.GetLocalizedFieldOrDefault(); }
        set { m_name = value; }
    }

    public string CityName
    {
        get { return m_cityName.GetLocalizedFieldOrDefault(); }
        set { m_cityName = value; }
    }

    public string LocationName
    {
        get { return m_locationName.GetLocalizedFieldOrDefault(); }
        set { m_locationName = value; }
    }

    public Sprite LocationImage
    {
        get { return m_locationImage; }
        set { m_locationImage = value; }
    }

    public string PrefabName
    {
        get { return m_prefabName; }
        set { m_prefabName = value; }
    }

    public ELocationSection LocationSection
    {
        get { return m_locationSection; }
        set { m_locationSection = value; }
    }

    public string LocationSectionName
    {
        get { return GetLocationSectionName(m_locationSection); }
    }

    public int LocationOrder
    {
        get { return GetLocationOrder(m_locationSection); }
    }

    public bool LoadWithRain
    {
        get { return m_loadWithRain; }
    }

    public LocationData()
    {
        m_id = "default id";
        m_name = "default name";
        m_locationName = "default description";
        m_cityName = string.Empty;
        m_prefabName = string.Empty;
    }

    private string GetLocationSectionName(ELocationSection section)
    {
        switch (section)
        {
            case ELocationSection.TheCore:
                return "The Core".GetLocalizedFieldOrDefault();
            case ELocationSection.SmallOutpost:
                return "Small Outpost".GetLocalizedFieldOrDefault();
            case ELocationSection.Forest:
                return "Forest".GetLocalizedFieldOrDefault();
            case ELocationSection.Kaliningrad:
                return "Kaliningrad".GetLocalizedFieldOrDefault();
            case ELocationSection.KaliningradNight:
                return "Kaliningrad (Night)".GetLocalizedFieldOrDefault();
            case ELocationSection.Germany:
                return "Germany".GetLocalizedFieldOrDefault();
            case ELocationSection.NSB:
                return "NSB".GetLocalizedFieldOrDefault();
            default:
                break;
        }

        return string.Empty;
    }

    private int GetLocationOrder(ELocationSection section)
    {
        return (int)section;
    }
}
