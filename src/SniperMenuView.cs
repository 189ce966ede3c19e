using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sniper HUD: bullets left, one target mark per enemy (crossed out as they fall), the remaining
/// time and the breath-focus bar. Not interactable, so showing it leaves the sniper input alone.
/// </summary>
public class SniperMenuView : BaseView
{
    [SerializeField] private UIBulletPanel m_bulletPanel;
    [SerializeField] private RectTransform m_targetContainer;
    [SerializeField] private UITargetWidget m_targetPrefab;
    [SerializeField] private TextMeshProUGUI m_remainingTimeText;
    [SerializeField] private GameObject m_breathBar;
    [SerializeField] private Image m_breathFocusFill;

    private List<UITargetWidget> m_targetWidgets = new List<UITargetWidget>();
    /// <summary>
    /// The state whose kills the target marks follow; kept so ClearBullets can unsubscribe.
    /// </summary>
    private SniperState m_sniperState;

    public override ViewType ViewType => ViewType.SniperMenu;

    /// <summary>
    /// Runs from SniperState.OnEnter, when the sniper state is already the current one.
    /// </summary>
    public void ShowSniperMenu(int bulletQuantity, int enemiesQuantity, bool timeEnabled)
    {
        ClearBullets();
        m_bulletPanel.InitializeBullets(bulletQuantity);
        for (int i = 0; i < enemiesQuantity; i++)
        {
            UITargetWidget target = Instantiate(m_targetPrefab);
            target.transform.SetParent(m_targetContainer);
            target.transform.localScale = Vector3.one;
            target.SetTargetAvailable(true);
            m_targetWidgets.Add(target);
        }

        m_sniperState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<SniperState>();
        m_sniperState.OnActorKilledCallBack += OnActorKilled;
        m_remainingTimeText.gameObject.SetActive(timeEnabled);

        Prepare();
        Show();
    }

    public void ClearBullets()
    {
        m_bulletPanel.ClearPanel();
        m_targetContainer.DestroyAllChildren();
        m_targetWidgets.Clear();
        if (m_sniperState != null)
        {
            m_sniperState.OnActorKilledCallBack -= OnActorKilled;
            m_sniperState = null;
        }
    }

    /// <summary>
    /// Shown as minutes and seconds, rounded up so the last second reads 00:01 until it is over.
    /// </summary>
    public void RefreshRemainingTime(float timeInSeconds)
    {
        int seconds = Mathf.CeilToInt(Mathf.Max(0f, timeInSeconds));
        m_remainingTimeText.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    public void SetBreathActive(bool active)
    {
        m_breathBar.SetActive(active);
    }

    /// <summary>
    /// Focus runs from 0 to 100.
    /// </summary>
    public void SetBreathFocusValue(float focus)
    {
        m_breathFocusFill.fillAmount = focus / 100f;
    }

    /// <summary>
    /// With 3 marks and 1 enemy left, marks 0 and 1 are crossed out and mark 2 stays.
    /// </summary>
    private void OnActorKilled(Actor actor, int remainingEnemies)
    {
        for (int i = 0; i < m_targetWidgets.Count; i++)
        {
            m_targetWidgets[i].SetTargetAvailable(i >= m_targetWidgets.Count - remainingEnemies);
        }
    }

    public override void Prepare()
    {
        SetBreathActive(false);
    }

    public override void Refresh()
    {
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }
}
