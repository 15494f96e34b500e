/*
 * Spawns the single special scarab on a timer and turns its collection into a timed bonus. Both
 * fire traps pause, a timed cluster of normal scarabs appears, and the normal score multiplier
 * becomes 3, all for _stopFlamesFor seconds. Collections and misses are counted and reported on
 * game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialScarabController : ScarabController {

#region Variables
    [Tooltip("Minimum distance from the center at which special scarab is not able to spawn")]
    public float spawnRadiusStart;
    [Tooltip("Maximum distance from the center at which special scarab can spawn")]
    public float spawnRadiusEnd;

    public PooledScarab _specialScarab;
    public Range _specialScarabTimeout;
    private Transform _playerTransform;

	[Space(10)]
	public int totalSpecialScarabsCollected;
    public int totalSpecialScarabsMissed;

    [Tooltip("Minimal distance between special scarab and player")]
    public float minRadiusAroundPlayer = 15f;

    public float _chanceToSpawnEvery = 30f;
    public float _stopFlamesFor = 10f;
#endregion

    public void StartSpawning()
    {
        StartCoroutine(SpecialScarabCoroutine());
    }

    private IEnumerator SpecialScarabCoroutine()
    {
        // The first attempt comes after 15 seconds, then one every _chanceToSpawnEvery seconds for
        // as long as the coroutine runs.
        yield return new WaitForSeconds(15f);
        SpawnSpecialScarab();

        while (true)
        {
            yield return new WaitForSeconds(_chanceToSpawnEvery);
            SpawnSpecialScarab();
        }
    }

    public void SpawnSpecialScarab()
    {
        Vector3 position = RandomPosition(100);
        // Vector3.zero signals that no spot was found, so this tick spawns nothing.
        if (position == Vector3.zero) return;
        // The timeout is drawn afresh from _specialScarabTimeout on each spawn.
        _specialScarab.RespawnAt(position, Random.Range(_specialScarabTimeout.min, _specialScarabTimeout.max));
    }

    public Vector3 RandomPosition(int tries)
    {
        Vector3 point = Vector3.zero;
        float distance;
        float angle;

        for (int i = 0; i < tries; i++)
        {
            // Points lie in the spawnRadiusStart to spawnRadiusEnd ring about the origin and must
            // be outside minRadiusAroundPlayer of the player.
            distance = Random.Range(spawnRadiusStart, spawnRadiusEnd);
            angle = Random.Range(0, 360);
            point = new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0);
            if (!IsWithinCircle(_playerTransform.position, minRadiusAroundPlayer, point))
            {
                return point;
            }
        }
        return Vector3.zero;
    }

    private void ScarabCollected(PooledScarab scarab)
    {
        totalSpecialScarabsCollected++;
        _levelController._innerFiretrap.PauseFlames(_stopFlamesFor);
        _levelController._outerFiretrap.PauseFlames(_stopFlamesFor);

        _levelController._normalScarabController.SpawnTimeoutCluster(_stopFlamesFor);
        _levelController._UI.Combo.ComboShown = true;
        _levelController._UI.Combo._modifierGroup.gameObject.SetActive(true);
        _levelController._UI.Combo._txtModifier.text = "3";
        _levelController._normalScarabController.multiplier = 3;
        // The bonus, flame pause and timed-cluster lifetime all use _stopFlamesFor, so they end
        // together; HideModifier then restores multiplier 1.
        StartCoroutine(HideModifierCoroutine());
    }

    private IEnumerator HideModifierCoroutine()
    {
        yield return new WaitForSeconds(_stopFlamesFor);
        HideModifier();
    }

    private void HideModifier()
    {
        _levelController._UI.Combo.ComboShown = false;
        _levelController._UI.Combo._modifierGroup.gameObject.SetActive(false);
        _levelController._normalScarabController.multiplier = 1;
    }

    private void ScarabMissed()
    {
        totalSpecialScarabsMissed++;
    }

    private void SubmitScarabsCollected()
    {
        GA.WheelOfMisfortune_Stat_SpecialScarabsCollected(totalSpecialScarabsCollected);
        GA.WheelOfMisfortune_Stat_SpecialScarabsMissed(totalSpecialScarabsMissed);
    }

    private void Awake()
    {
        _playerTransform = GameManager.Instance.PlayerTransform;
        // Hidden until the first spawn. Awake reads _levelController, so SetControllerReference
        // must run first, and HideModifier also runs on game over to clear the bonus.
        _specialScarab.gameObject.SetActive(false);

        _specialScarab.OnScarabCollected += ScarabCollected;
        _specialScarab.OnScarabMissed += ScarabMissed;
        _levelController.OnGameOver += SubmitScarabsCollected;
        _levelController.OnGameOver += HideModifier;
    }
}
