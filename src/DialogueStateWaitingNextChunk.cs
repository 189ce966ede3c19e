using DG.Tweening;
using Doozy.Engine.Utils;
using UnityEngine;

/// <summary>
/// Es un estado el cual se coloca luego de que el jugador presiona el botón de siguiente chunk.
/// Es para darle tiempo a la flecha hacia abajo a desaparecer y hacer un efecto parpadeante.
/// Luego de que pase el tiempo continuara con el siguiente chunk.
/// </summary>
public class DialogueStateWaitingNextChunk : State<DialogueView> {
    /// <summary>
    /// Hides the arrow after 0.08 seconds and moves on 0.1 seconds later, giving a short blink
    /// before the next page.
    /// </summary>
    public override void Enter(DialogueView owner, bool revertingTransition) {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.08f);
        sequence.AppendCallback(() => {
            owner.TextMessagePanel.SetArrowVisible(false);
        });
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(() => {            
            GoToNextState(owner);
        });
        sequence.Play();
    }

    private void GoToNextState(DialogueView owner) {
        if (owner.MessageChunks.Count > 0) {
            MessageChunk currentChunk = owner.MessageChunks.Dequeue();
            owner.SetCurrentContent(currentChunk);
            owner.SetState(DialogueView.SHOWING_MESSAGE);
        }
        else {
            // Same ending rule as in preparation: two or more options open the choice, fewer end
            // with the default response.
            bool showChoices = owner.Options.Count >= 2;
            if (showChoices) {
                owner.SetState(DialogueView.SELECTING_CHOICE);
            }
            else {
                owner.WaitingFinish.SetSelectionResponse(DialogueStatePreparation.DEFAULT_CHOICE);
                owner.SetState(DialogueView.WAITING_FINISH);
            }
        }
    }

    public override void Exit(DialogueView owner) {
    }

    public override void Update(DialogueView owner) {
    }
}
