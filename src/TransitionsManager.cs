/*
 * Plays full-screen screen transitions by animating shader properties on a material on a single
 * Image. Fade always animates _Fade with the classic texture. Pattern animates _Cutoff with a
 * pattern texture, except for SimplePattern, which animates _Fade like Fade does. A Busy/Available
 * flag rejects a request while another runs. The RunTransition coroutine ramps the value until its
 * counter reaches 1. It then sets the end value, frees the manager and runs the end callback.
 */
using ShadowState.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionsManager : MonoSingleton<TransitionsManager>
{
    public enum EPatternType
    {
        SimplePattern,
		Spiral,
		Angular,
		SawTooth,
		TopBottom,
		Noise,
        Triangular,
    }

    public enum ETransitionMode
    {
        In,
        Out,
    }

    public enum EState
    {
        Available,
        Busy
    }

    [SerializeField]
    private Material m_transitionMaterial;

    [SerializeField]
    private Image m_targetImage;


    [SerializeField]
    private TransitionTex m_classicTransitionTexture;

    [SerializeField]
    private List<TransitionTex> m_patternTextures;

    [SerializeField]
    private Canvas m_canvas;
    public Canvas Canvas { get { return m_canvas; } }


    private Dictionary<EPatternType, Texture2D> m_patternTexturesDic;

    /// <summary>
    /// Shader property names that must match the transition material's shader.
    /// </summary>
    const string CUT_OFF_ID = "_Cutoff";
    const string FADE_ID = "_Fade";
    const string TRANSITION_TEX_ID = "_TransitionTex";

    /// <summary>
    /// Defaults to Available, the first enum value, before Start sets it.
    /// </summary>
    private EState m_currentState;
    
    protected override void Init()
    {
        base.Init();
        gameObject.transform.position = Vector3.zero;
        m_patternTexturesDic = new Dictionary<EPatternType, Texture2D>();

        // A copy is made so the shared material asset is not changed at runtime.
        m_targetImage.material = new Material(m_transitionMaterial);
        // 5000 is the top of the render queue range, so this draws after other queued materials.
        m_targetImage.material.renderQueue = 5000;

        m_targetImage.material.SetFloat(FADE_ID, 0);
        m_targetImage.material.SetFloat(CUT_OFF_ID, 0);
    }

    public void Start()
    {
        m_currentState = EState.Available;
        // Rebuilt here from the inspector list. When a pattern appears twice, the first entry
        // wins.
        m_patternTexturesDic = new Dictionary<EPatternType, Texture2D>();

        foreach (TransitionTex transitionTex in m_patternTextures)
        {
            if (!m_patternTexturesDic.ContainsKey(transitionTex.TransitionPattern))
            {
                m_patternTexturesDic.Add(transitionTex.TransitionPattern, transitionTex.TransitionTexture);
            }
        }
    }

    public void Fade(ETransitionMode mode, float delay, Action onTransitionStart, Action onTransitionEnd)
    {
        // A rejected call returns without invoking either callback.
        if (m_currentState != EState.Available)
            return;

        m_currentState = EState.Busy;
        // Fade runs the start callback before the coroutine. Pattern runs it after, once the
        // coroutine has already set its first value.
        onTransitionStart.SafeInvoke();
        // Out starts at 1. For In, the value 0 set here is replaced by 1 at the coroutine's first
        // step.
        float fadeValue = (mode == ETransitionMode.In) ? 0 : 1;

        m_targetImage.material.SetFloat(CUT_OFF_ID, 1);
        m_targetImage.material.SetFloat(FADE_ID, fadeValue);
        m_targetImage.material.SetTexture(TRANSITION_TEX_ID, m_classicTransitionTexture.TransitionTexture);

        StartCoroutine(RunTransition(mode, delay, onTransitionEnd, true));
    }

    public void Pattern(ETransitionMode mode, EPatternType pattern, float delay, Action onTransitionStart, Action onTransitionEnd)
    {
        if (m_currentState != EState.Available)
            return;

        m_currentState = EState.Busy;

        // Pattern starts _Cutoff at 0 for In and 1 for Out, with _Fade fixed at 1.
        m_targetImage.material.SetFloat(CUT_OFF_ID, (mode == ETransitionMode.In) ? 0 : 1);
        m_targetImage.material.SetFloat(FADE_ID, 1);

        // A pattern with no texture of its own uses the classic one.
        Texture2D texture;
        if (m_patternTexturesDic.ContainsKey(pattern))
        {
            texture = m_patternTexturesDic[pattern];
        }
        else
        {
            texture = m_classicTransitionTexture.TransitionTexture;
        }
        m_targetImage.material.SetTexture(TRANSITION_TEX_ID, texture);

        bool basicMode = pattern == EPatternType.SimplePattern;
        StartCoroutine(RunTransition(mode, delay, onTransitionEnd, basicMode));
        onTransitionStart.SafeInvoke();

    }

    IEnumerator RunTransition(ETransitionMode mode, float delay, Action onTransitionEnd, bool isClassic = false)
    {
        float currentTime = 0;
        while(currentTime < 1)
        {
            // In ramps down and Out ramps up. At currentTime 0.25, In gives 0.75 and Out gives
            // 0.25.
            float rampValue = (mode == ETransitionMode.In) ? 1.0f + (currentTime * -1f) : currentTime;

            if(isClassic)
            {
                m_targetImage.material.SetFloat(FADE_ID, rampValue);
            }
            else
            {
                m_targetImage.material.SetFloat(CUT_OFF_ID, rampValue);
            }

            // Each step adds one frame's delta but then waits delay seconds. With delay 0.05 and
            // 60 fps, about 60 steps take roughly 3 seconds. While the TimeManager is paused its
            // DeltaTime is 0, so the counter stalls and the manager stays Busy.
            currentTime +=  (TimeManager.Instance != null) ? TimeManager.Instance.DeltaTime : Time.deltaTime;
            yield return new WaitForSeconds(delay);
        }

        // Set final value
        string target = (isClassic) ? FADE_ID : CUT_OFF_ID;
        // The loop can stop short of or beyond the end value, so the exact end value is set here.
        float closeValue = (mode == ETransitionMode.In) ? 0 : 1;
        m_targetImage.material.SetFloat(target, closeValue);

        // Freed before the callback, so the end callback can start another transition.
        m_currentState = EState.Available;
        onTransitionEnd.SafeInvoke();
    }
}

/// <summary>
/// Inspector entry pairing a pattern type with its texture. The manager uses these entries to build
/// its lookup.
/// </summary>
[System.Serializable]
public class TransitionTex
{
    public TransitionsManager.EPatternType TransitionPattern;
    public Texture2D TransitionTexture;
}
