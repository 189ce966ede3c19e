using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the UI root Canvas and owns the tree of views: it sets up each root view with no
/// parent (which sets up the whole tree), finds views by ViewType, shows and hides them, and
/// forwards dialogue, popup, save/load and sniper-HUD requests to their views.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// The tops of the view tree; every other view hangs below one of them, in the hierarchy too.
    /// </summary>
    [SerializeField] private List<BaseView> m_rootViews;
    [SerializeField] private GenericPopup m_genericPopup;

    protected override void Init()
    {
        base.Init();
        foreach (BaseView view in m_rootViews)
        {
            view.Setup(null);
        }
    }

    public T GetView<T>(ViewType viewType) where T : BaseView
    {
        return FindView(viewType) as T;
    }

    public void ShowView(ViewType viewType)
    {
        BaseView view = FindView(viewType);
        if (view != null)
        {
            view.Prepare();
            view.Show();
        }
    }

    public void HideView(ViewType viewType)
    {
        BaseView view = FindView(viewType);
        if (view != null)
        {
            view.Hide();
        }
    }

    /// <summary>
    /// The root view takes the message first and passes it down through its children.
    /// </summary>
    public void BroadcastMessageFromRoot(ViewType root, string message, Dictionary<string, object> messageData)
    {
        BaseView view = FindView(root);
        if (view != null)
        {
            view.HandleMessage(message, messageData);
        }
    }

    public void ShowDialogue(EDialogueShowMode showMode, MessageData message, List<OptionField> options,
        Action<string> onDialogueFinished, bool showMessageDecoded, Sprite customBackground, bool showOverFade)
    {
        GetView<DialogueView>(ViewType.Dialogues).ShowDialogue(showMode, message, options, onDialogueFinished,
            showMessageDecoded, customBackground, showOverFade);
    }

    /// <summary>
    /// A separate overload rather than optional parameters, so the last argument stays
    /// showOverFade: the message shows as written, over the default background.
    /// </summary>
    public void ShowDialogue(EDialogueShowMode showMode, MessageData message, List<OptionField> options,
        Action<string> onDialogueFinished, bool showOverFade)
    {
        ShowDialogue(showMode, message, options, onDialogueFinished, true, null, showOverFade);
    }

    public void ShowSaveLoadMenu(SaveLoadMenuView.EWindowMode mode)
    {
        GetView<SaveLoadMenuView>(ViewType.SaveLoadMenu).ShowSaveLoadMenu(mode);
    }

    public void ShowPopup(string title, string message)
    {
        m_genericPopup.ShowPopup(title, message);
    }

    public void ShowSniperMenu(int bulletQuantity, int enemiesQuantity, bool timeEnabled)
    {
        GetView<SniperMenuView>(ViewType.SniperMenu).ShowSniperMenu(bulletQuantity, enemiesQuantity, timeEnabled);
    }

    /// <summary>
    /// Breadth first from the root views, so the shallowest view of a type wins: a root view comes
    /// before a nested one of the same type (SettingsMenu sits under both the title and the pause
    /// menu).
    /// </summary>
    private BaseView FindView(ViewType viewType)
    {
        Queue<Transform> queue = new Queue<Transform>();
        foreach (BaseView root in m_rootViews)
        {
            queue.Enqueue(root.transform);
        }

        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            BaseView view = current.GetComponent<BaseView>();
            if (view != null && view.ViewType == viewType)
            {
                return view;
            }

            for (int i = 0; i < current.childCount; i++)
            {
                queue.Enqueue(current.GetChild(i));
            }
        }

        return null;
    }
}
