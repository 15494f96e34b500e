/*
 * Spawns scarabs here, scatters each to a random point up and to one side, then hands it to
 * ScarabFollowPlayer; when asked, the spawner destroys itself only after every scatter coroutine,
 * which runs on it, has finished.
 */
using UnityEngine;
using System.Collections;

public class ScarabSpawner : MonoBehaviour
{
	public GameObject _scarabPrefab;
	
	private Transform _trans;
	
	private int _scarabMoving;
	
	
	public float MinPushDistance{ get; set; }
	
	public float MaxPushDistance{ get; set; }



	
	public void SpawnScarabs (int amount, bool destroyOnSpawn)
	{
		if (_trans == null)
        {
            _trans = transform;
        }
		
		for (int i = 0; i < amount; i++)
		{
			Transform scarab = (Instantiate(_scarabPrefab, _trans.position, _trans.rotation) as GameObject).transform;
			StartCoroutine(MoveScarabs(scarab));
		}
		
		if (destroyOnSpawn)
		{
			StartCoroutine(DestroySpawner());
		}
	}

	private IEnumerator MoveScarabs(Transform scarabTrans)
	{
		// Incremented before the first yield, so the count is already set when DestroySpawner
		// starts checking it.
		_scarabMoving++;
		float speed = Random.Range(1f, 5f);
		float totalTime = Time.deltaTime;
		
		float xDirection = 1;
		if (Random.Range(0f, 10f) > 5) xDirection = -1;
		
		// With the defaults 5 and 10, the target lies 5 to 11 units left or right and 5 to 11
		// units up, with z forced to 0.
		Vector3 newPosition = new Vector3(scarabTrans.position.x + (Random.Range(MinPushDistance, MaxPushDistance + 1) * xDirection),
										  scarabTrans.position.y + Random.Range(MinPushDistance, MaxPushDistance + 1),
										  0);
		
		while (Vector3.Distance(scarabTrans.position, newPosition) > 0.5f)
		{
			scarabTrans.position = Vector3.Lerp(scarabTrans.position, newPosition, speed * Time.deltaTime);
			totalTime += Time.deltaTime;
			speed += 1f * totalTime;
			
			yield return new WaitForFixedUpdate();
		}
		scarabTrans.GetComponent<ScarabFollowPlayer>().MoveToPlayer();
		_scarabMoving--;
	}

	private IEnumerator DestroySpawner()
	{
		while (_scarabMoving > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		Destroy(gameObject);
	}

    #region MonoBehaviour Methods
    
    protected void Awake()
    {
        _trans = transform;
    }

	protected void OnEnable()
	{
		// These defaults overwrite any values set before the object is enabled.
		MinPushDistance = 5;
		MaxPushDistance = 10;
	}

	
	#endregion
}
