/*
 * Instantiates a prefab as a child of an actor's grid object at a grid offset; it is skipped when
 * the actor has no grid instance.
 */
using UnityEngine;

public class CreateDestroyChildEntityObj : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_actorData;

    [SerializeField]
    private GameObject m_prefab;

    [SerializeField]
    private Vector2Int m_offsetPosition;

    private Actor m_actor;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);

        if(m_actor != null && m_actor.GridBehaviourInstance != null)
        {
            GameObject gameObject = Object.Instantiate(m_prefab);

            // Renaming drops the "(Clone)" suffix Unity adds, so the child carries the prefab's
            // name.
            gameObject.name = m_prefab.name;

            gameObject.transform.SetParent(m_actor.GridBehaviourInstance.transform);

            // z is 0, so offset (1, -2) puts the child at local (1, -2, 0).
            gameObject.transform.localPosition = new Vector3(m_offsetPosition.x, m_offsetPosition.y);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
