/*
 * Shows or hides an animated alert marker depending on how close it is to the tile reported by
 * LevelManager's OnTileEnter event. Initialize sets the range, subscribes to that event and
 * reparents the marker under the current tile map's prefabs container; when given a tile, it also
 * moves onto that tile and checks it at once. After SetCheckActive(false), every later check hides
 * the marker. Unsubscribe or destruction removes the handler again.
 */
using UnityEngine;

public class GridAlert : MonoBehaviour
{
    private Animator m_animator;
    private bool m_isCheckActive;
    private float m_minDistance = 128f;
    /// <summary>
    /// This starts true, so the first out-of-range check hides the marker, while an in-range one
    /// leaves it shown without firing ShowAlert again.
    /// </summary>
    private bool m_isShowing = true;
    
    public void Initialize(Tile tile, float detectionDistance)
    {
        m_minDistance = detectionDistance;

        m_isCheckActive = true;

        MonoSingleton<LevelManager>.Instance.OnTileEnter += TileChanged;

        m_animator = GetComponent<Animator>();

        Transform prefabsContainer = MonoSingleton<LevelManager>.Instance.CurrentTileMap.PrefabsContainer.transform;
        gameObject.transform.SetParent(prefabsContainer);
        
        if(tile != null)
        {
            transform.position = tile.WorldPosition;
        
            TileChanged(tile);
        }
    }

    public void SetDetectionDistance(float detectionDistance)
    {
        m_minDistance = detectionDistance;
    }

    public void SetCheckActive(bool isCheckActive)
    {
        m_isCheckActive = isCheckActive;
    }

    public void Unsubscribe()
    {
        MonoSingleton<LevelManager>.Instance.OnTileEnter -= TileChanged;
    }

    private void TileChanged(Tile tile)
    {
        // The comparison is strict. With a range of 128, a tile 127.9 away shows the alert and one
        // exactly 128 away hides it. Without an Animator, neither branch changes anything.
        if (Vector3.Distance(tile.WorldPosition, transform.position) < m_minDistance && m_isCheckActive)
        {
            if (!m_isShowing && m_animator)
            {
                gameObject.SetActive(true);
                m_animator.SetTrigger("ShowAlert");
                m_isShowing = true;
            }
        }
        else
        {
            if (m_isShowing && m_animator)
            {
                gameObject.SetActive(false);
                if (m_animator.isInitialized)
                {
                    m_animator.SetTrigger("HideAlert");
                }

                m_isShowing = false;
            }
        }
    }

    private void OnDestroy()
    {
        if(MonoSingleton<LevelManager>.Instance != null)
            MonoSingleton<LevelManager>.Instance.OnTileEnter -= TileChanged;
    }
}
