/*
 * Marks an enemy and records, through getAlert, that it was alerted.
 */
using UnityEngine;

public class TerroristController : MonoBehaviour
{
    public bool alerted;

    public void getAlert()
    {
        alerted = true;
    }
}
