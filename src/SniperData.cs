/*
 * Sniper settings asset that holds m_breathDificulty; its ID is the asset name, and setting ID
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Sniper/SniperData")]
public class SniperData : ScriptableObject, IIdentifiable
{
	[SerializeField]
	[FormerlySerializedAs("m_breathDificulty")]
	private float m_breathDificulty;

	public string ID
	{
		get
		{
			return base.name;
		}
		set
		{
		}
	}
}
