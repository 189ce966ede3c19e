/*
 * Exposes a serialized skill inventory item as ItemDescription for other code to use. Its view
 * type is the enum's default value and every view override is empty, so calling Show, Hide or the
 * navigation handlers on it has no effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillContainerUIPanel : BaseView
{
    #region PROPERTIES

    public UISkillsInventoryItem ItemDescription => m_itemDescription;

    #endregion PROPERTIES

    #region PUBLIC_MEMBERS

    [SerializeField] private UISkillsInventoryItem m_itemDescription = null;

    #endregion PUBLIC_MEMBERS

    public override ViewType ViewType => default(ViewType);

    #region OVERRIDE_FUNCTIONS

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
    }

    public override void Hide()
    {
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }

    public override void Prepare()
    {
    }

    public override void Refresh()
    {
    }

    public override void Show()
    {
    }

    #endregion OVERRIDE_FUNCTIONS
}
