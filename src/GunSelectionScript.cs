using UnityEngine;

/// <summary>
/// Raises GunSelectionClicked when the gun button, a DelegateHandler, is clicked.
/// </summary>
public class GunSelectionScript : MonoBehaviour
{
    public event System.Action GunSelectionClicked;

    void OnEnable()
    {
        DelegateHandler.buttonClickDelegate += OnGunClicked;
    }

    void OnDisable()
    {
        DelegateHandler.buttonClickDelegate -= OnGunClicked;
    }

    void OnGunClicked()
    {
        if (GunSelectionClicked != null)
        {
            GunSelectionClicked();
        }
    }
}
