/*
 * Serialized list of actors kept across the game; adding an actor sets IsPersistent, which
 * PartyMembers checks before adding it again.
 */
using FullSerializer;
using System;
using System.Collections.Generic;

[System.Serializable]
public class PersistentActors
{
	[fsProperty]
	private List<Actor> m_persistentActors;

	public PersistentActors()
	{
		m_persistentActors = new List<Actor>();
	}

	public void AddPersistentActor(Actor actor)
	{
		m_persistentActors.Add(actor);
		actor.IsPersistent = true;
	}

	/// <summary>
	/// Takes the actor out of the list but leaves its IsPersistent flag true.
	/// </summary>
	public void RemovePersistentActor(Actor actor)
	{
		if (m_persistentActors.Exists((Actor x) => x.Equals(actor)))
		{
			m_persistentActors.Remove(actor);
		}
	}

	/// <summary>
	/// Returns the first actor whose ID equals actorId, or null.
	/// </summary>
	public Actor GetPersistentActor(string actorId)
	{
		return m_persistentActors.Find((Actor x) => x.ID.Equals(actorId));
	}

	public List<Actor> GetAllPersistentActors()
	{
		return m_persistentActors;
	}
}
