/*
 * Passes only if the inventory holds at least the required quantity of every listed item, stopping
 * at the first shortfall, and finishes with True or False as the option result.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckInventoryItem : StatementAction
{
    [SerializeField] private List<InventoryItemGroup> m_inventoryItemGroup = default;
        
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        foreach (InventoryItemGroup itemGroup in m_inventoryItemGroup)
        {
            int amount = GameUtils.Inventory.GetAmount(itemGroup.Item);

            // Example: needing 3 and holding 2 fails at once; an empty list passes.
            if (amount < itemGroup.Quantity)
            {
                Result(false);
                return;
            }
        }
        
        Result(true); 
    }

    public void Result(bool result)
    {
        SetOptionResult(result.ToString());
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
