using System.Collections.Generic;
using UnityEngine;

public class PrefabDatabase : MonoSingleton<PrefabDatabase>
{
	[SerializeField]
    List<PrefabObject> m_prefabs;
	Dictionary<string, GameObject> m_prefabsDictionary;

	/// <summary>
	/// Add throws on a duplicate key, so every PrefabObject key in the list must be unique.
	/// </summary>
	protected override void Init()
	{
		m_prefabsDictionary = new Dictionary<string, GameObject>();
		foreach(PrefabObject prefab in m_prefabs)
		{
			m_prefabsDictionary.Add(prefab.Key, prefab.Prefab);
		}
	}

	/// <summary>
	/// Tries to get a prefab from it's key
	/// </summary>
	/// <param name="key">Prefab key</param>
	/// <returns>Prefab of interest</returns>
	public GameObject TryGetPrefab(string key)
	{
		// Unknown keys return null instead of throwing.
		GameObject result;
		if(m_prefabsDictionary.TryGetValue(key, out result))
		{
			return result;
		}

		return null;
	}
}
