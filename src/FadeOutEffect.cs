/*
 * Turns the white screen graphic on at start, then hands it to FadeOutGraphic with a duration of
 * 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeOutEffect : MonoBehaviour
{
	public Graphic _whiteScreen;

	void Start()
	{
		_whiteScreen.enabled = true;
		this.FadeOutGraphic(_whiteScreen, 1.5f);
	}
}
