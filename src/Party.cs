/*
 * Keeps the party roster, in which each PartyMember stores an actor ID, a position number and an
 * active flag, serialized through FullSerializer's fsProperty. Party appends members after the
 * highest position, swaps positions, removes members, and through SetMemberActive lets no more
 * than four be active. Lookups go by ID through Exist, and AddToParty ignores an ID that is
 * already present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

[Serializable]
public class PartyMember
{
    [fsProperty]
    private int m_partyOrder;
    [fsProperty]
    private string m_id;
    [fsProperty]
    private bool m_isActive;

    public int PartyOrder
    {
        get { return m_partyOrder; }
    }

    public string ID
    {
        get { return m_id; }
    }

    public bool IsActive
    {
        get { return m_isActive; }
    }

    public PartyMember(int order,string id)
    {
        m_partyOrder = order;
        m_id = id;
    }
    
    public void SetActive(bool active)
    {
        m_isActive = active;
    }

    public void SetOrder(int order)
    {
        m_partyOrder = order;
    }
}

[Serializable]
public class Party
{
    [fsProperty]
    private List<PartyMember> m_members;
    
    public Party()
    {
        m_members = new List<PartyMember>();
    }

    /// <summary>
    /// Sorts the stored list in place by PartyOrder and returns that same list, so changes a caller
    /// makes to it affect the party.
    /// </summary>
    public List<PartyMember> GetAll()
    {
        m_members.Sort(delegate (PartyMember a, PartyMember b)
        {
            return a.PartyOrder.CompareTo(b.PartyOrder);
        });

        return m_members;
    }

    public List<PartyMember> GetActives()
    {
        var actives = m_members.FindAll(x => x.IsActive);
        actives.Sort(delegate (PartyMember a, PartyMember b)
        {
            return a.PartyOrder.CompareTo(b.PartyOrder);
        });

        return actives;
    }

    public PartyMember GetMember(string id)
    {
        if (Exist(id))
        {
            return m_members.Find(x => x.ID.Equals(id));
        }

        return null;
    }

    /// <summary>
    /// A new member gets one more than the highest order, so the first member of an empty party
    /// gets 1.
    /// </summary>
    public void AddToParty(string id)
    {
        // member not in list
        if (!Exist(id))
        {
            PartyMember newMember = new PartyMember(GetMaxOrderNumber() + 1,id);
            m_members.Add(newMember);
        }
    }

    /// <summary>
    /// The remaining members keep their numbers, so a gap is left: removing order 2 from 1, 2, 3
    /// leaves 1 and 3.
    /// </summary>
    public void RemoveFromParty(string id)
    {
        if (Exist(id))
        {
            PartyMember memberToRemove = GetMember(id);
            m_members.Remove(memberToRemove);
        }
    }

    /// <summary>
    /// Swaps positions: with A at 1 and B at 2, moving A to 2 gives B 1 and A 2. If no member holds
    /// the target order, the member simply takes it and its old number is left free.
    /// </summary>
    public void SetPartyMemberOrder(string id, int order)
    {
        if (Exist(id))
        {
            var member = GetMember(id);
            int previousOrder = member.PartyOrder;
            PartyMember memberAtOrder = null;
            foreach(var m in m_members)
            {
                if(m.PartyOrder == order && memberAtOrder == null)
                {
                    memberAtOrder = m;
                    break;
                }
            }

            if(memberAtOrder != null)
            {
                memberAtOrder.SetOrder(previousOrder);
            }

            member.SetOrder(order);
        }

    }

    /// <summary>
    /// Activation succeeds only while fewer than four members are active, counting this member if
    /// it is already active; deactivation succeeds for any known ID, and unknown IDs return false.
    /// </summary>
    public bool SetMemberActive(string id, bool active)
    {
        if (Exist(id))
        {
            // if number of active members is less than 4 - OK!
            if (active && GetActives().Count < 4)
            {
                // set active
                GetMember(id).SetActive(active);
                return true;
            }
            // set deactive
            else if(!active)
            {
                GetMember(id).SetActive(active);
                return true;
            }
        }

        return false;
    }

    public int GetMaxOrderNumber()
    {
        int max = 0;
        foreach(var member in m_members)
        {
            if(member.PartyOrder > max)
                max = member.PartyOrder;
        }

        return max;
    }

    public bool Exist(string id)
    {
        return m_members.Exists(x => x.ID.Equals(id));
    }
}
