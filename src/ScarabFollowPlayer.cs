/*
 * Flies a scarab toward the player with an accelerating lerp and, once it is within 0.5 units,
 * hides its mesh, plays its sound, stops its particles and destroys it after the sound ends.
 */
using UnityEngine;
using System.Collections;

public class ScarabFollowPlayer : MonoBehaviour
{
	public float _initialSpeed = 5;
	
	private Transform _trans;
	private Transform _player;
	private ParticleSystem _particles;
	
	
	public void MoveToPlayer()
	{
		StartCoroutine(MoveToPlayerCoroutine());
	}

	
	
	private IEnumerator MoveToPlayerCoroutine()
	{
		float distance = Vector3.Distance(_trans.position, _player.position);
		float speed = _initialSpeed;
		float totalTime = Time.deltaTime;
		
		while (distance > 0.5f)
		{
			_trans.position = Vector3.Lerp(_trans.position, _player.position, speed * Time.deltaTime);
			distance = Vector3.Distance(_trans.position, _player.position);
			totalTime += Time.deltaTime;
			// Speed grows by the elapsed time each step: with _initialSpeed 5 and 0.02 s steps it
			// goes 5, 5.2, 5.5, so each lerp covers a larger share of the gap.
			speed += _initialSpeed * totalTime;
			
			yield return new WaitForFixedUpdate();
		}
		
		// Scarab has arrived
		GetComponentInChildren<MeshRenderer>().enabled = false;
		SoundEffectManager sound = GetComponent<SoundEffectManager>();
		sound.Play();
		_particles.Stop();
		
		Destroy(gameObject, sound.SoundDuration + 0.5f);
	}
		

	#region MonoBehaviour Methods
	
	protected void Awake()
	{
		_trans = transform;
		_particles = GetComponentInChildren<ParticleSystem>();
	}
	
	protected void OnEnable()
	{
		_player = GameManager.Instance.Player.transform;
	}
	
	#endregion
}
