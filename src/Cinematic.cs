/*
 * Root controller for a cinematic prefab. On Awake it initializes each active CinematicElement in
 * its hierarchy and indexes it by its data asset. Triggers then go either to its own Animator or
 * to one element, found by asset or by asset name. Callers register m_onCinematicFinish, and
 * FinishCinematic passes this cinematic to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base cinematic controller to encapsulate all the cinematic elements and react to global cinematic events
/// </summary>
public class Cinematic : MonoBehaviour
{
    protected Dictionary<CinematicElementData, CinematicElement>    m_cinematicElements;
    protected Animator                                              m_animator              = null;
    public  Action<Cinematic>                                       m_onCinematicFinish     = null;

    protected virtual void Awake()
    {
        m_cinematicElements                 = new Dictionary<CinematicElementData, CinematicElement>();
        m_animator                          = GetComponent<Animator>();

        CinematicElement[] cinematicElements    = GetComponentsInChildren<CinematicElement>();

        foreach (CinematicElement element in cinematicElements)
        {
            element.Initialize();
            // Dictionary.Add throws if two elements share a data asset or an element has none
            // assigned, which stops the rest of Awake.
            m_cinematicElements.Add(element.CinematicElementData, element);
        }
    }

    public virtual void Initialize(Transform parent)
    {
        transform.SetParent(parent, false);
        // Places the cinematic at the parent's origin at unit scale.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }

    public virtual void SetCinematicTrigger(string trigger)
    {
        if (m_animator)
            m_animator.SetTrigger(trigger);
    }

    public virtual void SetElementTrigger(CinematicElementData cinematic, string trigger)
    {
        if (m_cinematicElements.ContainsKey(cinematic))
            m_cinematicElements[cinematic].SetAnimationTrigger(trigger);
    }

    public virtual void SetElementTrigger(string cinematicIdentifier, string trigger)
    {
        foreach (KeyValuePair<CinematicElementData, CinematicElement> cinematic in m_cinematicElements)
        {
            // Compares the asset's name and returns after the first hit, so if names repeat,
            // dictionary enumeration order decides which element gets the trigger.
            if (cinematic.Key.name == cinematicIdentifier)
            {
                cinematic.Value.SetAnimationTrigger(trigger);
                return;
            }
        }
    }

    public void FinishCinematic()
    {
        m_onCinematicFinish.SafeInvoke(this);
    }
}
