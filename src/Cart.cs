using UnityEngine;
using System.Collections;

/// <summary>
/// A rolling obstacle reused from a pool; it deactivates itself once it has travelled the
/// precomputed distance.
/// </summary>
public class Cart : MonoBehaviour {
	
	public GameObject geemy;
	
	public float _speed;
	
	public RotateWheel[] _wheels;
	
	private Transform _cachedTransform;
	private Rigidbody _cachedRigidbody;
	
	public SoundEffectManager _sound;
	public ParticleSystem _scarabs;
	public AudioSource _audioSource;
	public AudioClip[] _clips;
	
	public int _score;
	
	
	public void EmitScarabs() {	
		// The particle cap equals the cart's score, so a small cart releases at most 5 scarabs and
		// a big one 3.
		_scarabs.maxParticles = _score;
		_scarabs.Play();
		_sound.Play();
	}
	
	public void SpawnAt(Vector3 cartStart, Vector3 cartEnd, float precomputedDistance, float speed, CartSize size) {
		
		switch(size) {
		case CartSize.Small:
			_score = 5;
			geemy.SetActive(true);
			_cachedTransform.localScale = Vector3.one;
			// Small carts get a random clip and pitch so back-to-back carts don't sound identical;
			// big carts never play this sound.
			_audioSource.clip = _clips[Random.Range(0, _clips.Length)];
			_audioSource.pitch = Random.Range(0.9f, 1.1f);
			StartCoroutine(PlaySound());
			break;
		case CartSize.Big:
			_score = 3;
			geemy.SetActive(false);
			_cachedTransform.localScale = Vector3.one * 1.5f;
			
			// EXPERIMENTAL: WE APPLYING A VARIABLE PLACEMENT FOR THIS BIG ASS OBSTACLE    
			cartStart += new Vector3(0, 0.6f, 0);
			cartEnd += new Vector3(0, 0.6f, 0);
			break;
		}
		
		// Position is set after the big-cart offset so both ends of the path are raised by 0.6.
		_cachedTransform.position = cartStart;
		
		ChangeSpeed(speed);
		
		StartCoroutine(MoveBetweenPoints(cartStart, cartEnd, precomputedDistance, speed));
	}
	
	public void ChangeSpeed(float newSpeed) {
		_speed = newSpeed;
		
		// Wheel spin in degrees per second for rolling without slipping on a wheel of
		// circumference 2.5π; 1 unit/sec gives 360/(2.5π) ≈ 45.84.
		float newWheelSpeed = _speed / (Mathf.PI * 2.5f) * 360f; // 1 UNIT/SEC IS EQUAL TO 45.84 degrees/sec  IT's LINEAR MOVEMENT
		
		for (int i=0; i < _wheels.Length; i++) {
			_wheels[i]._speed = newWheelSpeed;
		}
	}
	
	private IEnumerator MoveBetweenPoints(Vector3 cartStart, Vector3 cartEnd, float precomputedDistance, float speed) {
		// Travel time comes from distance and speed rather than from checking position, so a
		// collision that slows the cart does not extend its life.
		float tTotal = precomputedDistance / speed;
		float tNow = 0;
		
		// Move the cart	
		_cachedRigidbody.velocity = new Vector3(_speed, 0, 0);
		
		while(tNow < tTotal) {
			// Time keeps accumulating while the cart is inactive only if the coroutine runs;
			// disabling the object stops it.
			tNow += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// Stop the cart's movement and disable the object
		// Resting the velocity and angular velocity in case there was a collision and it is still rolling
		
		_cachedRigidbody.velocity = Vector3.zero;
		_cachedRigidbody.angularVelocity = Vector3.zero;
		
		gameObject.SetActive(false);
	}
	
	private IEnumerator PlaySound() {
		yield return new WaitForSeconds(Random.Range(0.9f, 1.5f));
		_audioSource.Play();
	}
	
	
	protected void Awake() {
		_cachedTransform = transform;
		_cachedRigidbody = GetComponent<Rigidbody>();
	}
	
	
	
}
