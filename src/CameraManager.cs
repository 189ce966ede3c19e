/*
 * Wraps the inspector-assigned ProCamera2D world camera, reading and writing the orthographic size
 * of its Camera component and projecting world points to the screen. Initialize activates the
 * camera's GameObject, and CinematicsManager.Init calls it.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Handles all the available cameras in the game
/// The references should be set in the inspector
/// </summary>
public class CameraManager : MonoSingleton<CameraManager>
{
    [SerializeField]
    private ProCamera2D m_worldCamera;

    private bool m_camerasInitialized = false;
    #region Properties

    public ProCamera2D WorldCamera { get { return m_worldCamera; } }

    #endregion

    #region Public methods

    protected override void Init()
    {
        base.Init();
    }

    private void Start()
    {
        if(!m_camerasInitialized)
        {
            m_camerasInitialized = true;
        }
    }

    public float GetOrthographicSize()
    {
        // GetComponent runs on each call and needs a Camera on the same GameObject as
        // m_worldCamera.
        return m_worldCamera.GetComponent<Camera>().orthographicSize;
    }

    public void SetCameraSize(float size)
    {
        m_worldCamera.GetComponent<Camera>().orthographicSize = size;
    }

    public void Initialize()
    {
        m_worldCamera.gameObject.SetActive(true);
    }

    public Vector3 GetWorldToScreenPoint(Vector3 point)
    {
        // The result is in screen pixels, with z holding the distance from the camera in world
        // units.
        return m_worldCamera.GetComponent<Camera>().WorldToScreenPoint(point);
    }
    #endregion
}
