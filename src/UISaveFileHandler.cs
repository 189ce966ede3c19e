/*
 * Fills one save-slot entry with a localized slot number and then, depending on the save, either
 * its location, play time and party portraits or an empty-slot label. Portraits are rebuilt on
 * each refresh by destroying the container's children and instantiating one stat prefab per party
 * member, fed with that member's ActorData. Every text and container reference is optional.
 */
using TMPro;
using UnityEngine;

public class UISaveFileHandler : MonoBehaviour
{
    [Header("Save Info")] [SerializeField] private TextMeshProUGUI m_fileIdText;
    [SerializeField] private TextMeshProUGUI m_cityAndLocationText;
    [SerializeField] private TextMeshProUGUI m_cityText;
    [SerializeField] private TextMeshProUGUI m_locationText;
    [SerializeField] private TextMeshProUGUI m_timeText;
    [Header("Party Portraits")] [SerializeField] private RectTransform m_partyPortraitsContainer;
    [SerializeField] private UIActorStatsHandler m_uiActorStatsPrefab;

    public void SetButtonInfo(SaveInfo saveInfo, int listIndex)
    {
        RefreshStats(saveInfo, listIndex);
    }

    public void RefreshStats(SaveInfo saveInfo, int listIndex)
    {
        if (m_fileIdText)
        {
            // Slot numbers are shown one-based, so list index 0 displays as slot 1 after the
            // localized prefix.
            m_fileIdText.text = ("Slot ").GetLocalizedFieldOrDefault() + (listIndex + 1);
        }

        // A null or empty LocationId is what marks the slot as unused.
        if (!string.IsNullOrEmpty(saveInfo.LocationId))
        {
            var locationInfo = GameDataManager.Instance.GetLocation(saveInfo.LocationId);

            if (m_cityAndLocationText)
            {
                m_cityAndLocationText.text = locationInfo.LocationName + ", " + locationInfo.CityName;
            }

            if (m_cityText)
            {
                m_cityText.text = locationInfo.CityName;
            }

            if (m_locationText)
            {
                m_locationText.text = locationInfo.LocationName;
            }

            if (m_timeText)
            {
                m_timeText.text = saveInfo.GameplayTimeString;
            }

            if (m_partyPortraitsContainer)
            {
                m_partyPortraitsContainer.DestroyAllChildren();

                // Only name and avatar are filled, because the ActorData overload sets no live
                // stats.
                foreach (var member in saveInfo.CurrentParty)
                {
                    var actorData = GameDataManager.Instance.GetActorData(member.ID);
                    var newUIStatHandler = Instantiate(m_uiActorStatsPrefab);
                    newUIStatHandler.transform.SetParent(m_partyPortraitsContainer);
                    newUIStatHandler.transform.localScale = Vector3.one;
                    newUIStatHandler.SetButtonInfo(actorData);
                }
            }
        }
        else
        {
            if (m_cityAndLocationText)
            {
                m_cityAndLocationText.text = ("Empty Slot").GetLocalizedFieldOrDefault("empty-slot-key");
            }

            if (m_cityText)
            {
                m_cityText.text = ("Empty Slot").GetLocalizedFieldOrDefault("empty-slot-key");
            }

            if (m_locationText)
            {
                m_locationText.text = string.Empty;
            }

            if (m_timeText)
            {
                m_timeText.text = string.Empty;
            }

            if (m_partyPortraitsContainer)
            {
                // Clearing here stops portraits from an earlier refresh of this entry from
                // remaining on an empty slot.
                m_partyPortraitsContainer.DestroyAllChildren();
            }
        }
    }
}
