/*
 * Switches a fire trap between burning and off by toggling its collider, sound and particle
 * effects, and it starts in the off state.
 */
using UnityEngine;

public class FireTrapBasic : MonoBehaviour
{
	[Space(10f)]
	public ParticleSystem _fireOnEffect;
	public ParticleSystem _fireOffEffect;

	private SoundEffectManager _soundEffect;

	public void Activate()
	{
		collider.enabled = true;
		_soundEffect.Play();
		_fireOnEffect.Play();
		_fireOffEffect.Stop();
	}

	public void Deactivate()
	{
		collider.enabled = false;
		_soundEffect.Stop();
		_fireOnEffect.Stop();
		_fireOffEffect.Play();
	}
	
	protected void Awake()
	{
		_soundEffect = GetComponent<SoundEffectManager>();

		// When the trap's up axis lies along world x, the flame length is the collider's width;
		// otherwise it is the height. Lifetime is length over speed, so 4 units at speed 2 lasts 2
		// seconds.
		if (Mathf.Approximately(Mathf.Abs(transform.TransformDirection(Vector3.up).x), 1))
		{
			_fireOnEffect.startLifetime = collider.bounds.size.x / _fireOnEffect.startSpeed;
		}
		else
		{
			_fireOnEffect.startLifetime = collider.bounds.size.y / _fireOnEffect.startSpeed;
		}
		
		_fireOnEffect.emissionRate = _fireOnEffect.startSpeed * 5;

		Deactivate();
	}
}
