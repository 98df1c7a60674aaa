/*
 * Writes a given message into the Text on its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxSady : MonoBehaviour
{
    public void UpdateMessage(string message)
    {
        GetComponent<Text>().text = message;
    }
}
