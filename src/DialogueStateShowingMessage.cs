using System;
using UnityEngine;

/// <summary>
/// Se utiliza cuando el jugador esta leyendo el contenido del mensaje.
/// </summary>
public class DialogueStateShowingMessage : State<DialogueView> {
    /// <summary>
    /// Characters revealed per step at normal speed and while the button is held.
    /// </summary>
    private const int SKIP_CHAR_QUANTITY_NORMAL = 2;
    private const int SKIP_CHAR_QUANTITY_ACCE = 10;
    private int m_currentCharSkipPerIteration;

    public enum EStatus {
        Available,
        WaitingChar,
        ShowingNext,
        WaitingPressToNextChunk,
    }

    private int m_currentCharIndex;
    private bool m_forcedWait;
    private float m_currentCharDelay;
    private float m_currentWait;
    private EStatus m_currentStatus;
    private bool m_playDialogueSounds;

    /// <summary>
    /// Seconds the button must be held before typing speeds up, so a single press to advance does
    /// not also accelerate.
    /// </summary>
    private float m_waitTimeToAccelerate = 0.15f;
    private float m_currentWaitToAccelerate;
    private bool m_canAccelerate;

    public override void Enter(DialogueView owner, bool revertingTransition) {
        m_forcedWait = false;
        m_currentCharIndex = 0;
        m_currentCharSkipPerIteration = SKIP_CHAR_QUANTITY_NORMAL;
        m_currentStatus = EStatus.Available;
        m_currentWait = 0f;

        owner.TextMessagePanel.SetActiveTextContainer(owner.MessageData.HorizontalPosition);
        owner.TextMessagePanel.SetTextMessageTitle(owner.MessageData.Title);
        owner.TextMessagePanel.SetTextMessagePortrait(owner.MessageData.ActorData);
        owner.TextMessagePanel.SetTextMessageMaxVisibleCharacters(m_currentCharIndex);
        owner.TextMessagePanel.SetTextMessageContent(owner.CurrentChunk.Content);
        owner.TextMessagePanel.SetTextMessageBackground(owner.DisplayBackgroundSprite);
        owner.TextMessagePanel.SetEncodedContentIcon(owner.MessageData.InterpretedMessage.FlagIcon);

        bool hasFlag = !owner.MessageData.IsNormalMessage && owner.ShowMessageDecoded;
        owner.TextMessagePanel.SetEncodedContentIconVisible(hasFlag);

        owner.SetTextMessageContainerEnabled(true);

        m_playDialogueSounds = PlayerSettingsKeys.IsDialogueSoundEnabled;
    }

    public override void Exit(DialogueView owner) {
    }

    public override void Update(DialogueView owner) {
        WaitToAccelerate(owner);
        ListenInput(owner);

        switch (m_currentStatus) {
            case EStatus.Available:
                ShowNextChar(owner);
                break;
            case EStatus.WaitingChar:
                WaitNextChar();
                break;
            case EStatus.WaitingPressToNextChunk:
                ListenPressNextChunk(owner);
                break;
            default:
                break;
        }
    }

    private void WaitToAccelerate(DialogueView owner) {
        // Cuando el jugador deja presionado el boton, entonces se activa el boton de acceleracion
        if (MonoSingleton<InputManager>.Instance.UIController.GetButtonPressed(EButtonCode.A_Button) || MonoSingleton<InputManager>.Instance.UIController.GetButtonPressed(EButtonCode.Y_Button)) {
            m_currentWaitToAccelerate += MonoSingleton<TimeManager>.Instance.DeltaTime;
            if (m_currentWaitToAccelerate >= m_waitTimeToAccelerate) {
                m_canAccelerate = true;
            }
        }
        else {
            m_canAccelerate = false;
            m_currentWaitToAccelerate = 0f;
        }
    }

    private void WaitNextChar() {
        m_currentWait += MonoSingleton<TimeManager>.Instance.DeltaTime;

        if (m_currentWait >= m_currentCharDelay) {
            m_currentWait = 0f;
            m_currentStatus = EStatus.Available;
        }
    }

    private void ListenInput(DialogueView owner) {
        // Esta condicion chequea que el jugador este haciendo Acceleration, y que los puntos no esten siendo forzados (por comandos)
        if (MonoSingleton<InputManager>.Instance.UIController.GetButtonPressed(EButtonCode.A_Button) || MonoSingleton<InputManager>.Instance.UIController.GetButtonPressed(EButtonCode.Y_Button)) {
            // While accelerating, a step is taken every frame on top of the timed one, skipping
            // the per-character delay.
            if (m_canAccelerate && !m_forcedWait && m_currentStatus != EStatus.WaitingPressToNextChunk) {
                // Entonces velocidad de tipeo se hace mas rapida
                m_currentCharSkipPerIteration = SKIP_CHAR_QUANTITY_ACCE;

                // Forzamos a que ahora acomode un mensaje.
                ShowNextChar(owner);
                return;
            }
        }

        // En caso de que no se cumpla la condicion anterior entonces se pone en velocidad normal
        m_currentCharSkipPerIteration = SKIP_CHAR_QUANTITY_NORMAL;
    }

    /// <summary>
    /// Escanea el siguiente Index que le toca. Si detecta un token dentro de ese indice
    /// entonces lo retorna. (Si hay mas CommandToken dentro de ese mismo indice sacaria).
    /// En caso de no encontrar ningun Token, retorna el currentIndex.
    /// </summary>
    private int ScanNormalize(DialogueView owner, int currentIndex, int length) {
        foreach (CommandToken token in owner.CommandTokens) {
            if (token.Used) continue; // Encontro en su lugar uno y ya lo habia usado.
            if (token.ChunkIndex != owner.CurrentChunk.Index) continue; // El token identificado no pertenece a este chunk, entonces ignorarlo.

            // Token indices and currentIndex both count from the start of the current page.
            if (token.Index >= currentIndex && token.Index <= currentIndex + length) {
                // Si entro aca es porque la posicion de este token esta entre los limites donde estamos queriendo leer.
                if (token.Type == EDialogueTokenType.PauseTime) {
                    // The pause replaces the per-character delay for this one step only;
                    // ShowNextChar resets it next time.
                    m_currentCharDelay = Convert.ToSingle(token.Values[0]);
                    m_forcedWait = true;

                    // Evitar que se acelere el texto despues del Wait. Sino en el mensaje se mostrarian los dos dias juntos.
                    m_canAccelerate = false; 
                }
                else if (token.Type == EDialogueTokenType.PortraitAnim) {
                    string animTrigger = (string)token.Values[0];
                    owner.SetPortraitAnimation(animTrigger);
                } 
                else if (token.Type == EDialogueTokenType.Cinematic) {
                    string cinematicEventName = (string)token.Values[0];
                    MonoSingleton<CinematicsManager>.Instance.SetCinematicTrigger(cinematicEventName);
                } 
                else if (token.Type == EDialogueTokenType.CinematicElement) {
                    string elementId = (string)token.Values[0];
                    string eventName = (string)token.Values[1];

                    MonoSingleton<CinematicsManager>.Instance.SetCinematicElementTrigger(elementId, eventName);
                }

                // Marcamos al token como usado.
                token.Used = true;

                // Se retorna la posicion del index, hasta donde  llego a leer. Esto significa que 
                // el proximo scanNormalize, comenzara a leer desde hasta donde se leyo este.
                return token.Index;
            }
        }

        // Sino encuentra indices, retornara el currentIndex normal, al igual que habria retornado.
        return currentIndex + length;
    }

    /// <summary>
    /// Escucha cuando el jugador apreta el mensaje para ir el proximo chunk.
    /// </summary>
    private void ListenPressNextChunk(DialogueView owner) {
        // Advancing needs a fresh press of A, but Y only needs to be held.
        if (MonoSingleton<InputManager>.Instance.UIController.GetButtonDown(EButtonCode.A_Button) || MonoSingleton<InputManager>.Instance.UIController.GetButtonPressed(EButtonCode.Y_Button)) {            
            owner.SetState(DialogueView.WAIT_NEXT_CHUNK);
        }
    }

    /// <summary>
    /// Reveals the next group of characters, fires any command met, and either waits the character
    /// delay or, past the end, shows the arrow and waits for a press.
    /// </summary>
    private void ShowNextChar(DialogueView owner) {
        m_currentStatus = EStatus.ShowingNext;
        m_forcedWait = false;

        // The delay never goes below 0.01 seconds.
        m_currentCharDelay = owner.MessageData.CharDelayWait > 0.01f ? owner.MessageData.CharDelayWait : 0.01f;
        owner.TextMessagePanel.ForceTextMessageMeshUpdate();

        m_currentCharIndex = ScanNormalize(owner, m_currentCharIndex, m_currentCharSkipPerIteration);

        int textMessageSize = owner.TextMessagePanel.TMPContentSize;

        if (m_playDialogueSounds) {
            // Reproducir sonido del mensaje.
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Text");
        }

        // Ends the page only once the index is strictly past the rendered character count, so one
        // extra step shows the full page first.
        if (m_currentCharIndex > textMessageSize) {

            owner.TextMessagePanel.SetTextMessageMaxVisibleCharacters(owner.CurrentChunk.Content.Length);
            owner.TextMessagePanel.SetArrowVisible(true);
            m_currentStatus = EStatus.WaitingPressToNextChunk;
        }
        else {
            owner.TextMessagePanel.SetTextMessageMaxVisibleCharacters(Mathf.Min(m_currentCharIndex, owner.CurrentChunk.Content.Length));
            m_currentStatus = EStatus.WaitingChar;
        }
    }
}
