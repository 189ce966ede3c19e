using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen flash on the world camera: the flash image shows at full strength, fades out, then
/// OnComplete is raised.
/// </summary>
public class CameraFlash : MonoBehaviour
{
    [SerializeField] private Image m_flashImage;
    [SerializeField] private Color m_flashColor = Color.white;

    public event Action OnComplete;

    /// <summary>
    /// Both durations are in game seconds; a new flash restarts any flash still running.
    /// </summary>
    public void ShowFlash(float flashDuration, float fadeDuration)
    {
        StopAllCoroutines();
        StartCoroutine(Flash(flashDuration, fadeDuration));
    }

    private IEnumerator Flash(float flashDuration, float fadeDuration)
    {
        m_flashImage.gameObject.SetActive(true);
        SetAlpha(1f);
        if (flashDuration > 0f)
        {
            yield return new WaitForSeconds(flashDuration);
        }

        for (float elapsed = 0f; elapsed < fadeDuration; elapsed += Time.deltaTime)
        {
            SetAlpha(1f - elapsed / fadeDuration);
            yield return null;
        }

        SetAlpha(0f);
        m_flashImage.gameObject.SetActive(false);
        OnComplete.SafeInvoke();
    }

    private void SetAlpha(float alpha)
    {
        Color color = m_flashColor;
        color.a = alpha;
        m_flashImage.color = color;
    }
}
