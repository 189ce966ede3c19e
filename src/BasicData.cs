/*
 * A ScriptableObject asset that configures a basic entity: its world grid prefab, world portrait
 * and collision flag. The Basic wrapper reads these through the prefab getter overrides.
 */
using UnityEngine;

/// <summary>
/// Customizing stuff
/// </summary>
[CreateAssetMenu(menuName = "Sybevik/Data/Basics/Basic Data")]
[System.Serializable]
public class BasicData : AnyData
{
    // World Prefab
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("m_worldPrefab")]
	protected GridBehaviour m_worldPrefab;
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("m_portraitWorld")]
    private AnimatedPortrait m_portraitWorld;

    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("m_isCollidable")]
	private bool m_isCollidable;    

    /// <summary>
    /// Placeholder id, name and description for a newly created asset, before any inspector values
    /// are set.
    /// </summary>
    public BasicData() {
    	m_id = "default basic id"; 
    	m_name = "default name";
    	m_description = "default description";
	}

    public bool IsCollidable {
        get { return m_isCollidable; }
    }

    public override GridBehaviour GetGridBehaviourPrefab() {
        return m_worldPrefab;
    }

    public override AnimatedPortrait GetWorldPortraitPrefab() {
        return m_portraitWorld;
    }
}
