using UnityEngine;

/// <summary>
/// Base of the scene managers: the one live instance of T, stored when it wakes. Instance is null
/// while none exists; it is never created on demand.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get { return m_instance; }
    }

    private void Awake()
    {
        m_instance = this as T;
        Init();
    }

    /// <summary>
    /// Runs once from Awake, right after Instance is set; overrides call base.Init().
    /// </summary>
    protected virtual void Init()
    {
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
