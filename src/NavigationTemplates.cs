using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Set a nav element's explicit up, down, left and right neighbours from its index in its list.
/// Lists do not wrap: an edge element has no neighbour past the edge, which KeyboardScroll relies
/// on to stay on the selected entry.
/// </summary>
public static class NavigationTemplates
{
    public static void DefaultSingleColumnNavigation(UINavElement target, int index, List<UINavElement> items)
    {
        SetNavigation(target, GetItem(items, index - 1), GetItem(items, index + 1), null, null);
    }

    public static void DefaultSingleRowNavigation(UINavElement target, int index, List<UINavElement> items)
    {
        SetNavigation(target, null, null, GetItem(items, index - 1), GetItem(items, index + 1));
    }

    /// <summary>
    /// Two columns filled row by row: index 0 and 1 make the first row, 2 and 3 the second.
    /// </summary>
    public static void Default2x2MatrixNavigation(UINavElement target, int index, List<UINavElement> items)
    {
        bool leftColumn = index % 2 == 0;
        SetNavigation(target, GetItem(items, index - 2), GetItem(items, index + 2),
            leftColumn ? null : GetItem(items, index - 1), leftColumn ? GetItem(items, index + 1) : null);
    }

    private static UINavElement GetItem(List<UINavElement> items, int index)
    {
        return index >= 0 && index < items.Count ? items[index] : null;
    }

    private static void SetNavigation(UINavElement target, UINavElement up, UINavElement down, UINavElement left,
        UINavElement right)
    {
        Navigation navigation = new Navigation();
        navigation.mode = Navigation.Mode.Explicit;
        navigation.selectOnUp = up;
        navigation.selectOnDown = down;
        navigation.selectOnLeft = left;
        navigation.selectOnRight = right;
        target.navigation = navigation;
    }
}
