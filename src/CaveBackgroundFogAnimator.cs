/*
 * Scrolls the texture offset one unit per _periodicTime seconds.
 */
using UnityEngine;

public class CaveBackgroundFogAnimator : MonoBehaviour {
	
	public float _periodicTime = 20;
	
	private void Update() {
		renderer.material.mainTextureOffset = new Vector2(Time.time / _periodicTime, 0);
	}
}
