/*
 * Creates each configured item through the entity manager and adds it to the inventory, one
 * instance per unit of each group's Quantity, then finishes the action synchronously. Each
 * instance plays the collect sound unless m_ignoreAddItemSound is set. Groups marked AutoEquip
 * that have a target actor equip every new instance onto that actor.
 */
using System.Collections.Generic;
using UnityEngine;
public class AddInventoryItemAction : SingleChoiceAction
{
    [SerializeField] private List<InventoryItemGroup> m_inventoryItemGroup;
    [SerializeField] private bool m_ignoreAddItemSound;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        foreach (InventoryItemGroup itemGroup in m_inventoryItemGroup)
        {
            // A Quantity of zero or less adds nothing for that group.
            for (int i = 0; i < itemGroup.Quantity; i++)
            {
                Item newItem = MonoSingleton<EntityManager>.Instance.CreateItem(itemGroup.Item);
            
                GameUtils.Inventory.Add(newItem);

                if (!m_ignoreAddItemSound)
                {
                    MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Collect_01");
                }

                if(itemGroup.AutoEquip && itemGroup.TargetEquip != null)
                {
                    var actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(itemGroup.TargetEquip);
                    if(actor != null)
                    {
                        GameUtils.Inventory.EquipItem(actor, newItem);
                    }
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
