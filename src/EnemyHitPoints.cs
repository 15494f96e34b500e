/*
 * Tracks an enemy's hit points and runs its death sequence. Hits lower the count, and reaching
 * zero starts a coroutine that raises OnEnemyDeath, plays the kill effect, turns off physics,
 * colliders and renderers, and may spawn scarabs. OnEnable resets life and hit points, and Respawn
 * brings back the visuals and physics. IsAlive guards Kill so that the sequence starts only once
 * per life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class EnemyHitPoints : MonoBehaviour
{
	public System.Action OnEnemyDeath;
	public int _startingHitPoints = 5;
	public float _waitToKillSeconds = 0.5f;
	public bool _autoKillOnZeroHitPoints = true;

	public ParticleSystem _killEffect;
	public bool _ignoreScore;

	public bool IsAlive { get; private set; }
	public int CurrentHitPoints { get; private set; }
	public bool GivesScore { get; set; }

	public GameObject _scarabSpawnerPrefab;
	public int _scarabsRewardMin;
	public int _scarabsRewardMax;

	private bool _giveScarabs = true;

	public void HitFor(int hits)
	{
		CurrentHitPoints -= hits;

		// With auto-kill off, hit points can go below zero while the enemy stays alive.
		if (!_autoKillOnZeroHitPoints ||
			CurrentHitPoints > 0)
		{
			return;
		}

		Kill();
	}

	public void Hit()
	{
		HitFor(1);
	}

	public void Kill()
	{
		// A dead enemy is not killed again, so two hits in one frame run the death sequence once.
		if (!IsAlive)
		{
			return;
		}

		StartCoroutine(KillCoroutine());
	}

	private IEnumerator KillCoroutine()
	{
		// Cleared before OnEnemyDeath, so handlers and any later Kill calls already see the enemy
		// as dead.
		IsAlive = false;

		if (OnEnemyDeath != null)
		{
			OnEnemyDeath();
		}

		// Without an effect the object is just deactivated. Enabling it again runs OnEnable, which
		// resets life and hit points.
		if (_killEffect == null)
		{
			gameObject.SetActive(false);
			yield break;
		}

		_killEffect.Play();
		rigidbody.isKinematic = true;

		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
			col.enabled = false;
		}

		yield return new WaitForSeconds(_waitToKillSeconds);

		var renderes = new List<Renderer>(GetComponentsInChildren<SkinnedMeshRenderer>());
		renderes.AddRange(GetComponentsInChildren<MeshRenderer>());

		// Drop Scarabs
		if (GivesScore &&
		    _giveScarabs &&
		    _scarabSpawnerPrefab != null &&
		    _scarabsRewardMin > 0)
		{
			// A maximum below the minimum is raised to it, so a minimum of 3 with a maximum of 1
			// always gives 3.
			if (_scarabsRewardMax < _scarabsRewardMin)
			{
				_scarabsRewardMax = _scarabsRewardMin;
			}

			// This flag lasts for the lifetime of the component and Respawn does not set it back,
			// so an enemy drops scarabs at most once.
			_giveScarabs = false;
			Transform trans = transform;
			var scarabSpawner =
				(Instantiate(_scarabSpawnerPrefab, trans.position, Quaternion.identity) as GameObject)
					.GetComponent<ScarabSpawner>();

			// The integer Range excludes its upper bound, hence the +1: a minimum of 2 and a
			// maximum of 4 yield 2, 3 or 4.
			int scarabCount = UnityEngine.Random.Range(_scarabsRewardMin, _scarabsRewardMax + 1);

			scarabSpawner.SpawnScarabs(scarabCount, true);
		}

		foreach (Renderer rendererCmp in renderes)
		{
			rendererCmp.enabled = false;
		}

		while (_killEffect.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public void Respawn()
	{
		var renderes = new List<Renderer>(GetComponentsInChildren<SkinnedMeshRenderer>());
		renderes.AddRange(GetComponentsInChildren<MeshRenderer>());

		foreach (Renderer rendererCmp in renderes)
		{
			rendererCmp.enabled = true;
		}

		// Colliders on children are re-enabled too, as the death sequence disabled them all.
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
			col.enabled = true;
		}

		// Hit points are not reset here; SetHitPoints or a re-enable restores them.
		rigidbody.isKinematic = false;
		IsAlive = true;
	}

	public void SetHitPoints(int amount)
	{
		if (amount <= 0)
		{
			Debug.LogError("Amount cannot be smaller or equal to zero. This would otheriwse Kill the player.");
			return;
		}

		CurrentHitPoints = amount;
	}

	protected void Awake()
	{
	}

	protected void OnEnable()
	{
		IsAlive = true;
		CurrentHitPoints = _startingHitPoints;

		if (_killEffect == null)
		{
			Debug.LogWarning(string.Format("Enemy {0} has no kill effect. Are you sure you do not want a glorious death to your enemy?",
			                               gameObject.name));
		}

		if (CurrentHitPoints <= 0)
		{
			Debug.LogWarning(string.Format("Enemy {0} has zero or less hit points at start up... Bye bye!",
			                               gameObject.name));

			Kill();
		}
	}
}
