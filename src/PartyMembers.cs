/*
 * Keeps the party as a serialized Party of member IDs and active flags, and turns IDs into Actor
 * objects through EntityManager on each query. Adding a new member gets or creates its actor, can
 * equip starter items, and registers it with the persistent actors. It then records the ID and the
 * active flag. Adding, removing and changing the active flag raise OnPartyMemberChanged, while
 * queries do not.
 */
using FullSerializer;
using System;
using System.Collections.Generic;

[System.Serializable]
public class PartyMembers
{
	/// <summary>
	/// Holds only IDs and active flags; FullSerializer writes it because of fsProperty even though
	/// it is private.
	/// </summary>
	[fsProperty]
	private Party m_party;

	public PartyMembers()
	{
		m_party = new Party();
	}

	public int PartyCount
	{
		get
		{
			return m_party.GetAll().Count;
		}
	}

	public int ActivesCount
	{
		get
		{
			return m_party.GetActives().Count;
		}
	}

	public event Action OnPartyMemberChanged;

	/// <summary>
	/// For an ID already in the party, returns its actor without equipping, changing the active
	/// flag or raising the event, so setActive is ignored.
	/// </summary>
	public Actor AddPartyMember(ActorData actorData, bool forceAddStarterEquipment, bool setActive = false)
	{
		if (m_party.Exist(actorData.ID))
		{
			return MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorData);
		}
		Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorData);
		if (forceAddStarterEquipment)
		{
			AddAndEquipStarterItems(actor);
		}
		// A member joins the persistent store, so later lookups find this actor and keep its changes.
		if (!actor.IsPersistent)
		{
			GameUtils.PersistentActors.AddPersistentActor(actor);
		}
		m_party.AddToParty(actor.ID);
		m_party.SetMemberActive(actor.ID, setActive);
		this.OnPartyMemberChanged.SafeInvoke();
		return actor;
	}

	/// <summary>
	/// AI-controlled actors get nothing; other actors get each non-null starter weapon, armor,
	/// helmet and accessory added and equipped.
	/// </summary>
	private void AddAndEquipStarterItems(Actor actor)
	{
		if (!actor.ConcreteData.IsAIController)
		{
			if (actor.ConcreteData.WeaponItemStarter != null)
			{
				GameUtils.Inventory.EquipAndAddItem(actor, actor.ConcreteData.WeaponItemStarter);
			}
			if (actor.ConcreteData.ArmorItemStarter != null)
			{
				GameUtils.Inventory.EquipAndAddItem(actor, actor.ConcreteData.ArmorItemStarter);
			}
			if (actor.ConcreteData.HelmetItemStarter != null)
			{
				GameUtils.Inventory.EquipAndAddItem(actor, actor.ConcreteData.HelmetItemStarter);
			}
			if (actor.ConcreteData.AccessoryItemStarter != null)
			{
				GameUtils.Inventory.EquipAndAddItem(actor, actor.ConcreteData.AccessoryItemStarter);
			}
		}
	}

	public void RemovePartyMember(Actor actor)
	{
		m_party.RemoveFromParty(actor.ID);
		this.OnPartyMemberChanged.SafeInvoke();
	}

	public void SetPartyMemberActive(string actorId, bool active)
	{
		m_party.SetMemberActive(actorId, active);
		this.OnPartyMemberChanged.SafeInvoke();
	}

	/// <summary>
	/// Returns the ID of the first member in GetActives order, or null when no member is active.
	/// </summary>
	public string GetFirstActiveMemberID()
	{
		List<PartyMember> actives = m_party.GetActives();
		if (actives.Count > 0)
		{
			return actives[0].ID;
		}
		return null;
	}

	/// <summary>
	/// Returns null when actorId is not a member; otherwise fetches or creates the actor by the
	/// member's ID.
	/// </summary>
	public Actor GetPartyActor(string actorId)
	{
		PartyMember member = m_party.GetMember(actorId);
		if (member == null)
		{
			return null;
		}
		return MonoSingleton<EntityManager>.Instance.GetOrCreateActor(member.ID);
	}

	public bool IsActorActive(string actorId)
	{
		// Checking Exist first avoids reading IsActive from a missing member.
		return m_party.Exist(actorId) && m_party.GetMember(actorId).IsActive;
	}

	public bool IsActorActive(ActorData actorData)
	{
		return IsActorActive(actorData.ID);
	}

	/// <summary>
	/// Returns null both for non-members and for inactive members.
	/// </summary>
	public Actor GetActivePartyActor(string actorId)
	{
		PartyMember member = m_party.GetMember(actorId);
		if (member == null)
		{
			return null;
		}
		if (!member.IsActive)
		{
			return null;
		}
		return MonoSingleton<EntityManager>.Instance.GetOrCreateActor(member.ID);
	}

	/// <summary>
	/// Builds a new list on each call, with one actor per member in Party order and actors created
	/// as needed.
	/// </summary>
	public List<Actor> GetAllPartyActors()
	{
		List<Actor> actors = new List<Actor>();
		foreach (PartyMember member in m_party.GetAll())
		{
			actors.Add(MonoSingleton<EntityManager>.Instance.GetOrCreateActor(member.ID));
		}
		return actors;
	}

	public List<PartyMember> GetAllPartyMembers()
	{
		return m_party.GetAll();
	}

	public List<Actor> GetActivePartyActors()
	{
		List<Actor> actors = new List<Actor>();
		foreach (PartyMember active in m_party.GetActives())
		{
			actors.Add(MonoSingleton<EntityManager>.Instance.GetOrCreateActor(active.ID));
		}
		return actors;
	}

	public List<PartyMember> GetActivePartyMembers()
	{
		return m_party.GetActives();
	}

	public bool PartyActorExist(string actorId)
	{
		return m_party.Exist(actorId);
	}

	public bool PartyActorExist(ActorData actor)
	{
		return m_party.Exist(actor.ID);
	}
}
