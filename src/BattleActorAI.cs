/*
 * Enemy decision logic stored as an asset. ExecuteLogic keeps the nodes whose conditions all pass,
 * then rolls each survivor's success chance on its own. It runs the action of the highest-priority
 * survivor, or of the fallback node when none survives. AINode holds the conditions, the action,
 * the chance and the priority.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName ="Sybevik/Data/AI/Enemy AI")]
public class BattleActorAI : ScriptableObject
{
    [SerializeField]
    private List<AINode> m_aiNodes;

    [SerializeField]
    private AINode m_fallbackNode;

    public void ExecuteLogic(int turn , BattleActorEnemy source , BattleField field)
    {
        List<AINode> approvedNodes = new List<AINode>();
        foreach (AINode node in m_aiNodes)
        {
            if (node.Check(turn, source, field))
            {
                approvedNodes.Add(node);
            }
        }

        List<AINode> approvedNodesBySuccessPercentage = new List<AINode>();
        foreach (AINode node in approvedNodes)
        {
            // Each node gets its own roll, so a lower-priority node can win when a higher one
            // passes its conditions but fails its roll.
            if (DefaultSuccessCheck(node.SuccessProbability))
            {
                approvedNodesBySuccessPercentage.Add(node);
            }
        }

        AINode selectedNode;

        if (approvedNodesBySuccessPercentage.Count>0)
        {
            // Sorts by Priority in descending order. List.Sort is not stable, so the order among
            // equal priorities is not guaranteed.
            approvedNodesBySuccessPercentage.Sort((a, b) => { return -1 * a.Priority.CompareTo(b.Priority); });
            selectedNode = approvedNodesBySuccessPercentage[0];
        }
        else
        {
            // The fallback node is used without checking its conditions or its success chance.
            selectedNode = m_fallbackNode;
        }

        selectedNode.Action.Act(turn, source, field);
    }

    protected bool DefaultSuccessCheck (int successPercentage)
    {
        // Rolls 0..99: a value of 50 passes on 50 of 100 rolls, 0 never passes, and 100 or more
        // always passes.
        int rnd = UnityEngine.Random.Range(0, 100);
        return successPercentage > rnd;
    }
}

[System.Serializable]
public class AINode
{
    public List<AICondition> Conditions;
    public AIAction Action;
    public int SuccessProbability;
    public int Priority;

    public bool Check(int turn, BattleActorEnemy source, BattleField field)
    {
        // Stops at the first failing condition. An empty or all-passing list returns true.
        foreach (AICondition condition in Conditions)
        {
            if (!condition.Decide(turn, source, field))
            {
                return false;
            }
        }
        return true;
    }
}
