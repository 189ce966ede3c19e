/*
 * Shows a flash on the world camera's CameraFlash component and finishes when its OnComplete
 * fires. The handler is attached before the flash starts and detaches itself on completion, so
 * later flashes do not run it again.
 */
using UnityEngine;

public class CameraFlashAction : SingleChoiceAction
{
    [SerializeField] float m_flashDuration;
    [SerializeField] float m_fadeDuration;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponent<CameraFlash>().OnComplete += OnFinish;
        MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponent<CameraFlash>().ShowFlash(m_flashDuration,m_fadeDuration);
    }

    private void OnFinish()
    {
        MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponent<CameraFlash>().OnComplete -= OnFinish;
        FinishAction();
    }
}
