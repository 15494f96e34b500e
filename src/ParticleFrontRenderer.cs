/*
 * Puts this object's particles on the UIFrontRender sorting layer on enable.
 */
using UnityEngine;

public class ParticleFrontRenderer : MonoBehaviour {

	protected void OnEnable () {
	    particleSystem.renderer.sortingLayerName = "UIFrontRender";
	}
}
