/*
 * Runs the creature spawning loop for a level. After an initial delay it repeatedly draws a
 * creature type from the weighted generator and caps the run of friendly creatures. It then tries
 * random spawn points every half second until one accepts, and waits a random interval from
 * _spawnFrequency. Start builds the creature table and links every spawn point back to this
 * manager. The manager relays scores through OnIncreaseScore and holds hit counters. GameOver
 * stops spawning, disables the points and sends the counters to analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SpawnpointManager : MonoBehaviour {
	public Range _spawnFrequency;
	private Probability randomCreatureGenerator;

	[Space(10)]
	public Spawnpoint[] spawnPoints;
	private int _currentGeemiesInARow;

	[Space(10)]
	public CreatureFXColors _enemyColors;
	public CreatureFXColors _friendlyColors;

	public AudioClip _snakeDeathSFX;
	public AudioClip _scorpionDeathSFX;
	public AudioClip[] _geemyDeathSFX;


	Dictionary<CreatureType, Creature> _creatureDictionary;
	public UnityAction OnMissEnemy;
	public UnityAction<int> OnIncreaseScore;

	[Header("Tracking info")]
	[Space(10)]
	public int snakesStaticHit;
	public int scorpionsStaticHit;
	public int geemy1StaticHit;
	public int geemy2StaticHit;
	public int geemy3StaticHit;

	[Space(10)]
	public int snakeGravityWellHit;
	public int scorpionsGravityWellHit;
	public int geemy1GravityWellHit;
	public int geemy2GravityWellHit;
	public int geemy3GravityWellHit;

	[Space(10)]
	public int _maxGeemiesInARow = 3;


	public void StartSpawning(float delay) {
		StartCoroutine(StartSpawningCoroutine(delay));

		// Gravity wells switch on immediately, while creature spawning waits for the delay.
		foreach (Spawnpoint point in spawnPoints) {
			if (point is GravityWellSpawnPoint) {
				(point as GravityWellSpawnPoint).Activate();
			}
		}
	}

	public IEnumerator StartSpawningCoroutine(float waitDuration) {
		yield return new WaitForSeconds(waitDuration);
		StartCoroutine(Spawn());
	}

	IEnumerator Spawn() {
		while (true) {
			int spawnAt = -1;
			CreatureType nextCreature = randomCreatureGenerator.RandomCreature();

			if (nextCreature == CreatureType.Geemy1 || 
				nextCreature == CreatureType.Geemy2 || 
				nextCreature == CreatureType.Geemy3) {

				_currentGeemiesInARow++;
				// With the default cap of 3, a fourth friendly draw in a row is replaced by a
				// snake, and the count restarts at zero.
				if(_maxGeemiesInARow < _currentGeemiesInARow) {
					nextCreature = CreatureType.Snake;
					_currentGeemiesInARow = 0;
				}
			} else {
				_currentGeemiesInARow = 0;
			}

			bool result = false;
			// Every attempt waits half a second, even a successful one. This keeps the loop from
			// spinning within one frame when all points are cooling down.
			do {
				spawnAt = Random.Range(0, spawnPoints.Length);

				result = spawnPoints[spawnAt].Spawn(GetCreature(nextCreature));
				yield return new WaitForSeconds(0.5f);
			} while (!result);

			float nextCreatureAt = Random.Range(_spawnFrequency.min, _spawnFrequency.max);
			
			yield return new WaitForSeconds(nextCreatureAt);
		}
	}

	public void SetProbability(Probability newProbability) {
		randomCreatureGenerator = newProbability;
	}

	public void SetTimeout (Range range) {
		foreach (Spawnpoint point in spawnPoints) {
			point.SetTimeout(range);
		}
	}

	public void GameOver() {
		// Stopping all coroutines ends both the delay and the spawn loop, so nothing spawns after
		// game over.
		StopAllCoroutines();
		foreach (Spawnpoint point in spawnPoints) {
			point.Disable();
		}

		GA.SnakeSmash_Stat_KilledSnakeStatic(snakesStaticHit);
		GA.SnakeSmash_Stat_KilledSnakeGravityWell(snakeGravityWellHit);
		GA.SnakeSmash_Stat_KilledScorpionStatic(scorpionsStaticHit);
		GA.SnakeSmash_Stat_KilledScorpionGravityWell(scorpionsGravityWellHit);
		GA.SnakeSmash_Stat_KilledFriend1Static(geemy1StaticHit);
		GA.SnakeSmash_Stat_KilledFriend1GravityWell(geemy1GravityWellHit);
		GA.SnakeSmash_Stat_KilledFriend2Static(geemy2StaticHit);
		GA.SnakeSmash_Stat_KilledFriend2GravityWell(geemy2GravityWellHit);
		GA.SnakeSmash_Stat_KilledFriend3Static(geemy3StaticHit);
		GA.SnakeSmash_Stat_KilledFriend3GravityWell(geemy3GravityWellHit);
	}

	public void UpdateScore (CreatureType creatureHit) {
		// Scores come from the creature table: snakes give 1, scorpions 3, and every friendly type
		// -5.
		OnIncreaseScore(GetCreature(creatureHit).score);
	}

	public Creature GetCreature (CreatureType creatureType) {
		Creature c = null;
		_creatureDictionary.TryGetValue(creatureType, out c);

		return c;
	}
	
	void Start () {
		_creatureDictionary = new Dictionary<CreatureType, Creature>();
		_creatureDictionary.Add(CreatureType.Snake, new Creature(CreatureType.Snake, 1, true, _enemyColors, new AudioClip[] { _snakeDeathSFX })); 
		_creatureDictionary.Add(CreatureType.Scorpion, new Creature(CreatureType.Scorpion, 3, true, _enemyColors, new AudioClip[] { _scorpionDeathSFX }));

		// One Creature object is shared by all three friendly types, with the friendly colours and
		// the whole list of friendly death clips.
		Creature geemy = new Creature(CreatureType.Geemy1, -5, false, _friendlyColors, _geemyDeathSFX);
		_creatureDictionary.Add(CreatureType.Geemy1, geemy);
		_creatureDictionary.Add(CreatureType.Geemy2, geemy);
		_creatureDictionary.Add(CreatureType.Geemy3, geemy);

		// If no spawn points are assigned in the inspector, every obelisk spawn point among the
		// children is used.
		if (spawnPoints.Length == 0) {
			spawnPoints = GetComponentsInChildren<ObeliskSpawnPoint>();
		}

		for (int i = 0; i < spawnPoints.Length; i ++) {
			spawnPoints[i]._manager = this;
		}
	}
}
