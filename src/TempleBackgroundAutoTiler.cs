/*
 * Scales the material's texture tiling with the object's scale, so one tile spans 50 units.
 */
using UnityEngine;

public class TempleBackgroundAutoTiler : MonoBehaviour {

	private float tileSize = 50.0f;

	void Awake() {
		// http://docs.unity3d.com/Documentation/ScriptReference/Renderer-material.html
		renderer.material.mainTextureScale = transform.localScale / tileSize;
	}

}
