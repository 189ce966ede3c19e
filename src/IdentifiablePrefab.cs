using UnityEngine;

/// <summary>
/// Pairs a prefab with a string key so it can be looked up by ID.
/// </summary>
[System.Serializable]
public class IdentifiablePrefab
{
	[SerializeField]
	private string m_prefabID;

	[SerializeField]
	private GameObject m_prefab;

	public string PrefabID
	{
		get
		{
			return m_prefabID;
		}
		set
		{
			m_prefabID = value;
		}
	}

	public GameObject Prefab
	{
		get
		{
			return m_prefab;
		}
		set
		{
			m_prefab = value;
		}
	}
}
