/*
 * Runs the dialogue view inside a fresh game and checks what it shows, frame by frame. The helpers
 * build message data, option links and action nodes from name/value field pairs. Start packs the
 * nodes into one event page and starts it as an action-button trigger. Each test then advances
 * time with Host.Run, presses keys, and reads back the view's text containers, choice panel,
 * message chunks and command tokens.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using Xunit;

public class DialogueTests : GameTest
{
    /// <summary>
    /// Looked up from UIManager on every access rather than stored, so each test reads the view of
    /// the game its own NewGame created.
    /// </summary>
    private DialogueView View
    {
        get { return Manager<UIManager>().GetView<DialogueView>(ViewType.Dialogues); }
    }

    /// <summary>
    /// Returns the first text container whose MessagePosition matches the given side.
    /// </summary>
    private TextMessageContainer Box(EMsgHorizontalPosition position)
    {
        return View.TextMessagePanel.TextContainers.Find(x => x.MessagePosition == position);
    }

    /// <summary>
    /// The fields are alternating name/value pairs for SceneBuilder.Value. Content is set
    /// afterwards, so it never appears among them: for example, Message("Listen.") sets only the
    /// content.
    /// </summary>
    private static DialogueMessageData Message(string content, params object[] fields)
    {
        DialogueMessageData message = SceneBuilder.Value<DialogueMessageData>(fields);
        message.Content = content;
        return message;
    }

    /// <summary>
    /// Localized is false so Text is shown as given, which is why the choice labels below compare
    /// against "Later", "Yes" and "No" directly.
    /// </summary>
    private static OptionField Link(string key, int next, string text = "")
    {
        return new OptionField(key) { NextNodeID = next, Text = text, Localized = false };
    }

    /// <summary>
    /// The asset is named after the type plus the id, for example "SingleDialogue0". The ID is
    /// assigned after creation, and the options are written into the private m_options field.
    /// </summary>
    private static T Node<T>(int id, List<OptionField> options, params object[] fields) where T : BaseAction
    {
        T node = SceneBuilder.Asset<T>(typeof(T).Name + id, fields);
        node.ID = id;
        return SceneBuilder.Set(node, "m_options", options);
    }

    /// <summary>
    /// Starts a one-page event of these nodes, the first one starting, as an action button does.
    /// </summary>
    private ActionEvent Start(params BaseAction[] nodes)
    {
        // The page's starting node is nodes[0].ID, so at least one node must be passed, and the
        // event begins at the first one.
        EventPage page = SceneBuilder.Value<EventPage>("m_actionNodes", nodes.ToList(), "m_startingNodeId", nodes[0].ID);
        var actionEvent = new ActionEvent(SceneBuilder.Asset<EventContainer>("Talk", "m_eventPages", new List<EventPage> { page }));
        Assert.True(Manager<ActionEventManager>().TryStartEvent(actionEvent, EEventTrigger.ActionButton));
        return actionEvent;
    }

    /// <summary>
    /// The node's only option is the "Default" link, so after its messages the event moves to the
    /// node with ID next.
    /// </summary>
    private SingleDialogue Say(int id, int next, params DialogueMessageData[] messages)
    {
        return Node<SingleDialogue>(id, new List<OptionField> { Link("Default", next) }, "m_messageList", messages.ToList());
    }

    [Fact]
    public void TwoMessagesThenAChoiceWhoseKeyPicksTheNextNode()
    {
        NewGame();
        SingleDialogue talk = Say(0, 1, Message("Hello there.", "m_title", "Ivan", "m_horizontalPosition", EMsgHorizontalPosition.Right),
            Message("Listen."));
        ChoiceDialogue ask = Node<ChoiceDialogue>(1, new List<OptionField> { Link("Default", -1, "Later"), Link("yes", 2, "Yes"), Link("no", 3, "No") },
            "m_messageData", Message("Join us?", "m_verticalPosition", EMsgVerticalPosition.Bottom, "m_isLastMessage", true));
        Start(talk, ask, Say(2, -1, Message("Welcome.", "m_isLastMessage", true)), Say(3, 4, Message("Pity.")),
            Node<HideDialogueView>(4, new List<OptionField> { Link("Default", -1) }));
        Host.Run(20);
        Assert.True(Box(EMsgHorizontalPosition.Right).ContainerGO.activeSelf);
        Assert.Equal("Ivan", Box(EMsgHorizontalPosition.Right).Title.text);
        // 12 is the length of "Hello there.", so 20 frames are enough to type the whole first
        // message.
        Assert.Equal(12, Box(EMsgHorizontalPosition.Right).Content.maxVisibleCharacters);

        // The second message sets no position, so it is expected in the left container.
        Press("a");
        Assert.Equal("Listen.", Box(EMsgHorizontalPosition.Left).Content.text);
        // Two presses are needed before the choice message replaces "Listen.".
        Press("a", "a");
        Assert.Equal("Join us?", Box(EMsgHorizontalPosition.Left).Content.text);
        ChoiceMessageContainer choices = View.ChoiceMessagePanel.ActiveChoiceContainer;
        Assert.Equal(EMsgVerticalPosition.Bottom, choices.MessagePosition);
        // The choices appear in option order, and the "Default" link is listed as "Later".
        Assert.Equal(new[] { "Later", "Yes", "No" }, choices.ActiveChoices.Select(x => x.Text.text));
        Assert.True(View.TextMessagePanel.gameObject.activeSelf);

        // This press sequence must end on the "no" option, since "Pity." belongs to node 3, the
        // target of that key.
        Press("up", "a");
        Assert.Equal("Pity.", Box(EMsgHorizontalPosition.Left).Content.text);
        Host.Run(10);
        // Node 3 leads to node 4, a HideDialogueView, so this press closes the view and the event
        // ends.
        Press("a");
        Assert.False(View.gameObject.activeSelf);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void TokensAreTakenOutAndTheTextSplitIntoPagesOf649()
    {
        NewGame();
        string page = new string('x', 649);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as its decimal mark, so reading 0.5 from "{t=0.5}" under it
        // checks that parsing does not follow the current culture. The finally block restores the
        // culture even if ShowDialogue throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Manager<UIManager>().ShowDialogue(EDialogueShowMode.Text, Message("ab{t=0.5}cd{po=smile}{zz}" + page + "{c=boom}y{ce=door=open}z"),
                new List<OptionField>(), null, false);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // With the tokens removed the text is "abcd" + 649 x + "yz", which is 655 characters. A
        // 649-character first page takes "abcd" and 645 x, leaving "xxxxyz" as the single
        // remaining chunk.
        Assert.Equal("abcd" + new string('x', 645), View.CurrentChunk.Content);
        Assert.Equal("xxxxyz", View.MessageChunks.Single().Content);
        List<CommandToken> tokens = View.CommandTokens;
        Assert.Equal(new[] { EDialogueTokenType.PauseTime, EDialogueTokenType.PortraitAnim, EDialogueTokenType.Unknow,
            EDialogueTokenType.Cinematic, EDialogueTokenType.CinematicElement }, tokens.Select(x => x.Type));
        Assert.Equal<object>(new object[] { 0.5, "smile", "boom", "door", "open" }, tokens.SelectMany(x => x.Values));
        // Indices are counted in the stripped text of each chunk. {t} falls after "ab" (2, 0),
        // {po} after "abcd" (4, 0), {c} after "xxxx" (4, 1) and {ce} after "xxxxy" (5, 1). The
        // unknown {zz} is left out of this check.
        Assert.Equal(new[] { (2, 0), (4, 0), (4, 1), (5, 1) }, tokens.Where(x => x.Type != EDialogueTokenType.Unknow).Select(x => (x.Index, x.ChunkIndex)));
    }

    [Fact]
    public void TypingPausesAtATimeTokenAndSpeedsUpWhileAIsHeld()
    {
        NewGame();
        Manager<UIManager>().ShowDialogue(EDialogueShowMode.Text, Message("ab{t=0.5}" + new string('x', 40)), new List<OptionField>(), null, false);
        TextMessageContainer box = Box(EMsgHorizontalPosition.Left);
        Host.Run(6);
        // After 6 frames typing has stopped at the pause token, which sits at index 2.
        Assert.Equal(2, box.Content.maxVisibleCharacters);
        Host.Run(14);
        Assert.InRange(box.Content.maxVisibleCharacters, 3, 8);

        // Holding "a" for 12 frames must finish all 40 remaining characters, which the next-page
        // arrow shows.
        Host.Press("a", true);
        Host.Run(12);
        Host.Press("a", false);
        Assert.True(box.NextArrow.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheTypingSoundFollowsTheSetting(bool enabled)
    {
        NewGame();
        PlayerSettingsKeys.SaveDialogueSEEnable(enabled);
        // Earlier sounds are cleared so that only this dialogue's typing can add "UI_Text".
        MasterAudio.PlayedSounds.Clear();
        Manager<UIManager>().ShowDialogue(EDialogueShowMode.Text, Message("Hello."), new List<OptionField>(), null, false);
        Host.Run(10);
        Assert.Equal(enabled, MasterAudio.PlayedSounds.Contains("UI_Text"));
    }

    [Theory]
    [InlineData(true, "We fight.")]
    [InlineData(false, "Xq zr.")]
    public void AnEncodedMessageShowsItsRealTextOnceItsActorIsInTheParty(bool ivanJoined, string shown)
    {
        if (!ivanJoined)
        {
            // Removes the second party entry before the game starts, for the case where the
            // unlocking actor must be absent.
            Setup.Party.RemoveAt(1);
        }
        NewGame();
        DialogueMessageData message = Message("We fight.", "m_isLastMessage", true);
        message.InterpretedMessage.EncodedMessage = "Xq zr.";
        message.InterpretedMessage.UnlockActorID = "Ivan";
        Start(Say(0, -1, message));
        Host.Run(20);
        // Without the unlocking actor the encoded text is shown. With the actor present the real
        // text is shown, together with the encoded-content icon.
        Assert.Equal(shown, Box(EMsgHorizontalPosition.Left).Content.text);
        Assert.Equal(ivanJoined, Box(EMsgHorizontalPosition.Left).EncodedContentIcon.gameObject.activeSelf);
    }
}
