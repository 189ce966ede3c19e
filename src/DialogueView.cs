/*
 * Dialogue UI view that shows one message at a time through a state machine. ShowDialogue stores
 * the message, options and callback and builds a fresh machine with five new states. It also picks
 * the background and canvas order, then Prepare hides all panels and Show starts in the
 * preparation state. Unity's Update drives the active state, and the states call back into the
 * view to set pages, tokens and the current page, toggle panels, highlight and confirm choices,
 * and switch state by name. The finish callback receives the selected option key or the default
 * response.
 */
using DG.Tweening;
using Doozy.Engine.UI;
using Doozy.Engine.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DialogueView : BaseView {
    [SerializeField] private TextMessagePanel m_textMessagePanel;
    [SerializeField] private ChoiceMessagePanel m_choiceMessagePanel;
    [SerializeField] private DialogueChoiceField m_dialogueChoicePrefab;
    [SerializeField] private Color m_defaultOptionColor;
    [SerializeField] private Color m_selectedOptionColor;
    [SerializeField] private Sprite m_defaultBackgroundSprite;
    /// <summary>
    /// Either the custom background passed to ShowDialogue or the serialized default.
    /// </summary>
    private Sprite m_displayBackgroundSprite;
    /// <summary>
    /// Null unless InitializeAnimatedPortrait found a prefab; SetPortraitAnimation ignores triggers
    /// while it is null.
    /// </summary>
    private AnimatedPortrait m_animatedPortrait;

    private MessageData m_messageData;
    private List<OptionField> m_options;

    /// <summary>
    /// State names used as keys in the state machine; each one is registered in SetDialogueData.
    /// </summary>
    public const string DIALOGUE_PREPARATION = "DIALOGUE_PREPARATION";
    public const string WAIT_NEXT_CHUNK = "WAIT_NEXT_CHUNK";
    public const string SHOWING_MESSAGE = "SHOWING_MESSAGE";
    public const string SELECTING_CHOICE = "SELECTING_CHOICE";
    public const string WAITING_FINISH = "WAITING_FINISH";

    public TextMessagePanel TextMessagePanel => m_textMessagePanel;
    public ChoiceMessagePanel ChoiceMessagePanel => m_choiceMessagePanel;
    public DialogueChoiceField DialogueChoicePrefab => m_dialogueChoicePrefab;
    public Color DefaultOptionColor => m_defaultOptionColor;
    public Color SelectedOptionColor => m_selectedOptionColor;
    public Sprite DisplayBackgroundSprite => m_displayBackgroundSprite;
    public MessageData MessageData { get { return m_messageData; } set { m_messageData = value; } }
    public List<OptionField> Options => m_options;

    /// <summary>
    /// Recreated on each ShowDialogue, so states carry no data over from a previous dialogue.
    /// </summary>
    private StateMachine<DialogueView> m_stateMachine;

    private DialogueStatePreparation m_dialoguePreparation;
    private DialogueStateWaitingNextChunk m_waitNextChunk;
    private DialogueStateShowingMessage m_showingMessage;
    private DialogueStateSelectingChoice m_selectingChoice;
    private DialogueStateWaitingFinish m_waitingFinish;

    public DialogueStatePreparation DialoguePreparation => m_dialoguePreparation;
    public DialogueStateWaitingNextChunk WaitNextChunk => m_waitNextChunk;
    public DialogueStateShowingMessage ShowingMessage => m_showingMessage;
    public DialogueStateSelectingChoice SelectingChoice => m_selectingChoice;
    public DialogueStateWaitingFinish WaitingFinish => m_waitingFinish;

    /// <summary>
    /// Set by preparation; the showing and next-chunk states dequeue from this same queue, so its
    /// Count is the number of pages not yet shown.
    /// </summary>
    private Queue<MessageChunk> m_messageChunks;
    private List<CommandToken> m_commandTokens;
    private Action<string> m_onDialogueFinished;

    public Queue<MessageChunk> MessageChunks => m_messageChunks;
    public List<CommandToken> CommandTokens => m_commandTokens;
    public Action<string> OnDialogueFinished => m_onDialogueFinished;

    private MessageChunk m_currentChunk;
    public MessageChunk CurrentChunk => m_currentChunk;

    private bool m_showMessageDecoded;
    public bool ShowMessageDecoded => m_showMessageDecoded;

    public override ViewType ViewType => ViewType.Dialogues;

    public void ShowDialogue(EDialogueShowMode showMode, MessageData message, List<OptionField> options, Action<string> onDialogueFinished, bool showMessageDecoded, Sprite customBackground, bool showOverFade) {

        // A DialogueMessageData with empty content finishes at once with the default response and
        // never opens the view.
        if (message is DialogueMessageData && message.Content.Length < 1) {
            onDialogueFinished.Invoke(DialogueStatePreparation.DEFAULT_CHOICE);
            return;
        }

        SetDialogueData(showMode, message, options, onDialogueFinished, showMessageDecoded);

        m_displayBackgroundSprite = customBackground != null ? customBackground : m_defaultBackgroundSprite;

        // Ajustamos el Sorting de los canvas para que el fade no le tape el dialogo a la UI de combate.
        MonoSingleton<UIManager>.Instance.GetComponent<Canvas>().sortingOrder = showOverFade ? 1 : 0;
        MonoSingleton<TransitionsManager>.Instance.Canvas.sortingOrder = showOverFade ? 0 : 1;

        // Prepare runs before Show because Show enters preparation, whose following states
        // re-enable only the panel and container they need.
        Prepare();
        Show();
    }

    public void SetCurrentContent(MessageChunk content) {
        m_currentChunk = content;
    }

    public void SetState(string stateName, bool isRevertTransition = false) {
        m_stateMachine.SetState(stateName, isRevertTransition);
    }

    public void SetCommandTokens(List<CommandToken> tokens) {
        m_commandTokens = tokens;
    }

    public void SetMessageChunks(Queue<MessageChunk> messageChunks) {
        m_messageChunks = messageChunks;
    }

    public void SetTextMessageContainerEnabled(bool enabled) {
        m_textMessagePanel.gameObject.SetActive(enabled);
    }

    public void SetChoiceMessageContainerEnabled(bool enabled) {
        m_choiceMessagePanel.gameObject.SetActive(enabled);
    }

    public void SetPortraitAnimation(string trigger) {
        if (m_animatedPortrait) {
            m_animatedPortrait.PlayAnimation(trigger);
        }
    }

    /// <summary>
    /// Resets every field in choicesList to its default color and hides its highlight, then
    /// highlights the active choice whose Index equals choiceIndex and returns its Key.
    /// </summary>
    public string HighlightChoice(List<DialogueChoiceField> choicesList, int choiceIndex) {
        foreach (DialogueChoiceField field in choicesList) {
            field.Text.color = field.UseParentViewOptionsColors ? m_defaultOptionColor : field.DefaultOptionColor;
            field.HighlightImage.gameObject.SetActive(false);
        }

        DialogueChoiceField choiceField = m_choiceMessagePanel.ActiveChoiceContainer.ActiveChoices.Find(x => x.Index.Equals(choiceIndex));
        choiceField.Text.color = m_selectedOptionColor;
        choiceField.HighlightImage.gameObject.SetActive(true);

        return choiceField.Key;
    }

    public void PlayChoiceSelected(int choiceIndex, Action onFinish) {
        DialogueChoiceField choiceField = m_choiceMessagePanel.ActiveChoiceContainer.ActiveChoices.Find(x => x.Index.Equals(choiceIndex));
        Animator choiceAnimator = choiceField.GetComponent<Animator>();

        // Without an Animator, waits 0.3 s plus the 0.2 s margin, 0.5 s in all, before onFinish;
        // with one, it waits the confirm clip length plus 0.2 s.
        float animLength = 0.3f;
        if (choiceAnimator != null) {
            animLength = choiceAnimator.GetClipDuration("UI_ChoiceConfirm");
        }

        Sequence sequence = DOTween.Sequence();
        if (choiceAnimator != null) {
            sequence.AppendCallback(() => {
                choiceAnimator.SetTrigger("Confirm");
            });
        }
        sequence.AppendInterval(animLength + 0.2f);
        sequence.OnComplete(() => {
            onFinish.SafeInvoke();
        });
        sequence.Play();
    }

    #region MonoBehaviour
    /// <summary>
    /// States advance only while this view's object is active, since this Unity Update is what
    /// drives the machine.
    /// </summary>
    private void Update() {
        m_stateMachine.Update();
    }
    #endregion

    private void SetDialogueData(EDialogueShowMode showMode, MessageData messageData, List<OptionField> options, Action<string> onDialogueFinished, bool showMessageDecoded) {
        // Builds the machine and all states anew; Show needs this to have run first because it
        // uses m_stateMachine.
        m_stateMachine = new StateMachine<DialogueView>(this);
        m_stateMachine.SetLogsActive(false);

        m_messageData = messageData;
        m_options = options;

        m_dialoguePreparation = new DialogueStatePreparation();
        m_waitNextChunk = new DialogueStateWaitingNextChunk();
        m_showingMessage = new DialogueStateShowingMessage();
        m_selectingChoice = new DialogueStateSelectingChoice();
        m_waitingFinish = new DialogueStateWaitingFinish();

        m_stateMachine.AddState(DIALOGUE_PREPARATION, m_dialoguePreparation);
        m_stateMachine.AddState(WAIT_NEXT_CHUNK, m_waitNextChunk);
        m_stateMachine.AddState(SHOWING_MESSAGE, m_showingMessage);
        m_stateMachine.AddState(SELECTING_CHOICE, m_selectingChoice);
        m_stateMachine.AddState(WAITING_FINISH, m_waitingFinish);

        m_onDialogueFinished = onDialogueFinished;
        m_showMessageDecoded = showMessageDecoded;
    }

    public void TryDestroyAnimatedPortrait() {
        if (m_animatedPortrait != null) {
            // Destroyed immediately and the reference cleared, so SetPortraitAnimation stops
            // calling the removed portrait.
            DestroyImmediate(m_animatedPortrait.gameObject);
            m_animatedPortrait = null;
        }
    }

    public void InitializeAnimatedPortrait(Actor actor, TextMessageContainer messageContainer) {
        AnimatedPortrait animatedPortrait = actor.GetWorldPortraitPrefab();

        // A portrait is stored only when the actor returns a prefab; otherwise the previous
        // reference is left as it was.
        if (animatedPortrait) {
            m_animatedPortrait = Instantiate(animatedPortrait);
            m_animatedPortrait.Initialize(messageContainer.PortraitContainer);
        }
    }

    #region View methods
    /// <summary>
    /// Hides both panels and every text and choice container, so that only what the next states
    /// enable is visible.
    /// </summary>
    public override void Prepare() {
        m_textMessagePanel.gameObject.SetActive(false);
        m_choiceMessagePanel.gameObject.SetActive(false);

        foreach (TextMessageContainer container in m_textMessagePanel.TextContainers) {
            container.ContainerGO.SetActive(false);
        }

        foreach (ChoiceMessageContainer container in m_choiceMessagePanel.ChoiceContainers) {
            container.ContainerGO.SetActive(false);
        }
    }

    public override void Show() {
        base.Show();
        gameObject.SetActive(true);
        m_stateMachine.SetShouldUpdate(true);
        m_stateMachine.SetState(DIALOGUE_PREPARATION, revertTransition: false);
    }

    public override void Hide() {
        base.Hide();
        m_stateMachine.SetShouldUpdate(false);

        // Restores the canvas orders used when showOverFade is false: UI 0, transitions 1.
        MonoSingleton<UIManager>.Instance.GetComponent<Canvas>().sortingOrder = 0;
        MonoSingleton<TransitionsManager>.Instance.Canvas.sortingOrder = 1;
        gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState) {
        
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState) {
    
    }

    public override void Refresh() {

    }
    #endregion
}
