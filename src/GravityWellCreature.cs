/*
 * A pooled creature of a gravity well. On any collision it reports a hit or a miss through the
 * well's manager, then returns its rigidbody to the well and deactivates itself; Reset places it
 * again for reuse.
 */
using UnityEngine;

public class GravityWellCreature : MonoBehaviour 
{
	public GravityWellSpawnPoint _well;
	public CreatureType _creatureType;

	private Transform _cachedTransform;
	private Rigidbody _cachedRigidbody;
	private Hagareemite _geemy;

	/// <summary>
	/// Uses fields cached in Awake, so it must run after Awake. Clearing both velocities stops
	/// motion from its previous use carrying over.
	/// </summary>
	public void Reset(Vector3 position, Quaternion rotation)
	{
		_cachedTransform.position = position;
		_cachedTransform.rotation = rotation;

		_cachedRigidbody.velocity = Vector3.zero;
		_cachedRigidbody.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// Geemy1, Geemy2 and Geemy3 count as one kind, so Geemy1 matches Geemy2.
	/// </summary>
	public bool IsSameType(CreatureType creature)
	{
		if(creature == _creatureType)
			return true;

		if
		( 
			(creature == CreatureType.Geemy1 || creature == CreatureType.Geemy2 || creature == CreatureType.Geemy3)
			&&
			(_creatureType == CreatureType.Geemy1 || _creatureType == CreatureType.Geemy2 || _creatureType == CreatureType.Geemy3)
		)
			return true;

		return false;
	}
	
	private void Awake()
	{
		_cachedTransform = transform;
	    _cachedRigidbody = GetComponent<Rigidbody>();
		_geemy = GetComponent<Hagareemite>();
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Anything not on the Traps layer counts as a hit. A Traps hit raises OnMissEnemy only for
		// creatures without a Hagareemite component.
		if(collision.gameObject.layer != LayerMask.NameToLayer("Traps"))
		{
			if(_geemy != null)
				_creatureType = _geemy.GetEnabledGeemy();

			_well._manager.UpdateScore(_creatureType);
			
			//-- Track hits for post analytics on quit --//
			switch(_creatureType)
			{
				case CreatureType.Snake:		_well._manager.snakeGravityWellHit++;		break;
				case CreatureType.Scorpion:		_well._manager.scorpionsGravityWellHit++;	break;
				case CreatureType.Geemy1:		_well._manager.geemy1GravityWellHit++;		break;
				case CreatureType.Geemy2:		_well._manager.geemy2GravityWellHit++;		break;
				case CreatureType.Geemy3:		_well._manager.geemy3GravityWellHit++;		break;
			}

			_well.PlayEffectAt(_cachedTransform.position, _well._manager.GetCreature(_creatureType));
		}
		else if(_geemy == null)
		{
			if( _well._manager.OnMissEnemy != null )
				_well._manager.OnMissEnemy();
		}

		_well.RemoveEnemy(rigidbody);
		gameObject.SetActive(false);
	}
}
