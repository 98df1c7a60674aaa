// Replacement for the off-screen indicator asset's DemoScript: keeps the enemies it points at.
// Drawing the arrows is the renderer's and is not written.
using System.Collections.Generic;
using UnityEngine;

public class DemoScript : MonoBehaviour
{
    public List<GameObject> targets = new List<GameObject>();

    public void AddTargetEnemy(GameObject enemy)
    {
        if (!targets.Contains(enemy))
        {
            targets.Add(enemy);
        }
    }

    public void RemoveTargetEnemy(GameObject enemy)
    {
        targets.Remove(enemy);
    }
}
