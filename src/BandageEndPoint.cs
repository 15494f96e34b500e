/*
 * Sticks a band's end point to what it hits and keeps it from tunnelling. On a collision with a
 * layer in _sticksTo (or any layer when the mask is -1), it raises OnStickBandage with the first
 * contact point and then removes itself. Each physics step it linecasts from the last position to
 * the current one and snaps the body onto a solid hit.
 */
using UnityEngine;
using System;

public class BandageEndPoint : MonoBehaviour {
	
	#region Public Events
	public Action<Vector3, GameObject> OnStickBandage;
	#endregion
	
	#region Private Fields
	private Rigidbody _rigidBody;
	private Vector3 _lastPosition;
	#endregion

	#region Public Fields
	public LayerMask _sticksTo = -1;
	public LayerMask _linecastCheck = -1;
	#endregion

	#region Unity Methods
	protected void OnCollisionEnter(Collision collision)
	{
		// A layer number becomes its mask bit; for example, layer 8 gives 256.
		int objectLayer = 1 << collision.gameObject.layer;
		if (_sticksTo == -1 || (objectLayer & _sticksTo.value) != 0)
		{
			if (OnStickBandage != null)
			{
				OnStickBandage(collision.contacts[0].point, collision.gameObject);
			}
			Destroy(this);
		}
	}

	protected void Awake()
	{
		_rigidBody = rigidbody;
	}

	protected void OnEnable()
	{
		_lastPosition = _rigidBody.position;
	}

	protected void FixedUpdate()
	{
		Vector3 rgbPosition = _rigidBody.position;
		Vector3 direction = rgbPosition - _lastPosition;
		direction.Normalize();
		RaycastHit hit;
		// The start is moved 0.05 units back along the motion so a surface the point already
		// touches is still found.
		if (Physics.Linecast(_lastPosition - direction * 0.05f, rgbPosition, out hit, _linecastCheck.value))
		{
			if (hit.collider.enabled && !hit.collider.isTrigger)
			{
				_rigidBody.MovePosition(hit.point);
			}
		}
		_lastPosition = _rigidBody.position;
	}
	#endregion
}
