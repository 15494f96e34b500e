/*
 * Shows or hides the device's native activity spinner, using the large Android style when showing
 * it.
 */
using UnityEngine;

public static class Device
{
	public static void ShowActivityIndicator()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
	}
	
	public static void HideActivityIndicator()
	{
		Handheld.StopActivityIndicator();
	}
}
