/*
 * Runs a breakable cage that carries a randomly chosen friend and shatters when the player hits it
 * hard enough. Initialise must follow Awake: Awake caches the child objects by name, then
 * Initialise places the cage, skins every piece by cage type, spawns the friend and starts
 * MoveCage. The collision handler stops that movement, scatters the pieces, plays effects, frees
 * and notifies the friend, and raises ActionCageDestroyed.
 */
using UnityEngine;
using System.Collections;

public class CageScript : MonoBehaviour 
{
	/// <summary>
	/// Player speeds below this value bounce off without breaking the cage.
	/// </summary>
	[Range(0,100)]
	public float _minImpactVelocity;

	public CageParams _cageParams;

	public Material _woodMaterial;
	public Material _goldMaterial;

	public AudioClip _woodBreakingSound;
	public AudioClip _goldBreakingSound;

	public GameObject[] _friends;

	private Transform _tr;
	private GameObject _cageBodyParent;
	private Transform _cageRope;
	private MeshRenderer[] _arrCageRenderers;
	private Rigidbody[] _arrCageRigidBodies;

	private GameObject _friendSelected; 
	private Transform _footPosition;

	private ParticleSystem _scarabParticleSystem;
	private ParticleSystem _pheroParticleSystem;
	private AudioSource _pheroExtraLifeSound;

	/// <summary>
	/// Kept so the collision handler can stop the movement coroutine that Initialise started.
	/// </summary>
	private IEnumerator _moveCageRoutine;

	public System.Action<CageType> ActionCageDestroyed;


	protected void Awake()
	{
		_tr = transform;

		_cageBodyParent = gameObject.FindChild("CageBody");
		_footPosition = (gameObject.FindChild("FootPosition")).transform;

		_arrCageRenderers = _cageBodyParent.GetComponentsInChildren<MeshRenderer>();
		_arrCageRigidBodies = _cageBodyParent.GetComponentsInChildren<Rigidbody>();

		_cageRope = gameObject.FindChild("Rope").transform;

		_scarabParticleSystem = (gameObject.FindChild("ScarabParticleSystem").GetComponent<ParticleSystem>());
		_pheroParticleSystem = (gameObject.FindChild("PheroParticleSystem").GetComponent<ParticleSystem>());

		_pheroExtraLifeSound = (gameObject.FindChild("PheroParticleSystem")).GetComponent<AudioSource>();
	}

	public void Initialise( CageParams cp )
	{
		_cageParams = cp;

		_tr.position = _cageParams.position;

		Material cageMaterial = _woodMaterial;

		// Wood is the fallback, so any type other than GoldCage keeps the wood material.
		switch( _cageParams.type )
		{
			case CageType.WoodCage:	cageMaterial = _woodMaterial;	break;
			case CageType.GoldCage:	cageMaterial = _goldMaterial;	break;
		}

		foreach( MeshRenderer cageRenderer in _arrCageRenderers )
		{
			cageRenderer.material = cageMaterial;
		}

		int friendIndex = Random.Range(0, _friends.Length);

		_friendSelected = Instantiate(_friends[friendIndex], _footPosition.position, _footPosition.rotation) as GameObject;
		// Parenting the friend to the cage makes it ride along with MoveCage until the cage
		// breaks.
		_friendSelected.transform.parent = _tr;

		_moveCageRoutine = MoveCage();
		StartCoroutine( _moveCageRoutine );
	}

	/// <summary>
	/// Runs once per physics step, and any component that passes a bound is negated. For example, x
	/// at 5.1 with maxX 5 and velocity.x 2 turns the velocity to -2. The check comes after the
	/// move, so the cage can overshoot a bound by one step.
	/// </summary>
	public IEnumerator MoveCage()
	{
		while( true )
		{
			_tr.position += _cageParams.velocity * Time.fixedDeltaTime;

			if( _tr.position.x < _cageParams.minX || _tr.position.x > _cageParams.maxX )
			{
				_cageParams.velocity = new Vector3( -_cageParams.velocity.x, _cageParams.velocity.y, _cageParams.velocity.z );
			}

			if( _tr.position.y < _cageParams.minY || _tr.position.y > _cageParams.maxY )
			{
				_cageParams.velocity = new Vector3( _cageParams.velocity.x, -_cageParams.velocity.y, _cageParams.velocity.z );
			}

			yield return new WaitForFixedUpdate();
		}
	}

	protected void OnCollisionEnter( Collision other )
	{
		if ( other.gameObject.tag == "Player" )
		{
			//-- Calculate impact speed --//
			float impactSpeed = other.gameObject.rigidbody.velocity.magnitude;
			if( impactSpeed < _minImpactVelocity )
				return;

			// Unparented first because the cage is destroyed 8 seconds later and would take its
			// children with it.
			_friendSelected.transform.parent = null;

			if( _moveCageRoutine != null )
				StopCoroutine( _moveCageRoutine );

			// The player keeps its vertical speed and loses z, and its x speed is floored at -7:
			// -12 becomes -7 while 5 stays 5.
			Vector3 vec = new Vector3(0, other.rigidbody.velocity.y, 0);
			Vector3 vec2 = new Vector3( Mathf.Clamp(other.rigidbody.velocity.x, -7, 1000), 0, 0);

			other.rigidbody.velocity = vec2 + vec;
			// Removing the cage's own rigidbody and collider stops later contacts from re-entering
			// this handler.
			Destroy(rigidbody);
			Destroy(collider);

			audio.pitch = Random.Range(1.0f, 2.0f);

			switch( _cageParams.type )
			{
				case CageType.WoodCage:	audio.PlayOneShot(_woodBreakingSound);	break;
				case CageType.GoldCage:	audio.PlayOneShot(_goldBreakingSound);	break;
			}

			// The explosion origin is the midpoint between the player and the cage.
			Vector3 pos = Vector3.Lerp(other.transform.position, transform.position, 0.5f);

			int i = 0;
			// Each piece becomes physical and is pushed from pos with force impactSpeed*30 (radius
			// 50, upwards modifier 10). It also gets a random integer torque, is detached, and is
			// destroyed after 8 seconds.
			while( i < _arrCageRigidBodies.Length )  
			{
					_arrCageRigidBodies[i].isKinematic = false;
					_arrCageRigidBodies[i].WakeUp();
					_arrCageRigidBodies[i].AddExplosionForce( impactSpeed * 30, pos,50f, 10f);
					_arrCageRigidBodies[i].AddTorque(impactSpeed * new Vector3( Random.Range(-10,10), Random.Range(-10,10), Random.Range(-10,10) ));
					_arrCageRigidBodies[i].transform.parent = null;

					Destroy( _arrCageRigidBodies[i].gameObject, 8 );
					++i;
			}

			_scarabParticleSystem.maxParticles = _cageParams.scarabs;
			_scarabParticleSystem.transform.position=_tr.position;
			_scarabParticleSystem.Play();

			if( _cageParams.type == CageType.GoldCage && _cageParams.allowExtraLife )
			{
				_pheroParticleSystem.transform.position = _tr.position;
				_pheroParticleSystem.Play();
				StartCoroutine( CoroutinePlayDelayedSound(_pheroExtraLifeSound, 0.85f) );
			}

			StartCoroutine( RemoveRope() );

			Destroy(gameObject, 8 );

			if (_friendSelected != null)
				_friendSelected.GetComponent<GeemyController> ().GeemySaved ();

			if( ActionCageDestroyed != null )
				ActionCageDestroyed( _cageParams.type );
		}
	}

	private IEnumerator CoroutinePlayDelayedSound( AudioSource audioSource, float delayInSeconds )
	{
		yield return new WaitForSeconds( delayInSeconds );
		audioSource.Play();
	}

	/// <summary>
	/// Slides the rope upward at 30 units per second, and the loop ends only when this object is
	/// destroyed.
	/// </summary>
	private IEnumerator RemoveRope()
	{
		while( true )
		{
			_cageRope.Translate(Vector3.up * Time.deltaTime * 30);
			yield return new WaitForFixedUpdate();
		}
	}
}
