/*
 * Drops boulders near this point while the trap is enabled, using one coroutine loop that
 * _isActive guards.
 */
using System.Collections;
using UnityEngine;

public class FallinBoulderScript : MonoBehaviour
{
	public GameObject _boulderPrefab;
	public bool _isActive;
	public bool _isRandomDelay;

	private Transform _tr;

	private void Awake()
	{
		_tr = transform;
	}

	public void EnableTrap(bool enable, bool isRandomDelay)
	{
		// The delay mode is updated even when the on/off state does not change.
		_isRandomDelay = isRandomDelay;

		if (enable == _isActive)
			return;

		if (enable)
		{
			StartCoroutine(DropBoulders());
		}
		else
		{
			// Stopping clears the flag and ends the loop at once, so enabling again starts a single
			// new loop.
			_isActive = false;
			StopAllCoroutines();
		}
	}

	IEnumerator DropBoulders()
	{
		if (_isActive)
		{
			yield break;
		}

		_isActive = true;

		while (_isActive)
		{
			// Spawns each boulder within 3 units either side on x, spins it with random torque and
			// removes it after 5 seconds.
			Vector3 startPosition = _tr.position + new Vector3(Random.Range(-3, 3f), 0, 0);
			GameObject newBoulder = Instantiate(_boulderPrefab, startPosition, Quaternion.identity) as GameObject;
			newBoulder.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-10, 10)) * 20, ForceMode.Acceleration);
			Destroy(newBoulder, 5);

			float delay;
			// Waits a fixed 3 seconds, or 1 to 2 seconds when the delay is random.
			if (!_isRandomDelay)
			{
				delay = 3f;
			}
			else
			{
				delay = Random.Range(1f, 2f);
			}

			yield return new WaitForSeconds(delay);
		}
	}
}
