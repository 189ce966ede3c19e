/*
 * Base for a tree of UI views: each view registers its serialized navigation elements and child
 * views, sets up its children with itself as parent, and passes messages, refreshes, show and hide
 * calls and back presses along the tree. Elements are held in lists and in an ID-keyed dictionary
 * that must stay in step. Runtime-added elements are tracked apart so they can be destroyed and
 * rebuilt while the selected position is kept. A portal callback lets one view open another by
 * ViewType and receive replies. Setup must run first, since it creates the collections every other
 * member reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseView : MonoBehaviour
{
    /// <summary>
    /// When set, Show and Hide return at once, so this view never changes UI input state or
    /// refreshes its scroll handler.
    /// </summary>
    [SerializeField] private bool m_isNonInteractableView;
    [SerializeField] private List<UINavElement> m_navElements;
    /// <summary>
    /// Elements added through AddRuntimeNavElement; only these are destroyed by
    /// DestroyRuntimeNavElements and used for index-based selection.
    /// </summary>
    private List<UINavElement> m_runtimeNavElements;
    [SerializeField] private List<BaseView> m_children;

    private Dictionary<ViewType, BaseView> m_childrenDic;
    /// <summary>
    /// Lookup by ID across both serialized and runtime elements; IDs must be unique, because
    /// Dictionary.Add in InnerSetup throws on a repeated ID.
    /// </summary>
    private Dictionary<string, UINavElement> m_navElementsDic;
    private BaseView m_parentView;
    /// <summary>
    /// Set from outside through UNSAFE__SetLastSelectedNavElement and read back to restore the
    /// selection after a rebuild or revisit.
    /// </summary>
    private UINavElement m_lastSelectedNavElement;
    private UINavElement m_currentSelectedNavElement;
    /// <summary>
    /// Holds a callback only on a view opened as a portal target; IsPortalActive reports whether
    /// one is held.
    /// </summary>
    private System.Action<string, Dictionary<string, object>> m_portalCallback;
    private ViewScrollHandler m_viewScrollHandler;

    public abstract ViewType ViewType { get; }

    public abstract void Prepare();
    public abstract void Refresh();
    public abstract void HandleNavElementMessage(Dictionary<string, object> navElementState);
    public abstract void OnNavElementVisited(Dictionary<string, object> navElementState);

    protected bool HasRuntimeNavElements => m_runtimeNavElements.Count > 0;
    protected bool IsPortalActive => (m_portalCallback != null);
    /// <summary>
    /// Builds a new dictionary on each read, so a caller can fill it without affecting any other
    /// caller.
    /// </summary>
    protected Dictionary<string, object> EmptyMessage => new Dictionary<string, object>();

    private void SetPortalCallback(System.Action<string, Dictionary<string, object>> portalCallback)
    {
        m_portalCallback = portalCallback;
    }

    protected void ExecutePortalCallback(string message, Dictionary<string, object> messageData)
    {
        m_portalCallback.SafeInvoke(message, messageData);
    }

    protected void DestroyPortalCallback()
    {
        m_portalCallback = null;
    }

    /// <summary>
    /// Rebuilds the lookup state from the serialized lists and resets selection and portal state,
    /// then calls Setup on each child with this view as parent, so one Setup call on the root sets
    /// up the whole subtree. Two children with the same ViewType make Dictionary.Add throw.
    /// </summary>
    private void InnerSetup(BaseView parentView)
    {
        m_runtimeNavElements = new List<UINavElement>();
        m_navElementsDic = new Dictionary<string, UINavElement>();
        m_portalCallback = null;

        foreach (UINavElement navElement in m_navElements)
        {
            navElement.Setup(this);
            m_navElementsDic.Add(navElement.ID, navElement);
        }

        m_parentView = parentView;
        m_childrenDic = new Dictionary<ViewType, BaseView>();
        foreach (BaseView child in m_children)
        {
            m_childrenDic.Add(child.ViewType, child);
            child.Setup(this);
        }

        m_lastSelectedNavElement = null;

        // The scroll handler is optional; every use in this class checks it for null first.
        m_viewScrollHandler = GetComponent<ViewScrollHandler>();
        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.Setup();
        }
    }

    /// <summary>
    /// Each runtime element is removed from the ID lookup and any selection field pointing at it is
    /// cleared before its GameObject is destroyed immediately, so no field keeps a reference to a
    /// destroyed element.
    /// </summary>
    protected void DestroyRuntimeNavElements()
    {
        foreach (UINavElement navElement in m_runtimeNavElements)
        {
            if (m_navElementsDic.ContainsKey(navElement.ID))
            {
                m_navElementsDic.Remove(navElement.ID);
            }

            if (navElement == m_lastSelectedNavElement)
            {
                m_lastSelectedNavElement = null;
            }

            if (navElement == m_currentSelectedNavElement)
            {
                m_currentSelectedNavElement = null;
            }

            GameObject.DestroyImmediate(navElement.gameObject);
        }

        m_runtimeNavElements.Clear();
    }

    protected void ApplyNavigationOverrideToRuntimeNavElements(
        System.Action<UINavElement, int, List<UINavElement>> navigationSetupFn)
    {
        ApplyNavigationOverride(navigationSetupFn, m_runtimeNavElements);
    }

    protected void UNSAFE_ApplyNavigationOverrideToNonRuntimeNavElements(
        System.Action<UINavElement, int, List<UINavElement>> navigationSetupFn)
    {
        ApplyNavigationOverride(navigationSetupFn, m_navElements);
    }

    /// <summary>
    /// Calls navigationSetupFn with each element, its position and the whole list, so element i can
    /// link to its neighbours at i-1 and i+1; the scroll content is refreshed afterwards.
    /// </summary>
    private void ApplyNavigationOverride(System.Action<UINavElement, int, List<UINavElement>> navigationSetupFn,
        List<UINavElement> targetElements)
    {
        // An empty list also skips the scroll refresh.
        if (targetElements.Count < 1)
        {
            return;
        }

        var index = 0;
        foreach (UINavElement navElement in targetElements)
        {
            navigationSetupFn(navElement, index, targetElements);
            index++;
        }

        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.RefreshContent();
        }
    }

    /// <summary>
    /// An element whose ID is already registered, serialized or runtime, is ignored and is not set
    /// up.
    /// </summary>
    protected void AddRuntimeNavElement(UINavElement navElement)
    {
        if (m_navElementsDic.ContainsKey(navElement.ID) == false)
        {
            navElement.Setup(this);
            m_runtimeNavElements.Add(navElement);
            m_navElementsDic.Add(navElement.ID, navElement);
        }
    }

    public virtual void Setup(BaseView parentView = null)
    {
        InnerSetup(parentView);
    }

    /// <summary>
    /// Back presses bubble up the parent chain carrying the original view; the parent call uses the
    /// default flag, so propagation reaches the root unless an override stops it.
    /// </summary>
    public virtual void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        if (m_parentView != null && stopPropagation == false)
        {
            m_parentView.OnBackPressed(view);
        }
    }

    public virtual void Show()
    {
        if (m_isNonInteractableView)
        {
            return;
        }

        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.RefreshContent();
        }

        InputManager.Instance.SetInputEnabled(EInputType.UI, true, true);
    }

    public virtual void Hide()
    {
        if (m_isNonInteractableView)
        {
            return;
        }

        InputManager.Instance.SetInputEnabled(EInputType.UI, false, false);
        InputManager.Instance.RestoreGuardedInputState();
    }

    /// <summary>
    /// By default a message is forwarded to every child. SendMessageToChild and SendMessageToParent
    /// pass stopPropagation true, so a direct message stops at its target unless an override
    /// forwards it.
    /// </summary>
    public virtual void HandleMessage(string message, Dictionary<string, object> messageData,
        bool stopPropagation = false)
    {
        if (stopPropagation == true)
        {
            return;
        }

        foreach (BaseView child in m_children)
        {
            child.HandleMessage(message, messageData);
        }
    }

    protected void CloseChildren()
    {
        foreach (BaseView child in m_children)
        {
            child.Hide();
        }
    }

    /// <summary>
    /// Unknown types are ignored; Prepare runs before Show so the child can fill its content first.
    /// </summary>
    protected void ShowChild(ViewType type)
    {
        if (m_childrenDic.ContainsKey(type))
        {
            BaseView child = m_childrenDic[type];
            child.Prepare();
            child.Show();
        }
    }

    protected void HideChild(ViewType type)
    {
        if (m_childrenDic.ContainsKey(type))
        {
            BaseView child = m_childrenDic[type];
            child.Hide();
        }
    }

    /// <summary>
    /// Shows a sibling through the parent's ShowChild; passing this view's own type shows this
    /// view.
    /// </summary>
    protected void ShowNeighbor(ViewType type)
    {
        if (m_parentView != null)
        {
            m_parentView.ShowChild(type);
        }
    }

    /// <summary>
    /// Searches for the target by climbing the tree: at each level, siblings of the target type are
    /// opened, then the search repeats from the parent. For example, from view C under parent P
    /// with a sibling S of the target type, S is opened, then P is checked and P's siblings
    /// searched. An opened view gets the callback, is prepared and shown, then receives the
    /// message. The climb continues to the root after a match, and deeper descendants are never
    /// searched.
    /// </summary>
    private void OpenPortal(BaseView source, ViewType target, string message, Dictionary<string, object> messageData,
        System.Action<string, Dictionary<string, object>> portalCallback)
    {
        if (source.ViewType == target)
        {
            source.SetPortalCallback(portalCallback);
            source.Prepare();
            source.Show();
            source.HandleMessage(message, messageData);
        }
        else
        {
            if (source.m_parentView != null)
            {
                foreach (BaseView neighbor in source.m_parentView.m_children)
                {
                    // Skips every sibling sharing the source's type, which includes the source
                    // itself.
                    if (neighbor.ViewType == source.ViewType)
                    {
                        continue;
                    }

                    if (neighbor.ViewType == target)
                    {
                        OpenPortal(neighbor, target, message, messageData, portalCallback);
                    }
                }

                OpenPortal(source.m_parentView, target, message, messageData, portalCallback);
            }
        }
    }

    protected void OpenPortal(ViewType target, string message, Dictionary<string, object> messageData,
        System.Action<string, Dictionary<string, object>> portalCallback)
    {
        OpenPortal(this, target, message, messageData, portalCallback);
    }

    protected void BroadcastMessageToChildren(string message, Dictionary<string, object> messageData)
    {
        foreach (BaseView child in m_children)
        {
            child.HandleMessage(message, messageData);
        }
    }

    /// <summary>
    /// Sends to every sibling except this view, with default propagation so each sibling's subtree
    /// also receives it.
    /// </summary>
    protected void BroadcastMessageToNeighbors(string message, Dictionary<string, object> messageData)
    {
        if (m_parentView == null)
        {
            return;
        }

        foreach (BaseView neighbor in m_parentView.m_children)
        {
            if (neighbor != this)
            {
                neighbor.HandleMessage(message, messageData);
            }
        }
    }

    /// <summary>
    /// Every child of the given type receives the message, with stopPropagation set so the base
    /// HandleMessage forwards it no further.
    /// </summary>
    protected void SendMessageToChild(ViewType target, string message, Dictionary<string, object> messageData)
    {
        foreach (BaseView child in m_children)
        {
            if (child.ViewType == target)
            {
                child.HandleMessage(message, messageData, true);
            }
        }
    }

    protected void SendMessageToParent(string message, Dictionary<string, object> messageData)
    {
        if (m_parentView != null)
        {
            m_parentView.HandleMessage(message, messageData, true);
        }
    }

    protected UINavElement AccessNavElement(string id)
    {
        if (m_navElementsDic.ContainsKey(id))
        {
            return m_navElementsDic[id];
        }

        return null;
    }

    protected void RefreshParentView()
    {
        if (m_parentView != null)
        {
            m_parentView.Refresh();
        }
    }

    protected void RefreshChildrenViews()
    {
        foreach (BaseView child in m_children)
        {
            child.Refresh();
        }
    }

    /// <summary>
    /// Keeps the selection at the same position across a rebuild: the index of the last selected
    /// runtime element is read before resetFn runs, and the element now at that index is selected
    /// afterwards. For example, with element 3 selected and a rebuild leaving 2 elements, index 3
    /// is out of range, so the first runtime element is selected. The scroll handler is then
    /// refreshed with that index.
    /// </summary>
    protected void ResetElementsListAndSetSameSelection(System.Action resetFn)
    {
        var currentIndex = GetRuntimeNavElementSelectedIndex();
        resetFn.SafeInvoke();
        SetNavigationActiveOnIndexOrDefault(currentIndex);

        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.RefreshContent(currentIndex);
        }
    }

    protected void ApplyFnToAllRuntimeNavElements(System.Action<UINavElement> action)
    {
        foreach (UINavElement navElement in m_runtimeNavElements)
        {
            action.SafeInvoke(navElement);
        }
    }

    /// <summary>
    /// Returns 0 both when nothing was selected and when the last selection is not a runtime
    /// element, so these cases look the same as the first element.
    /// </summary>
    private int GetRuntimeNavElementSelectedIndex()
    {
        if (m_lastSelectedNavElement == null)
        {
            return 0;
        }

        for (int i = 0, size = m_runtimeNavElements.Count; i < size; i++)
        {
            if (m_runtimeNavElements[i] == m_lastSelectedNavElement)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// An index past the end falls back to the first runtime element; with no runtime elements
    /// nothing is selected.
    /// </summary>
    private void SetNavigationActiveOnIndexOrDefault(int index)
    {
        if (m_runtimeNavElements.Count <= index)
        {
            SetNavigationDefaultOnRuntimeElement();
            return;
        }

        UINavElement target = null;
        for (int i = 0, size = m_runtimeNavElements.Count; i < size; i++)
        {
            if (i == index)
            {
                target = m_runtimeNavElements[i];
                break;
            }
        }

        if (target != null)
        {
            SetNavigationActiveOnTarget(target);
        }
        else
        {
            SetNavigationDefaultOnRuntimeElement();
        }
    }

    /// <summary>
    /// Does nothing when no elements are registered or no element was last selected.
    /// </summary>
    protected void SetNavigationLastVisited()
    {
        if (m_navElementsDic.Count < 1 || m_lastSelectedNavElement == null)
        {
            return;
        }

        SetNavigationActiveOnTarget(m_lastSelectedNavElement);
    }

    /// <summary>
    /// Selects the first serialized element, not the first runtime one.
    /// </summary>
    protected void SetNavigationDefault()
    {
        if (m_navElements.Count < 1)
        {
            return;
        }

        SetNavigationActiveOnTarget(m_navElements[0]);
    }

    protected void SetNavigationDefaultOnRuntimeElement()
    {
        if (m_runtimeNavElements.Count < 1)
        {
            return;
        }

        SetNavigationActiveOnTarget(m_runtimeNavElements[0]);
    }

    protected void SetNavigationActiveOnTarget(string targetId)
    {
        if (m_navElementsDic.ContainsKey(targetId))
        {
            UINavElement target = m_navElementsDic[targetId];
            SetNavigationActiveOnTarget(target);
        }
    }

    /// <summary>
    /// Gives a position among runtime elements only; a serialized ID, an ID not among runtime
    /// elements and an unknown ID all return 0, the same as the first runtime element.
    /// </summary>
    protected int GetNavElementIndex(string targetId)
    {
        if (m_navElementsDic.ContainsKey(targetId))
        {
            int index = 0;
            foreach (UINavElement current in m_runtimeNavElements)
            {
                if (current.ID.Equals(targetId))
                {
                    return index;
                }

                index++;
            }
        }

        return 0;
    }

    /// <summary>
    /// Selection is applied by calling the element's pointer-enter handler with no event data; only
    /// the current selection is recorded here, not the last one.
    /// </summary>
    private void SetNavigationActiveOnTarget(UINavElement target)
    {
        target.OnPointerEnter(null);
        m_currentSelectedNavElement = target;
    }

    /// <summary>
    /// The only way the last selection is set to an element; nothing here checks that the element
    /// belongs to this view.
    /// </summary>
    public void UNSAFE__SetLastSelectedNavElement(UINavElement element)
    {
        m_lastSelectedNavElement = element;
    }

    public void UNSAFE__SetCurrentSelectedNavElement(UINavElement element)
    {
        m_currentSelectedNavElement = element;
    }

    public void UNSAFE_TryScrollView(AxisEventData axisEventData)
    {
        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.Move(axisEventData);
        }
    }
    
    public void UNSAFE_TryRefreshScrollView()
    {
        if (m_viewScrollHandler != null)
        {
            m_viewScrollHandler.RefreshContent();
        }
    }

    protected UINavElement UNSAFE__GetLastSelectedNavElement()
    {
        return m_lastSelectedNavElement;
    }

    protected UINavElement UNSAFE__GetCurrentSelectedNavElement()
    {
        return m_currentSelectedNavElement;
    }
}
