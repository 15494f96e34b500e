using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Spawns pooled carts on a loop; a spawn needs both the cooldown and the random spawn gap to have
/// passed.
/// </summary>
public class CartManager : MonoBehaviour {
	
	public float _cooldown;
	public GameObject _cartPrefab;
	
	[Tooltip("Position at which the cart will start.")]
	public Vector3 cartStartPoint;
	[Tooltip("Position at which the cart will disappear and be recycled.")]
	public Vector3 cartEndPoint;
	
	private float startToEndDistance;
		
	public List<Cart> pooledCarts;
	
	private Probability randomCartGenerator;
	
	
	public Range _speed;
	public Range _spawnFrequency;
	
	public bool isAvailable = true;

	public void StartSpawning(float delay) {
		StartCoroutine(Spawn(delay));
	}
	
	public void StopSpawning() {
		StopAllCoroutines();
		// The cooldown that would have reset this is stopped too.
		isAvailable = true;
	}
	
	public void SetProbability(Probability newProbability) {
		randomCartGenerator	= newProbability;
	}
	
	public IEnumerator Spawn(float delay) {
		yield return new WaitForSeconds(delay);
		
		while(true) {
			if(isAvailable) {
				Cart activatedCart = GetCart();
								
				// SetProbability must have been called before spawning starts, or this throws.
				CartSize cartType = randomCartGenerator.RandomCart();
				
				float speed = Random.Range(_speed.min, _speed.max); 
				 
				// cart will start from top point and move to last point over a period of time						
				activatedCart.SpawnAt(cartStartPoint , cartEndPoint , startToEndDistance, speed, cartType);
				
				// start the triggering delay for the next spawn
				isAvailable = false;
				// The cooldown runs alongside the spawn gap, so the effective wait is the longer
				// of _cooldown and the random gap.
				StartCoroutine(StartCooldown());
				
				float nextCartAt = Random.Range(_spawnFrequency.min, _spawnFrequency.max);
				
				yield return new WaitForSeconds(nextCartAt);
			} else {
				yield return null;
			}
		}
	}
	
	public IEnumerator StartCooldown() {
		yield return new WaitForSeconds(_cooldown);
		isAvailable = true;
	}
	
	
	private Cart CreateCart() {
		GameObject cartInstance = Instantiate(_cartPrefab) as GameObject;
		Cart cart = cartInstance.GetComponent<Cart>();
		pooledCarts.Add(cart);
		
		return cart;
	}
	
	/// <summary>
	/// Inactive carts are reused first; the pool only grows when every cart is still on screen.
	/// </summary>
	private Cart GetCart() {
		
		for (int i = 0; i < pooledCarts.Count; i++) {
			if (pooledCarts[i].gameObject.activeInHierarchy == false) {
				// we'll activate it now
				pooledCarts[i].gameObject.SetActive(true);
				return pooledCarts[i];
			}
		}
		
		// no available cart to recycle, we need to create a new one
		return CreateCart();
	}
	
	
	void Awake() {
		pooledCarts = new List<Cart>();
		
		// Computed once in Awake, so moving the start or end point later has no effect on travel
		// time.
		startToEndDistance = Vector3.Distance(cartStartPoint, cartEndPoint);
	}
	
}
