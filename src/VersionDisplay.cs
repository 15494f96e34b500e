/*
 * Shows the version string from Constants in the text field on Awake.
 */
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour
{
	public Text txtVersion;
	private void Awake()
	{
		txtVersion.text = Constants.GAME_VERSION;
	}
}
