/*
 * Pause-menu notes list: Prepare rebuilds one runtime element per note item in a single column,
 * visiting an element shows that note in the description panel, and back refreshes the parent view
 * and hides this panel.
 */
using System.Collections.Generic;
using Ara;
using UnityEngine;

public class NotesUIPanel : BaseView
{
    private const string NoteStateKey = "note";

    [SerializeField]
    private UIInventoryItem m_noteItemPrefab;

    [Header("Notes ItemContainer")]
    [SerializeField]
    private ItemContainerUIPanel m_itemContainer;

    [Header("Notes Description")]
    [SerializeField]
    private UIInventoryItem m_itemDescription;

    public override ViewType ViewType => ViewType.PauseMenuNotes;

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
        if(navElementState.ContainsKey(NoteStateKey)) {
            Item note = navElementState[NoteStateKey] as Item;
            m_itemDescription.SetItem(note);
        }
    }

    public override void Prepare()
    {
        // Old elements are destroyed first so repeated preparations do not duplicate notes; no
        // filtering by DataID happens here.
        DestroyRuntimeNavElements();

        var notesList = GameUtils.Inventory.GetAllItemsOfType(EItemType.Note);

        foreach(var note in notesList) {
            CreateNote(note);
        }

        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleColumnNavigation);
    }

    public override void Refresh()
    {

    }

    public override void Show()
    {
        gameObject.SetActive(true);
        // Focus goes to the runtime elements, so Prepare must have built them before Show.
        SetNavigationDefaultOnRuntimeElement();
    }

    private void CreateNote(Item noteItem)
    {
        var element = Instantiate(m_noteItemPrefab);
        element.transform.SetParent(m_itemContainer.ItemContainer);
        element.transform.localScale = Vector3.one;
        element.SetItem(noteItem);

        var navElement = element.GetComponent<UINavElement>();
        navElement.OverrideId(noteItem.DataID);
        AddRuntimeNavElement(navElement);
        // This stored note is what OnNavElementVisited reads back under the note key.
        navElement.SetState(NoteStateKey, noteItem);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        base.OnBackPressed(view, true);
        RefreshParentView();
        Hide();
    }
}
