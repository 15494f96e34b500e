/*
 * Switches a fire hazard on and off with activation. On enables its collider, light, sound and
 * flame particles; off disables them and plays the off effect. In intermittent mode a coroutine
 * alternates on for _activeSeconds and off for _inactiveSeconds while the object stays activated.
 * OnEnable sizes the flame particles to the collider and reapplies the current activation state.
 */
using UnityEngine;
using System.Collections;

public class FireTrap : ActivatableObject {
	public bool _isIntermittent;
	public ParticleSystem _fireOnEffect;
	public ParticleSystem _fireOffEffect;
	
	public float _activeSeconds = 1f;
	public float _inactiveSeconds = 1f;
	
	private Light _light;
	private SoundEffectManager _soundEffect;
	private bool _isInIntermittentMode;
	
	#region Methods

	private void FireOn() {
		this.collider.enabled = true;
		_light.enabled = true;
		_soundEffect.Play();
		
		_fireOnEffect.Play(true);
		_fireOffEffect.Stop(true);
	}
	
	private void FireOff() {
		this.collider.enabled = false;
		_light.enabled = false;
		_soundEffect.Stop();

		_fireOnEffect.Stop(true);
		_fireOffEffect.Play(true);
	}
	
	private IEnumerator IntermittentFire() {
		// The flag stops a second activation from starting a parallel cycle while one is running.
		// It clears only after the loop sees deactivation, which can be up to one full on/off
		// period later.
		if (_isInIntermittentMode) { yield break; }	
		_isInIntermittentMode = true;

		while (IsActivated) { 
			FireOn();
			yield return new WaitForSeconds(_activeSeconds);

			FireOff();
			yield return new WaitForSeconds(_inactiveSeconds);
		}
		
		_isInIntermittentMode = false;
	}
	
	protected override void ActivateNow() {
		if (_isIntermittent) {
			StartCoroutine(IntermittentFire());
		} else { 
			FireOn();
		}
	}
	
	protected override void DeactivateNow() {
		FireOff();
	}
	
	#endregion
	
	protected void Awake() {
		_light = GetComponentInChildren<Light>();
		_soundEffect = GetComponent<SoundEffectManager>();
	}
	
	protected void OnEnable () {		
		if (Mathf.Approximately(Mathf.Abs(this.transform.TransformDirection(Vector3.up).x), 1)) {
			// If the trap's up axis lies along world X, the flames travel horizontally, so the
			// collider width is used. Lifetime equals size divided by speed so particles die at
			// the far edge; for example, width 4 and speed 8 give 0.5 s.
			_fireOnEffect.startLifetime = this.collider.bounds.size.x / _fireOnEffect.startSpeed;
		} else { 
			_fireOnEffect.startLifetime = this.collider.bounds.size.y / _fireOnEffect.startSpeed;
		}

		_fireOnEffect.emissionRate = _fireOnEffect.startSpeed * 5f;
		// The cap equals rate times lifetime: speed 8 gives a rate of 40, and with a 0.5 s
		// lifetime the cap is 20.
		_fireOnEffect.maxParticles = Mathf.RoundToInt(_fireOnEffect.emissionRate * _fireOnEffect.startLifetime);
		
		if (IsActivated) { 
			ActivateNow();
		} else { 
			DeactivateNow();
		}
	}
}
