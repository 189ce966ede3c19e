/*
 * Portrait object that reparents itself under a given transform and drives its Animator by trigger
 * name; the Animator is looked up once on first use and then cached.
 */
using UnityEngine;

public class AnimatedPortrait : MonoBehaviour
{
    private Animator            m_actorAnimator           = null;
    public  Animator            ActorAnimator               {  get { if (m_actorAnimator == null) m_actorAnimator = GetComponent<Animator>();   return m_actorAnimator; } }

    public void Initialize(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    public void PlayAnimation(string stateName)
    {
        ActorAnimator.SetTrigger(stateName);
    }

    public float GetClipDuration(string stateName)
    {
        return ActorAnimator.GetClipDuration(stateName);
    }
}
