/*
 * Shows an end-of-battle choice between an item reward and a morale bonus, and applies whichever
 * one is picked. Initialize stores both rewards, fills their texts, selects the item option and
 * resets an input-block timer. AddTime accumulates frame time from TimeManager until Available
 * becomes true past 1.8 seconds. Move cycles the selection and toggles the two highlight
 * backgrounds. SelectResults grants the chosen reward to the inventory or to the allies on the
 * field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleResults : MonoBehaviour
{
    #region ATTRIBUTES

    [Header("Item Reward")]
    [SerializeField] Image m_itemOptionBackground;
    [SerializeField] TextMeshProUGUI m_itemName;
    [SerializeField] Image m_itemIcon;
    [SerializeField] TextMeshProUGUI m_itemDescription;

    [Header("Morale Reward")]
    [SerializeField] Image m_moraleOptionBackground;
    [SerializeField] TextMeshProUGUI m_moraleDescription;

    #endregion

    private int m_currentIndex;
    private ItemReward m_itemReward;
    private int m_moraleReward;
    private float m_battleResultBlockTime;

    /// <summary>
    /// AddTime stops adding once the value passes 1.8, so this stays true until the next Initialize
    /// resets it to zero.
    /// </summary>
    public bool Available => m_battleResultBlockTime > 1.8f;

    public void Initialize(ItemReward itemReward,int moraleReward)
    {
        // Index 0 is the item option and 1 is the morale option; the backgrounds are not updated
        // here, only on the first Move call.
        m_currentIndex = 0;
        m_itemReward = itemReward;
        m_moraleReward = moraleReward;
        m_battleResultBlockTime = 0;

        SetItemReward(itemReward);
        SetMoraleReward(moraleReward);
    }

    public void AddTime()
    {
        if (m_battleResultBlockTime <= 1.8f)
        {
            m_battleResultBlockTime += MonoSingleton<TimeManager>.Instance.DeltaTime;
        }
    }

    private void SetItemReward(ItemReward itemReward)
    {
        // A suffix is added only for quantities above one, e.g. Quantity 3 gives "Potion (x3)";
        // itemReward itself must be non-null because Quantity is read before the Item check.
        string quantity = itemReward.Quantity > 1 ? string.Concat("(x",itemReward.Quantity,")") : string.Empty;
        if (itemReward.Item != null)
        {
            m_itemName.text = itemReward.Item.Name+" "+ quantity;
            m_itemDescription.text = itemReward.Item.Description;
            m_itemIcon.sprite = itemReward.Item.MainIcon;
        } else
        {
            // With no Item set, placeholder texts are shown and the icon sprite is left unchanged.
            m_itemName.text = "Item Not Set";
            m_itemDescription.text = "Item description not found";
        }
    }

    private void SetMoraleReward(int moraleReward)
    {
        m_moraleDescription.text = "+" + moraleReward + " Morale to All Party Members";
    }

    /// <summary>
    /// Wraps around the two options: moving up from 0 goes to 1, and moving down from 1 goes to 0.
    /// </summary>
    public void Move(bool up)
    {
        if (up)
        {
            m_currentIndex--;
            if(m_currentIndex < 0) m_currentIndex = 1;
        } else
        {
            m_currentIndex++;
            if(m_currentIndex > 1) m_currentIndex = 0;
        }

        m_itemOptionBackground.enabled = m_currentIndex == 0;
        m_moraleOptionBackground.enabled = m_currentIndex == 1;
    }

    public void SelectResults(BattleField field)
    {
        if (m_currentIndex == 0)
        {
            // Quantity is read once, and each pass creates a separate item through EntityManager,
            // so a reward of 3 adds three items; a null creation result is skipped.
            for (int i = 0, quantity = m_itemReward.Quantity; i < quantity; i++)
            {
                if (m_itemReward == null) continue;
                var item = MonoSingleton<EntityManager>.Instance.CreateItem(m_itemReward.Item);
                if(item != null) GameUtils.Inventory.Add(item);
            }
        }
        else if (m_currentIndex == 1)
        {
            foreach (var actor in field.BattleActorsList)
            {
                // Only BattleActorAlly entries receive the morale; enemies and null slots in the
                // list are passed over.
                if (actor != null && actor is BattleActorAlly)
                {
                    actor.Stats.AddToStat("morale",m_moraleReward,false);
                }
            }
        }
    }
}
