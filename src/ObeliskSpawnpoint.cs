/*
 * Spawn point that shows a creature in place. Spawn enables the matching child model, sets
 * colours, sound and score text, and starts a timeout. If the timeout ends first, the creature
 * hides and a missed snake or scorpion is reported to the manager. If a collision comes first, the
 * timeout is stopped and the creature hides. The score and hit count are then sent to the manager,
 * and the death effects and floating text play. Either way, Disable starts the cooldown that makes
 * the point available again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ObeliskSpawnPoint : Spawnpoint {
	[Space(10)]
	public Range _timeout;

	private IEnumerator _timeoutCoroutine;
	private IEnumerator _fadeInFadeOut;


	public CreatureType _currentCreature;
	public ParticleSystem[] _deathEffects;
	public AudioSource[] _audioSources;
	private Hagareemite hagareemite;

	private Text _txtScoreAdded;
	private Transform _txtScoreAddedTransform;
	private Vector3 _endPosition;

	private bool isDestroyed;
	private bool playDeathSound;

	public override bool Spawn(Creature creature) {
		if (isAvailable) {
			_currentCreature = creature.creatureType;

			// The model is enabled before the type is refined, because enabling the friendly model
			// runs its OnEnable, which picks the variant that GetEnabledGeemy then reports.
			SetActiveCreature(_currentCreature, true);

			if (creature.creatureType == CreatureType.Geemy1) {
				_currentCreature = hagareemite.GetEnabledGeemy();
			}

			UpdateCreature(creature);
			_spawnEffect.Play();
			isAvailable = false;
			isDestroyed = false;

			// A fresh lifetime is drawn for each spawn from the range set by SetTimeout.
			float timeout = Random.Range(_timeout.min, _timeout.max);
			_timeoutCoroutine = TimeoutCoroutine(timeout);
			StartCoroutine(_timeoutCoroutine);
			return true;
		}
		return false;
	}

	IEnumerator TimeoutCoroutine (float time) {
		yield return new WaitForSeconds(time);
		// Only enemies count as missed; a friendly creature that times out simply disappears.
		switch (_currentCreature){
		case CreatureType.Snake:
		case CreatureType.Scorpion:
			if (_manager.OnMissEnemy != null) {
				_manager.OnMissEnemy();
			}
			break;
		}
		
		Disable();
	}

	void SetActiveCreature(CreatureType creatureType, bool isActive) {
		switch(creatureType) {
			case CreatureType.Snake: _snake.SetActive(isActive); break;
			case CreatureType.Scorpion: _scorpion.SetActive(isActive); break;
			case CreatureType.Geemy1: _geemy.SetActive(isActive); break;
			case CreatureType.Geemy2: _geemy.SetActive(isActive); break;
			case CreatureType.Geemy3: _geemy.SetActive(isActive); break;
			default: break;
		}
	}

	public override void Disable () {
		// All three friendly variants map to the same model, so hiding by the refined type works
		// for any of them.
		SetActiveCreature(_currentCreature, false);
		StartCoroutine(StartCooldown());
	}

	void UpdateCreature(Creature creature) {
		_txtScoreAdded.color = creature.FXColors._text;
		_spawnEffect.startColor = creature.FXColors._spawn;

		_deathEffects[0].startColor = creature.FXColors._burst;
		_deathEffects[1].startColor = creature.FXColors._ghost;
		_audioSources[0].clip = creature.deathSound[Random.Range(0, creature.deathSound.Length)];

		if (creature.isEnemy) {
			playDeathSound = true;
		} else {
			playDeathSound = false;
		}

		int score = creature.score;
		if (creature.creatureType == CreatureType.Snake || creature.creatureType == CreatureType.Scorpion) {
			score *= ComboPanel.scoreModifier;
		}
		_txtScoreAdded.text = score.ToString("+ #;- #;0");
	}

	void UpdateScore () {
		_manager.UpdateScore(_currentCreature);
		switch (_currentCreature) {
			case CreatureType.Snake: 
				_manager.snakesStaticHit++;
				break;
			case CreatureType.Scorpion: 
				_manager.scorpionsStaticHit++;
				break;
			case CreatureType.Geemy1:
				_manager.geemy1StaticHit++;
				break;
			case CreatureType.Geemy2: 
				_manager.geemy2StaticHit++;
				break;
			case CreatureType.Geemy3: 
				_manager.geemy3StaticHit++;
				break;
			default: break;
		}
		AnimateText();
	}

	public override void SetTimeout (Range range) {
		_timeout = range;
	}

	public void AnimateText() {
		StopCoroutine(_fadeInFadeOut);
		_fadeInFadeOut = _txtScoreAdded.FadeInFadeOut(.3f, .5f, .3f);
		StartCoroutine(_fadeInFadeOut);
		this.MovePositionAndReset(_txtScoreAddedTransform, _endPosition, 1.1f);
	}

	public override void LookAtObject (Transform lookAt) {
		GameObject[] creatures = new GameObject[] { _snake, _scorpion, _geemy };
		for (int i = 0; i < creatures.Length; i++) {
			Vector3 targetTransform = lookAt.position - creatures[i].transform.position;
			targetTransform.y = 0;

			// The extra -90 degree yaw turns each model a quarter turn away from pointing its
			// forward axis at the target.
			creatures[i].transform.rotation = Quaternion.LookRotation(targetTransform) * Quaternion.Euler(0, -90, 0);
		}
	}

	protected override void Awake () {
		base.Awake();
		_audioSources = GetComponents<AudioSource>();

		_txtScoreAdded = GetComponentInChildren<Text>();
		_txtScoreAddedTransform = _txtScoreAdded.transform;
		// The text's end point is fixed once, five units above its starting position.
		_endPosition = _txtScoreAddedTransform.position + new Vector3(0, 5, 0);
		_txtScoreAdded.canvasRenderer.SetAlpha(0);
		_txtScoreAdded.gameObject.SetActive(false);

		hagareemite = _geemy.GetComponent<Hagareemite>();

		_fadeInFadeOut = _txtScoreAdded.FadeInFadeOut(.3f, .5f, .3f);
	}

	void OnCollisionEnter (Collision collision) {
		// The flag lets only the first collision of a spawn count, so several contacts score once;
		// Spawn clears it again.
		if (!isDestroyed) {
			isDestroyed = true;	
			// Stopping the pending timeout keeps it from also reporting a miss or starting a
			// second cooldown.
			StopCoroutine(_timeoutCoroutine);
			Disable();
			UpdateScore();

			for (int i = 0; i < _deathEffects.Length; i++) {
				_deathEffects[i].Play();
			}
			_audioSources[0].pitch = Random.Range(0.9f, 1.1f);
			_audioSources[0].Play();
			if (playDeathSound) {
				_audioSources[1].Play();
			}
		}
	}
}
