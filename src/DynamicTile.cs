/*
 * Sets the sorting order of every SpriteRenderer under this object, including inactive children,
 * to a Y-based value. SetLayerOrder also records that value as the baseline, UpdateLayerOrder
 * changes the order temporarily, and ResetSortingOrder restores the baseline.
 */
using UnityEngine;
using UnityEngine.U2D;

public class DynamicTile : MonoBehaviour
{
    int m_initialSortingOrder;

    SpriteRenderer[] m_renderers;

    void GetRenderers()
    {
        // Renderers are gathered once, on first use, so children added afterwards are not
        // included.
        if (m_renderers == null)
        {
            m_renderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
        }
    }

    public void UpdateLayerOrder(int positionY)
    {
        SetLayerOrder(positionY, false);
    }

    public void SetLayerOrder(int positionY, bool setInitialSortingOrder = true)
    {
        GetRenderers();

        foreach (SpriteRenderer renderer in m_renderers)
        {
            renderer.sortingOrder = positionY;

            if (setInitialSortingOrder)
            {
                m_initialSortingOrder = positionY;
            }
        }
    }

    public void ResetSortingOrder()
    {
        GetRenderers();

        foreach (SpriteRenderer renderer in m_renderers)
        {
            renderer.sortingOrder = m_initialSortingOrder;
        }
    }
}
