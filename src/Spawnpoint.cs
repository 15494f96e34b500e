/*
 * Base class for spawn points run by a SpawnpointManager. It holds the three creature models, the
 * spawn effect and the availability flag. It declares the spawn, disable, timeout and facing
 * operations that subclasses implement.
 */
using UnityEngine;
using System.Collections;

public abstract class Spawnpoint : MonoBehaviour {
	[HideInInspector]
	public SpawnpointManager _manager;
	public float _cooldown;
	protected bool isAvailable = true;

	public GameObject _snake;
	public GameObject _scorpion;
	public GameObject _geemy;

	protected ParticleSystem _spawnEffect;

	public abstract bool Spawn (Creature creature);
	public abstract void Disable ();
	public abstract void SetTimeout (Range range);
	public abstract void LookAtObject (Transform lookAt);

	public IEnumerator StartCooldown() {
		yield return new WaitForSeconds(_cooldown);
		// Availability returns only after _cooldown seconds; subclasses clear the flag when they
		// spawn.
		isAvailable = true;
	}

	protected virtual void Awake () {
		_spawnEffect = GetComponentInChildren<ParticleSystem>();
	}
}
