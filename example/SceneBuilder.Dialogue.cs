// The host's scene builder, dialogue part: the DialogueView's text boxes, choice boxes and choice row.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Gives the view a text box for each horizontal position, a choice box for each vertical one
    /// and the choice-row prefab.
    /// </summary>
    public static DialogueView Dialogue(DialogueView view)
    {
        // For each value P of EMsgHorizontalPosition one text box is made, and its parts carry P
        // in their names, so P gives "PTextBox" holding "PTitle", "PFlag" and "PContent", while
        // "NextArrow" and "Background" keep the same name in every box.
        var textContainers = new List<TextMessageContainer>();
        foreach (EMsgHorizontalPosition position in Enum.GetValues(typeof(EMsgHorizontalPosition)))
        {
            GameObject box = Child(view.TextMessagePanel.gameObject, position + "TextBox");
            // The portrait holder is created with a RectTransform so that its transform can be
            // cast to RectTransform for m_portraitContainer; SetParent with false keeps its local
            // placement under the box.
            var portrait = new GameObject("Portrait", typeof(RectTransform));
            portrait.transform.SetParent(box.transform, false);
            textContainers.Add(Value<TextMessageContainer>("m_messagePosition", position, "m_containerGO", box,
                "m_title", Child<TextMeshProUGUI>(box, position + "Title"), "m_encodedContentIcon", Child<Image>(box, position + "Flag"),
                "m_content", Child<TextMeshProUGUI>(box, position + "Content"), "m_portraitContainer", (RectTransform)portrait.transform,
                "m_nextArrow", Child(box, "NextArrow"), "m_background", Child<Image>(box, "Background")));
        }
        Set(view.TextMessagePanel, "m_textContainers", textContainers);

        var choiceContainers = new List<ChoiceMessageContainer>();
        // A choice box needs only its position and container object, one per EMsgVerticalPosition
        // value, each named after its position plus "ChoiceBox".
        foreach (EMsgVerticalPosition position in Enum.GetValues(typeof(EMsgVerticalPosition)))
        {
            choiceContainers.Add(Value<ChoiceMessageContainer>("m_messagePosition", position,
                "m_containerGO", Child(view.ChoiceMessagePanel.gameObject, position + "ChoiceBox")));
        }
        Set(view.ChoiceMessagePanel, "m_choiceContainers", choiceContainers);

        // Both fields are set on the one DialogueChoiceField added here, which the next lines
        // fetch back with GetComponent.
        GameObject row = GameObject.CreatePrefab("DialogueChoiceField");
        Set(row.AddComponent<DialogueChoiceField>(), "m_text", Child<TextMeshProUGUI>(row, "Choice"));
        Set(row.GetComponent<DialogueChoiceField>(), "m_highlightImage", Child<Image>(row, "Highlight"));
        // Set hands back the object it filled, so the view itself is the result.
        return Set(view, "m_dialogueChoicePrefab", row.GetComponent<DialogueChoiceField>());
    }
}
