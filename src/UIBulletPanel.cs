/*
 * Builds a row of bullet icons and a row of enemy icons from prefabs, and keeps the bullet icons
 * in step with the current SniperState's bullet count. Each Initialize call starts a new list and
 * subscribes OnBulletChange to that state, so a SniperState must be the current game state when it
 * runs. All icons are parented to the panel's own transform, and ClearPanel destroys every child
 * of it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBulletPanel : MonoBehaviour
{
    [SerializeField] private RectTransform m_bulletContainer;
    [SerializeField] private UIBulletWidget m_bulletPrefab;
    [SerializeField] private RectTransform m_enemyContainer;
    [SerializeField] private UIBulletWidget m_enemyPrefab;

    public List<UIBulletWidget> m_bulletWidgets = new List<UIBulletWidget>();
    public List<UIBulletWidget> m_enemyWidgets = new List<UIBulletWidget>();
    
    public void InitializeBullets(int bulletQuantity)
    {
        m_bulletWidgets = new List<UIBulletWidget>();
        // Unsubscribes first, so the current SniperState holds one handler however often this runs.
        MonoSingleton<GameStateManager>.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack -= OnBulletChange;
        MonoSingleton<GameStateManager>.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack += OnBulletChange;
        for (int i = 0; i < bulletQuantity; i++)
        {
            var bulletWidget = Instantiate(m_bulletPrefab);
            bulletWidget.transform.SetParent(this.transform);
            bulletWidget.transform.localScale = Vector3.one;
            bulletWidget.SetBulletAvailable(true);
            
            m_bulletWidgets.Add(bulletWidget);
        }
    }
    
    public void InitializeEnemies(int initialEnemies)
    {
        // Enemy icons use the bullet widget type and start as available; OnBulletChange updates
        // only the bullet list.
        m_enemyWidgets = new List<UIBulletWidget>();
        MonoSingleton<GameStateManager>.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack -= OnBulletChange;
        MonoSingleton<GameStateManager>.Instance.GetCurrentState<SniperState>().OnBulletQuantityChangedCallBack += OnBulletChange;
        for (int i = 0; i < initialEnemies; i++)
        {
            var bulletWidget = Instantiate(m_enemyPrefab);
            bulletWidget.transform.SetParent(this.transform);
            bulletWidget.transform.localScale = Vector3.one;
            bulletWidget.SetBulletAvailable(true);
            
            m_enemyWidgets.Add(bulletWidget);
        }
    }
    
    /// <summary>
    /// The widget lists are not emptied here; the next Initialize call replaces them.
    /// </summary>
    public void ClearPanel()
    {
        transform.DestroyAllChildren();
    }
    
    /// <summary>
    /// Marks the first `bullets` icons available and the rest spent: with 5 icons and 3 bullets,
    /// indices 0 to 2 are available and 3 to 4 are not. A count above the icon count marks every
    /// icon available.
    /// </summary>
    private void OnBulletChange(int bullets)
    {
        for (int i = 0; i < m_bulletWidgets.Count; i++)
        {
            if (bullets > i)
            {
                m_bulletWidgets[i].SetBulletAvailable(true);
            }
            else
            {
                m_bulletWidgets[i].SetBulletAvailable(false);
            }
        }
    }
}
