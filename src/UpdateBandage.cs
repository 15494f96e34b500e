/*
 * Each frame redraws a two-point line from this object's Start position to phero's current
 * position.
 */
using UnityEngine;

public class UpdateBandage : MonoBehaviour {
	
	public Vector3 startPoint;
	public Transform phero;
	
	private LineRenderer _cachedLineRenderer;

	private void Start() {
		_cachedLineRenderer = GetComponent<LineRenderer>();
		// Captured once, so moving this object later leaves the line's anchor in place.
		startPoint = transform.position;

		if (phero == null) {
			Debug.LogError("Phero is not assigned to UpdateBandage script.");
		}
	}

	protected void Update () {
		UpdateBandageLine();
	}
	
	public void UpdateBandageLine () {
		_cachedLineRenderer.SetPosition(0, startPoint);
		_cachedLineRenderer.SetPosition(1, phero.position);
	}
	
	
	
}
