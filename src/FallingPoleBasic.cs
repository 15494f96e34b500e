/*
 * Makes a platform fall some time after something touches the pole, and can put it back. A
 * collision from a tracked object starts FallOff, which ignores repeats while a fall is under way.
 * FallOff shows a warning, detaches any bandages that touched the pole, disables this collider and
 * hands the platform to physics. It then either destroys the platform or starts Respawn, which
 * restores it and allows the next fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingPoleBasic : MonoBehaviour
{
	public ParticleSystem _warningEffect;
	public ParticleSystem _breakingEffect;
	public Transform _fallingPlatform;
	public LayerMask _trackedLayers = -1;
	public float _fallOffTimeSeconds = 5f;
	public bool _respawn = true;
	public float _respawnTimeSeconds = 5f;

	private Rigidbody _fallingPlatformRigidBody;
	private Transform _cachedTransform;
	private Vector3 _fallingPlatformOffset;

	private Collider _collider;
	private bool _hasFallingSequenceStarted;

	private List<Bandage> _bandagesAttached = new List<Bandage>();

	private IEnumerator FallOff()
	{
		if (_hasFallingSequenceStarted)
		{
			yield break;
		}

		_hasFallingSequenceStarted = true;

		// The two waits add up to _fallOffTimeSeconds, with the warning in the last 3 seconds: at
		// 5 seconds, 2 seconds pass before the warning.
		yield return new WaitForSeconds(_fallOffTimeSeconds - 3);

		if (_warningEffect != null)
		{
			_warningEffect.Play();
		}

		yield return new WaitForSeconds(3);

		if (_breakingEffect != null)
		{
			_breakingEffect.Play();
		}

		if (_bandagesAttached.Count > 0)
		{
			foreach (Bandage bandage in _bandagesAttached)
			{
				if (bandage != null)
				{
					GameManager.Instance.ActionManager.BandageManager.Detach(bandage);
				}
			}

			_bandagesAttached.Clear();
		}

		_collider.enabled = false;
		_fallingPlatformRigidBody.isKinematic = false;
		_fallingPlatformRigidBody.WakeUp();

		// Without respawn the started flag is never cleared, so later collisions start no new
		// fall.
		if (!_respawn)
		{
			Destroy(_fallingPlatform.gameObject, 2);
			yield break;
		}

		StartCoroutine(Respawn());
	}

	private IEnumerator Respawn()
	{
		yield return new WaitForSeconds(_respawnTimeSeconds);

		_fallingPlatformRigidBody.isKinematic = true;
		_hasFallingSequenceStarted = false;
		_collider.enabled = true;
		_fallingPlatform.position = _cachedTransform.position;
		_fallingPlatform.localPosition = _fallingPlatformOffset;
		_fallingPlatform.rotation = _cachedTransform.rotation;
	}

	protected void Awake()
	{
		_cachedTransform = transform;
		_fallingPlatformRigidBody = _fallingPlatform.GetComponent<Rigidbody>();
		_fallingPlatformOffset = _fallingPlatform.localPosition;
		_collider = GetComponent<Collider>();
	}

	protected void OnCollisionEnter(Collision collision)
	{
		// Only layer 8 passes. A _trackedLayers value of -1 means every layer; otherwise the mask
		// must also include that layer.
		if (collision.gameObject.layer == 8)
		{
			int goLayer = 1 << collision.gameObject.layer;

			if (_trackedLayers != -1 &&
				(goLayer & _trackedLayers) == 0)
			{
				return;
			}

			var bandageCmp = collision.transform.GetComponentInParent<Bandage>();
			if (bandageCmp != null)
			{
				_bandagesAttached.Add(bandageCmp);
			}

			StartCoroutine(FallOff());
		}
	}
}
