/*
 * Pooled one-shot death effect. PlayAt moves the object to the hit point and tints its particle
 * systems and floating score text with the creature's colours. It then picks a random death clip,
 * plays everything, and deactivates the object after two seconds so the pool can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GravityWellCreatureFX : MonoBehaviour {
	private ParticleSystem[] _deathEffects;
	public AudioSource[] _audioSources;
	private Transform cachedTransform;

	private Text _txtScoreAdded;
	private Transform _txtScoreAddedTransform;
	private Vector3 _endPosition;
	private IEnumerator _fadeInFadeOut;

	private bool playDeathSound;

	public void PlayAt(Vector3 position, Creature creature) {
		_txtScoreAdded.color = creature.FXColors._text;
		_deathEffects[0].startColor = creature.FXColors._burst;
		_deathEffects[1].startColor = creature.FXColors._ghost;
		// The int overload of Random.Range excludes its maximum, so the index runs from 0 to
		// length-1.
		_audioSources[0].clip = creature.deathSound[Random.Range(0, creature.deathSound.Length)];

		if (creature.isEnemy) {
			playDeathSound = true;
		} else {
			playDeathSound = false;
		}

		int score = creature.score;
		if (creature.creatureType == CreatureType.Snake || creature.creatureType == CreatureType.Scorpion) {
			// Only snakes and scorpions are multiplied by the combo modifier; friendly creature
			// penalties are shown unscaled.
			score *= ComboPanel.scoreModifier;
		}
		// The format shows positives as "+ 3", negatives as "- 5" (the negative section prints the
		// absolute value after its own sign), and zero as "0".
		_txtScoreAdded.text = score.ToString("+ #;- #;0");

		cachedTransform.position = position;
		_endPosition = position + new Vector3(0, 5, 0);

		AnimateText();
		for (int i = 0; i < _deathEffects.Length; i++) {
			_deathEffects[i].Play();
		}
		_audioSources[0].pitch = Random.Range(0.9f, 1.1f);
		_audioSources[0].Play();
		if (playDeathSound) {
			_audioSources[1].Play();
		}
		StartCoroutine(Disable());
	}

	private IEnumerator Disable() {
		yield return new WaitForSeconds(2);
		gameObject.SetActive(false);
	}

	public void AnimateText() {
		// Stops the previous fade before starting a fresh one, so quick replays never run two
		// fades on the same text. Awake creates the first fade, so this stop always has one to
		// target.
		StopCoroutine(_fadeInFadeOut);
		_fadeInFadeOut = _txtScoreAdded.FadeInFadeOut(.3f, .5f, .3f);
		StartCoroutine(_fadeInFadeOut);
		this.MovePositionAndReset(_txtScoreAddedTransform, _endPosition, 1.1f);
	}

	void Awake() {
		cachedTransform = transform;
		_audioSources = GetComponents<AudioSource>();
		_deathEffects = GetComponentsInChildren<ParticleSystem>();

		_txtScoreAdded = GetComponentInChildren<Text>();
		_txtScoreAddedTransform = _txtScoreAdded.transform;
		_txtScoreAdded.canvasRenderer.SetAlpha(0);
		_txtScoreAdded.gameObject.SetActive(false);

		_fadeInFadeOut = _txtScoreAdded.FadeInFadeOut(.3f, .5f, .3f);
	}
}
