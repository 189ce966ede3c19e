using UnityEngine;

/// <summary>
/// Pairs a prefab with a string key; an entry of PrefabDatabase, looked up by that key.
/// </summary>
[System.Serializable]
public class PrefabObject
{
	[SerializeField]
	private string m_prefabID;

	[SerializeField]
	private GameObject m_prefab;

	public string Key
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
