/*
 * Sends the player's navigation agent toward the position of a given point.
 */
using UnityEngine;
using UnityEngine.AI;

public class InputControl : MonoBehaviour
{
    public NavMeshAgent playerAgent;

    public void SetPlayerDest(Transform point)
    {
        playerAgent.SetDestination(point.position);
    }
}
