/*
 * Publishes the player object through the static Instance, set in Awake.
 */
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public static FPSPlayer Instance;

    public GameObject emp;

    void Awake()
    {
        Instance = this;
    }
}
