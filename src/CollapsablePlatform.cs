/*
 * When the player leaves the trigger, the platform becomes physics-driven, starts falling at 2
 * units per second, and is destroyed two seconds later.
 */
using UnityEngine;

public class CollapsablePlatform : MonoBehaviour {
	public Rigidbody _rigidbody;

	private void OnTriggerExit (Collider other) {
		if (other.CompareTag("Player")) {
			_rigidbody.isKinematic = false;
			_rigidbody.velocity = Vector3.down * 2;
			Destroy(gameObject, 2);
		}
	}
}
