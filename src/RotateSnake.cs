/*
 * Spins this object about its local X axis at _speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateSnake : MonoBehaviour {
	private Transform _cachedTransform;
	public float _speed = 70f;

	protected void Update () {
		_cachedTransform.Rotate(Vector3.right * _speed * Time.deltaTime);
	}

	protected void Awake () {
		_cachedTransform = transform;
	}
}
