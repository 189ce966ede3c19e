// The host's scene builder, saving and the HUD: the save/load menu with its slot prefab, and the
// morale HUD with its icons and ranges, as the UI canvas in "Init" holds them.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The morale ranges the HUD uses, lowest first; each gets a sprite of its own.
    /// </summary>
    public static readonly (EMoraleRange Range, int Min, int Max)[] MoraleRanges =
    {
        (EMoraleRange.Min, 0, 9), (EMoraleRange.Low, 10, 29), (EMoraleRange.Medium, 30, 69),
        (EMoraleRange.High, 70, 99), (EMoraleRange.Max, 100, 1000),
    };

    private static SaveLoadMenuView SaveLoadMenu(GameObject uiManager)
    {
        SaveLoadMenuView view = View<SaveLoadMenuView>(uiManager);
        GameObject slot = Prefab("SaveSlot", typeof(UINavElement), typeof(UISaveFileHandler));
        return Set(view, "m_saveSlotPrefab", slot.GetComponent<UISaveFileHandler>());
    }

    private static MoraleView Morale(GameObject uiManager)
    {
        MoraleView view = View<MoraleView>(uiManager);
        var icons = new List<MoraleIcon>();
        for (int i = 0; i < 4; i++)
        {
            icons.Add(Child<MoraleIcon>((GameObject)Get(view, "m_iconsContainer"), "MoraleIcon" + i));
        }

        var sprites = new List<MoraleRangeIcon>();
        var ranges = new List<MoraleRangeDescriptor>();
        foreach (var range in MoraleRanges)
        {
            sprites.Add(new MoraleRangeIcon { RangeType = range.Range, Icon = new Sprite { name = range.Range.ToString() } });
            ranges.Add(new MoraleRangeDescriptor { RangeType = range.Range, Range = new Vector2Int(range.Min, range.Max) });
        }

        Set(view, "m_iconReferences", icons);
        Set(view, "m_iconsDescriptors", sprites);
        return Set(view, "m_moraleRangeDescriptors", ranges);
    }
}
