using UnityEngine;

/// <summary>
/// Not an AIAction, so it cannot be assigned to AINode.Action.
/// </summary>
public class AIUseItemAction : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
