using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the configured manager prefabs as its own children, then loads saved volume settings.
/// </summary>
public class ManagersLoader : MonoSingleton<ManagersLoader>
{
    [SerializeField]
    private List<MonoBehaviour> m_managerList;
    public List<MonoBehaviour> ManagerList
    {
        get { return m_managerList; }
        set { m_managerList = value; }
    }

    protected override void Init()
    {
        base.Init();
        // Placed at the origin so the managers parented to it share a neutral position.
        gameObject.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Loads every single manager on the manager list that was filled on Play mode. In case no manager list has been setup
    /// go to "Assets/Resources/ManagersLoader", instanciate the prefab and fill the ManagerList with every single manager
    /// you wish to load in the game besides the ManagerLoader, the other singleton managers that we create to reset values 
    /// and prepare data for the first game scene, in our project this pass is called the "Loader" scene
    /// </summary>
    public void LoadManagers()
    {
        foreach (MonoBehaviour manager in m_managerList)
        {
            var instanceManager = Instantiate(manager);
            instanceManager.transform.SetParent(transform);
        }

		// Volume settings load after every manager is instantiated, which lets them reach the
		// managers that were just created.
		PlayerSettingsKeys.LoadBGMVolumeSettings ();
		PlayerSettingsKeys.LoadSEVolumeSettings ();
    }
}
