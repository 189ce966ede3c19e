using UnityEngine;

/// <summary>
/// Base cinematic data created as an asset and used to spawn Cinematic prefabs
/// </summary>
[CreateAssetMenu(menuName = "Sybevik/Data/Cinematic Data")]
public class CinematicData : ScriptableObject
{
    /// <summary>
    /// The prefab spawned for this cinematic.
    /// </summary>
    public Cinematic m_cinematicPrefab;
}
