/*
 * Relays button clicks to a static delegate shared by all instances.
 */
using UnityEngine;

public class DelegateHandler : MonoBehaviour {
	
	public static OnButtonClickDelegate buttonClickDelegate;

	public delegate void OnButtonClickDelegate();

	public void OnButtonClick()
	{
		// A click with no delegate assigned is ignored.
		if (buttonClickDelegate != null)
		{
			buttonClickDelegate();
		}
	}
	
}
