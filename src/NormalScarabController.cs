/*
 * Spawns and pools the collectable scarabs. Regular scarabs are tracked in activeScarabs and
 * spawned ten at a time around spawnCircleCenter. When the last of them is collected, a new
 * cluster appears and the level advances a stage. Timed clusters from SpawnTimeoutCluster are not
 * tracked there, so they don't hold back the next cluster and are ignored by the overlap check.
 * Each collection adds multiplier to the level score.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalScarabController : ScarabController {

#region Variables
    [Space(10)]
    public GameObject scarabPrefab;
    public Color _scarabColor;
   
    [Header("Spawn area settings")]
    public Vector3 spawnCircleCenter;
    public float clusterRadius;

	[Space(10)]
	private List<PooledScarab> activeScarabs;
	private List<PooledScarab> pooledScarabs;

	private Transform _cachedTransform;
	private Transform _playerTransform;

	[Space(10)]
	public int totalScarabsCollected;

    public float _scarabSize = 0.85f;
    public float spawnFrequency = 0.25f;
    [Tooltip("Minimal distance between scarabs")]
    [Space(10)]
    public float minScarabRadius = 1.8f;
    [Tooltip("Minimal distance between new scarabs and player")]
    public float minRadiusAroundPlayer = 10f;

    public int multiplier = 1;
#endregion

    public void StartSpawning()
    {
        // Random.Range with ints excludes the upper bound, so x is one of -6..5; y is fixed at
        // -19.
        spawnCircleCenter = new Vector3(Random.Range(-6, 6), -19, 0);

        for (int i = 0; i < 10; i++)
        {
            SpawnScarab();
        }
    }

    public void SpawnCluster()
    {
        _levelController.NextStage();

        float distance = 18;
        int angle = Random.Range(0,360);
        // The new center lies 18 units from the origin at a random angle.
        spawnCircleCenter = new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0);
        for (int i = 0; i < 10; i++)
        {
            SpawnScarab();
        }
    }

    /// <summary>
    /// Spawns a scarab cluster that despawns after @timeout seconds
    /// </summary>
    public void SpawnTimeoutCluster(float timeout)
    {
        Range distance = new Range(5f, 28f);
        for (int i = 0; i < 20; i++)
        {
            Vector3 position = RandomPosition(100, distance);
            // Twenty scarabs in a 5 to 28 unit ring about the origin, each a random hue at
            // saturation 55 and value 90, vanishing after timeout seconds.
            SpawnScarab(position, ExtensionMethods.HSV360ToRGB(Random.Range(0, 360), 55, 90), timeout);
        }
    }

    private void ScarabCollected(PooledScarab scarab)
	{
		activeScarabs.Remove(scarab);
        // Remove does nothing for timed-cluster scarabs, but they still score and can trigger
        // SpawnCluster when activeScarabs is empty.
        _levelController.IncreaseScore(multiplier);
        totalScarabsCollected++;
        if (activeScarabs.Count <= 0)
        {
            SpawnCluster();
        }
	}

	public void SpawnScarab()
	{
		PooledScarab scarab = GetScarab();
        scarab.Color = _scarabColor;
		activeScarabs.Add(scarab);
        scarab.RespawnAt(RandomPosition(100));
    }

    public PooledScarab SpawnScarab(Vector3 position, Color color, float timeout)
    {
        PooledScarab scarab = GetScarab();
        scarab.Color = color;
       
        scarab.RespawnAt(position, timeout);
        return scarab;
    }

    #region Random Position
    public Vector3 RandomPosition(int tries, Range range)
    {
        Vector3 point = Vector3.zero;
        float distance;
        float angle;

        // Draws up to tries points in the ring, rejecting any within minRadiusAroundPlayer of the
        // player or minScarabRadius of an active scarab. If all fail, it returns an unchecked
        // point in the cluster area, ignoring range.
        for (int i = 0; i < tries; i++)
        {
            distance = Random.Range(range.min, range.max);
            angle = Random.Range(0, 360);
            point = new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0);
            if (!IsWithinCircle(_playerTransform.position, minRadiusAroundPlayer, point))
            {
                if (!IsOverlapping(point, minScarabRadius))
                {
                    return point;
                }
            }
        }
        distance = Random.Range(0, clusterRadius);
        angle = Random.Range(0, 360);
        return new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0) + spawnCircleCenter;
    }

    public Vector3 RandomPosition(int tries)
    {
        Vector3 point = Vector3.zero;
        float distance;
        float angle;

        for (int i = 0; i < tries; i++)
        {
            // Same checks as the ring version, but sampling the disc of clusterRadius around
            // spawnCircleCenter; the fallback point is unchecked, so it may sit near the player or
            // another scarab.
            distance = Random.Range(0, clusterRadius);
            angle = Random.Range(0, 360);
            point = new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0) + spawnCircleCenter;
            if (!IsWithinCircle(_playerTransform.position, minRadiusAroundPlayer, point))
            {
                if (!IsOverlapping(point, minScarabRadius))
                {
                    return point;
                }
            }
        }
        distance = Random.Range(0, clusterRadius);
        angle = Random.Range(0, 360);
        return new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0) + spawnCircleCenter;
    }

    public bool IsOverlapping(Vector2 point, float overlappingRadius)
    {
        for (int i = 0; i < activeScarabs.Count; i++)
        {
            if (IsWithinCircle(activeScarabs[i].Position, overlappingRadius, point))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Pool Logic
    private PooledScarab CreateScarab()
	{
		GameObject scarabObj = Instantiate(scarabPrefab) as GameObject;
		PooledScarab p = scarabObj.GetComponent<PooledScarab>();

		p.OnScarabCollected += ScarabCollected;
		p._cachedTransform.parent = _cachedTransform;
        // Each new scarab is parented under this controller, scaled uniformly by _scarabSize, and
        // subscribed to ScarabCollected once for its lifetime.
        p._cachedTransform.localScale = new Vector3(_scarabSize, _scarabSize, _scarabSize);
        p.Color = _scarabColor;
		pooledScarabs.Add(p);

		return p;
	}

	private PooledScarab GetScarab()
	{
		for (int i = 0; i < pooledScarabs.Count; i++)
		{
			// Skips scarabs still flagged as disabling; with no free one, the pool grows.
			if (!pooledScarabs[i].gameObject.activeInHierarchy && !pooledScarabs[i].disabling)
			{
				pooledScarabs[i].gameObject.SetActive(true);
				return pooledScarabs[i];
			}
		}
		return CreateScarab();
    }
    #endregion

    private void SubmitScarabsCollected()
    {
        GA.WheelOfMisfortune_Stat_ScarabsCollected(totalScarabsCollected);
    }

    private void Awake()
    {
        _cachedTransform = transform;
        _playerTransform = GameManager.Instance.Player.transform;
        activeScarabs = new List<PooledScarab>();
        pooledScarabs = new List<PooledScarab>();

        // Awake reads _levelController, so SetControllerReference must have run before this
        // component wakes.
        _levelController.OnGameOver += SubmitScarabsCollected;
    }
}
