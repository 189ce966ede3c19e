/*
 * Adds a location to the visited list unless one with the same data ID is already there; when a
 * gate switch is set, the add also needs that switch to be on in the event data.
 */
using UnityEngine;

public class SaveVisitedLocation : SingleChoiceAction
{
    [SerializeField] private LocationData m_locationData = default;
    [SerializeField] private Switch m_switchToEnableLocation = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Location newLocation = new Location(m_locationData);
        // Matches by Data.ID rather than by reference, since newLocation is a fresh object on each
        // run.
        Location exist = GameUtils.VisitedLocations.Find(x => x.Data.ID.Equals(newLocation.Data.ID));

        if (exist == null)
        {
            if (m_switchToEnableLocation != null)
            {
                bool switchValue = GameUtils.EventData.GetSwitchValue(m_switchToEnableLocation.name);

                if (switchValue)
                {
                    GameUtils.VisitedLocations.Add(newLocation);
                }
            }
            else
            {
                GameUtils.VisitedLocations.Add(newLocation);
            }
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    } 
}
