/*
 * Component with an empty Awake and no other members.
 */
using UnityEngine;

public class EntityController : MonoBehaviour
{
    private void Awake()
    {
    }
}
