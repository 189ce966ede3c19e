/*
 * Removes listed items from the inventory. InventoryItemGroup holds an item, a count and equip
 * settings, and only Item and Quantity are read here. Each group whose item has an ID is consumed
 * once per unit: through the forced call tied to m_actorToUnequipFrom when that field is set, and
 * through the plain call otherwise.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItemGroup
{
	[SerializeField]
	private ItemData m_item;
	[SerializeField]
	private int m_quantity;
	[SerializeField]
	[Header("Fields above only Works with add inventory item action")]
	private bool m_autoEquip;
	[SerializeField]
	private ActorData m_targetEquip;
	
	public ItemData Item
	{
		get
		{
			return m_item; 
		}
	}
	public int Quantity
	{
		get
		{
			return m_quantity;
		}
	}
	
	public bool AutoEquip
	{
		get
		{
			return m_autoEquip;
		}
	}

	public ActorData TargetEquip
	{
		get
		{
			return m_targetEquip;
		}
	}
}

public class RemoveInventoryItemAction : SingleChoiceAction
{
	[SerializeField]
	private System.Collections.Generic.List<InventoryItemGroup> m_inventoryItemGroup;
	[SerializeField]
	private ActorData m_actorToUnequipFrom;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
		base.RunAction(actionEvent, onActionFinish);

		foreach(InventoryItemGroup itemGroup in m_inventoryItemGroup)
        {
            // A group with no item or an empty item ID is skipped, and the loop moves on to the
            // next group.
            if (itemGroup.Item == null || string.IsNullOrEmpty(itemGroup.Item.ID))
            {
                continue;
            }
            if (m_actorToUnequipFrom != null)
            {
                // One call per unit: a quantity of 3 makes three calls, and a quantity of 0 or
                // less makes none.
                for (int i = 0; i < itemGroup.Quantity; ++i)
                {
                    GameUtils.Inventory.ForceConsume(itemGroup.Item, m_actorToUnequipFrom);
                }
            }
            else
            {
                for (int i = 0; i < itemGroup.Quantity; ++i)
                {
                    GameUtils.Inventory.Consume(itemGroup.Item);
                }
            }
        }

        FinishAction();
    }

	public override void FinishAction()
    {
    	base.FinishAction();
    }
}
