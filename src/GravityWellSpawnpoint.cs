/*
 * Spawn point that releases creatures into a child gravity well instead of showing them in place.
 * Creatures and death effects come from two pools. A lookup reuses an inactive instance of the
 * right kind or else instantiates and adds a new one, so the pools only grow. Spawn fails while
 * the point is cooling down. Otherwise it brings up a creature one unit above the point, facing
 * the rotation set by LookAtObject, plays the tinted spawn effect and starts the cooldown.
 * SetTimeout reuses its range as the well's force, and Disable hides every pooled creature.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityWellSpawnPoint : Spawnpoint {
	[Space(10)]
	public Range _timeout;
	public GameObject FXPrefab;
	[SerializeField]
	public Quaternion lookRotation;
	public List <GravityWellCreature> pooledCreatures;
	public List <GravityWellCreatureFX> pooledFX;
	public Vector3 rotation;
	public Vector3 spawnPoint;

	[Space(10)]
	private GravityWell _gravityWell;
	private ParticleSystem _gravityWellEffect;



	public void Activate () {
		_gravityWell.Activate();
	}

	public override void Disable () {
		for(int i = 0; i < pooledCreatures.Count; i++) {
			pooledCreatures[i].gameObject.SetActive(false);
		}
	}

	public override void LookAtObject (Transform lookAt) {
		Vector3 targetTransform = lookAt.position - this.transform.position;
		// Zeroing the vertical component keeps the facing horizontal, so creatures yaw toward the
		// target without pitching.
		targetTransform.y = 0;
		lookRotation = Quaternion.LookRotation(targetTransform);
		rotation = lookRotation.eulerAngles;
	}

	public void PlayEffectAt (Vector3 position, Creature creature) {
		GravityWellCreatureFX VFX = GetCreatureFX();
		VFX.PlayAt(position, creature);
	}

	public void RemoveEnemy(Rigidbody affectedRigidbody) {
		_gravityWell._objectsInGravityWell.Remove(affectedRigidbody);
		_gravityWell.RemoveWellEffect(affectedRigidbody);
	}

	public void SetColour(Color color) {
		_gravityWellEffect.startColor = color;
	}

	public override void SetTimeout (Range range) {
		_timeout = range;
		// The timeout range becomes a force: a range of 2 to 4 yields a force between 200 and 400,
		// drawn once per call.
		_gravityWell._force = Random.Range(_timeout.min, _timeout.max) * 100;
	}

	public override bool Spawn (Creature creature) {
		if (isAvailable) {
			GravityWellCreature instance = GetCreature(creature.creatureType);
			if (creature.creatureType == CreatureType.Geemy1) {
				// The type is replaced by whichever variant the model's Hagareemite enabled, so
				// the instance reports the variant it shows.
				instance._creatureType = instance.GetComponent<Hagareemite>().GetEnabledGeemy();
			}
			_spawnEffect.startColor = creature.FXColors._spawn;
			_spawnEffect.Play();
			isAvailable = false;
			StartCoroutine(StartCooldown());
			return true;
		}
		return false;
	}

	GravityWellCreature CreateCreature(CreatureType creature) {
		GameObject newobj = (GameObject)Instantiate(GetCreatureGameObject(creature), spawnPoint, lookRotation);
		GravityWellCreature newWellCreature = newobj.GetComponent<GravityWellCreature>();
		newWellCreature._creatureType = creature;
		newWellCreature._well = this;
		newWellCreature.gameObject.SetActive(true);
		pooledCreatures.Add(newWellCreature);
		return newWellCreature;
	}

	GameObject GetCreatureGameObject(CreatureType creature) {
		switch(creature) {
		case CreatureType.Snake: return _snake;
		case CreatureType.Scorpion: return _scorpion;
		case CreatureType.Geemy1: return _geemy;
		case CreatureType.Geemy2: return _geemy;
		case CreatureType.Geemy3: return _geemy;
		}
		return new GameObject();
	}

	GravityWellCreatureFX CreateCreatureFX() {
		GameObject newobj = (GameObject)Instantiate(FXPrefab);
		GravityWellCreatureFX newWellCreatureFX = newobj.GetComponent<GravityWellCreatureFX>();
		pooledFX.Add(newWellCreatureFX);
		return newWellCreatureFX;
	}

	GravityWellCreature GetCreature(CreatureType creature) {
		for(int i = 0; i < pooledCreatures.Count; i++) {
			// A match needs both the same type and an inactive instance; active ones are still in
			// play.
			if (pooledCreatures[i].IsSameType(creature) && !pooledCreatures[i].gameObject.activeInHierarchy) {
				pooledCreatures[i].Reset(spawnPoint, lookRotation);
				pooledCreatures[i].gameObject.SetActive(true);
				return pooledCreatures[i];
			}
		}
		return CreateCreature(creature);
	}

	GravityWellCreatureFX GetCreatureFX() {
		for (int i = 0; i < pooledFX.Count; i++) {
			if (!pooledFX[i].gameObject.activeInHierarchy) {
				pooledFX[i].gameObject.SetActive(true);
				return pooledFX[i];
			}
		}
		return CreateCreatureFX();
	}

	protected override void Awake () {
		base.Awake();
		pooledCreatures = new List<GravityWellCreature>();
		pooledFX = new List<GravityWellCreatureFX>();
		// The spawn position is fixed here, one unit above the point, so moving the point later
		// does not move it.
		spawnPoint = this.transform.position + new Vector3(0, 1, 0);
		_gravityWell = GetComponentInChildren<GravityWell>();
		_spawnEffect = GetComponentInChildren<ParticleSystem>();
		_gravityWellEffect = _gravityWell.GetComponentInChildren<ParticleSystem>();

		// The inspector Euler rotation sets the initial facing, which is used until LookAtObject
		// replaces it.
		lookRotation = Quaternion.Euler(rotation);
	}
}
