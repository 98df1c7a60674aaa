/*
 * Declares a script that holds no fields and no behaviour.
 */
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{

}
