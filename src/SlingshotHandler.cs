/*
 * Lets the player pull the character like a slingshot between attached bandages and fire it.
 * StartSlingShot requires the touch to hit a Player-tagged collider and takes the two
 * furthest-apart bandage ends as the anchor. It then starts DoSlinging, which each physics step
 * pulls the body toward the finger within a stretch limit around the anchor midpoint and can draw
 * a preview arc. Shoot launches the body toward the anchor at a speed proportional to the pull,
 * while CancelSlingshot ends the pull without launching. Collisions, kills, bandage attachments
 * and gravity wells stop or fade the release sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using System;

public class SlingshotHandler : MonoBehaviour
{
    //Access
    public bool IsSlinging { get; private set; }
    public bool AllowSlingshot
    {
        get
        {
            return _allowSlingshot;
        }
        // Disabling during a pull cancels it at once.
        set 
        {
            _allowSlingshot = value;

            if (_allowSlingshot == false)
            {
                if (IsSlinging == true)
                {
                    CancelSlingshot();
                }
            }
        }
    }

    //Refrences
    BandageManager _bandageManager;
    Rigidbody _rigidBody;
    Vector3 _centerPoint;
    Transform _slingShotEndPoint1;
    Transform _slingShotEndPoint2;
    float _stretchLimit;
    float _stretchLimitSquared;
    PanGesture _playerPanGesture;
    Camera _mainCamera;
	Transform _mainCameraTransform;
    IEnumerator _checkVelocity;

    //Config
    public bool _allowSlingshot = true;
    public LayerMask _layerMask;
    public float _shotVelocityPerUnit = 7f;
    public SoundEffectPlayRandom _slingStartSound;
    public SoundEffectsManager _releaseSound;

    [Header("Slingshot Preview Trajectory")]
    public bool _showPreviewTrajectory;
    public GameObject _slingShotTrajectoryPrefab;
    [Range(0, 20)]
    public int _trajectoryPoints = 20;
    [Range(0, 1)]
    public float _trajectoryIntervalTime = 0.2f;

    //Actions
    public Action ActionSlingingStart;
    public Action ActionSlingingShot;

    //Api
    public bool StartSlingShot(Vector2 position)
    {
        if (_allowSlingshot == false)
            return false;

        // RaycastAll returns every hit along the ray, so the player is found even behind other
        // colliders.
        var hits = new List<RaycastHit>(Physics.RaycastAll(_mainCamera.ScreenPointToRay(position)));
        RaycastHit hit = hits.Find(h => h.collider.gameObject.tag == "Player");

        // Find returns a default RaycastHit when nothing matches, and its transform is null.
        if (hit.transform == null)
        {
            return false;
        }

        _slingStartSound.Play();

        // Slinging starts before the bandage checks, so each failure path below calls
        // CancelSlingshot to undo it.
        StartSlinging();

        if (_bandageManager.GetAttachedBandages()[0] == null)
        {
            CancelSlingshot();
            return false;
        }

        _slingShotEndPoint1 = _bandageManager.GetAttachedBandages()[0].EndPointTransform;
        _slingShotEndPoint2 = null;

        float max = float.MinValue;

        //get faurthest bandage
        foreach (Bandage bandage in _bandageManager.GetAttachedBandages())
        {
            if (bandage == null)
            {
                Debug.LogWarning("Bandage destroyed, next...");
                continue;
            }

            Transform endPoint = bandage.EndPointTransform;
            // The first bandage is also in this loop, at distance 0, which beats float.MinValue.
            // Endpoint 2 is therefore set whenever any bandage is non-null; with a single bandage
            // both ends coincide and the anchor is that point.
            float thisDistance = Vector3.Distance(_slingShotEndPoint1.position, endPoint.position);

            if (thisDistance > max)
            {
                _slingShotEndPoint2 = endPoint;
                max = thisDistance;
            }
        }

        if (_slingShotEndPoint2 == null)
        {
            CancelSlingshot();
            return false;
        }

        _centerPoint = Vector3.Lerp(_slingShotEndPoint1.position, _slingShotEndPoint2.position, 0.5f);
        _centerPoint.z = 0;

        return true;
    }

    void StartSlinging()
    {
        // Heavy drag and no gravity keep the body under the pull. StopSlinging subtracts the same
        // 50, so the two calls must stay paired.
        _rigidBody.drag += 50;
        _rigidBody.useGravity = false;
        IsSlinging = true;

        if (ActionSlingingStart != null)
            ActionSlingingStart();

        StartCoroutine(DoSlinging());
    }

    void StopSlinging()
    {
        _rigidBody.drag -= 50;
        _rigidBody.useGravity = true;
        IsSlinging = false;
    }

    IEnumerator DoSlinging()
    {
        //setup
        GameObject trajectoryGameobject = Instantiate(_slingShotTrajectoryPrefab, transform.position, Quaternion.identity) as GameObject;
        trajectoryGameobject.transform.parent = transform;
        LineRenderer slingShotTrajectory = trajectoryGameobject.GetComponent<LineRenderer>();
        slingShotTrajectory.SetVertexCount(_trajectoryPoints);

        //update
        Vector3 trajectoryGavityFactor = 0.5f * Physics.gravity * _trajectoryIntervalTime * _trajectoryIntervalTime;

        while (IsSlinging)
        {
            yield return new WaitForFixedUpdate();

            Vector2 screenPos = _playerPanGesture.ScreenPosition;
			
			// A NaN position means the gesture has no usable touch, so the pull ends.
			if (float.IsNaN(screenPos.x) || float.IsNaN(screenPos.y))
			{
				IsSlinging=false;
				break;
			}

			Vector3 zPlane = new Vector3(_mainCameraTransform.position.x, _mainCameraTransform.position.y, 0f);

            //z = 0 on ray by following it to where it crosses the plane through zPlane
            Ray screenRay = _mainCamera.ScreenPointToRay(screenPos);
            Vector3 targetPos = screenRay.GetPoint((zPlane.z - screenRay.origin.z) / screenRay.direction.z);
            targetPos.z = 0;

            RaycastHit hit;

            float distanceToRigidbody;

            // If a solid, enabled, non-trigger collider in the mask lies between the body and the
            // target, the step is measured to the hit point instead.
            if (Physics.Linecast(_rigidBody.position, targetPos, out hit, _layerMask) && hit.collider.enabled && hit.collider.isTrigger == false) 
            {
                distanceToRigidbody = Vector3.Distance(_rigidBody.position, hit.point) - 1;
            }
            else
            {
                distanceToRigidbody = Vector3.Distance(_rigidBody.position, targetPos) - 1;
            }

            // Each step is capped at 0.5 units and aims 1 unit short. Inside that unit the step
            // turns negative, and MoveTowards moves away from the target.
            distanceToRigidbody = Mathf.Min(distanceToRigidbody, 0.5f);

            //update and constrain pheroz positions breaking specific lengths
            Vector3 calculatedCenterPosition = (Vector3.MoveTowards(_rigidBody.position, targetPos, distanceToRigidbody));

            if (_slingShotEndPoint1 == null || _slingShotEndPoint2 == null)
            {
                IsSlinging = false;
                break;
            }

            _centerPoint = Vector3.Lerp(_slingShotEndPoint1.position, _slingShotEndPoint2.position, 0.5f);
            _centerPoint.z = 0;

            // The squared comparison skips a square root. Beyond the limit the position is put on
            // a circle of that radius: with limit 14, a pull 20 units right places the body 14
            // units right of the anchor.
            if (Vector3.SqrMagnitude(_centerPoint - calculatedCenterPosition) > _stretchLimitSquared)
            {
                Vector3 direction = calculatedCenterPosition - _centerPoint;

                direction = direction.normalized;
                calculatedCenterPosition = _centerPoint + (direction * _stretchLimit);
                calculatedCenterPosition.z = 0;
            }

            _rigidBody.MovePosition(new Vector3(calculatedCenterPosition.x, calculatedCenterPosition.y, 0));
              

            if (_showPreviewTrajectory)
            {
                Vector3 shotDirection = _centerPoint - _rigidBody.position;
                shotDirection.Normalize();

                // Uses the same velocity formula as Shoot, so the arc matches the shot until
                // something is hit.
                var shotTotalVelocity = shotDirection * _shotVelocityPerUnit * Vector3.Distance(_centerPoint, _rigidBody.position);

                int count = 0;

                while (count < _trajectoryPoints)
                {
                    slingShotTrajectory.SetPosition(count, transform.position + (count * _trajectoryIntervalTime * shotTotalVelocity) + (trajectoryGavityFactor * count * count));
                    count++;
                }
            }
        }

        //cleanup
        GameObject.Destroy(trajectoryGameobject);
    }

    /// <summary>
    /// The square is cached for the per-step comparison in DoSlinging; Awake sets the limit to 14.
    /// </summary>
    public void SetStretchLimit(float stretchLimitValue)
    {
        _stretchLimit = stretchLimitValue;
        _stretchLimitSquared = _stretchLimit * _stretchLimit;
    }

	public void Shoot()
	{
		// Drag and gravity are restored before the launch velocity is set.
		StopSlinging();
		
		Vector3 shootDirection = _centerPoint - _rigidBody.position;
		shootDirection.Normalize();
		
		// With the default 7 per unit of pull, a body 10 units from the anchor fires at 70 units
		// per second.
		_rigidBody.velocity = shootDirection * _shotVelocityPerUnit * Vector3.Distance(_centerPoint, _rigidBody.position);
		
		_releaseSound.Play();		
		
		if (ActionSlingingShot != null)
			ActionSlingingShot();
		
		//detach to silence bandage sounds at shoot
		_bandageManager.DetachAll();
		
		//0. animation manager - event slingshot
		GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.SlingShotStart);
		
		// Two watchers run after launch: collision correction for 2 seconds, and the slowdown
		// check that ends the slingshot state.
		StartCoroutine(CheckCollisionsAfterSlingShot(2f));
        _checkVelocity = CheckVelocity();
        StartCoroutine(_checkVelocity);
    }

    IEnumerator CheckCollisionsAfterSlingShot(float checkDuration)
    {
        float shotTime = Time.time;

        Vector3 oldPosition = _rigidBody.position;

        while( Time.time < (shotTime + checkDuration) )
        {
            yield return new WaitForFixedUpdate();

            Vector3 thisPosition = _rigidBody.position;
            RaycastHit hit;

            // A linecast between consecutive physics positions catches a collider crossed within
            // one step. The body is then put 1 unit back along its motion from the hit point.
            if (Physics.Linecast(oldPosition, thisPosition, out hit, _layerMask ) && hit.collider.enabled && hit.collider.isTrigger == false)
            {
                Vector3 direction = thisPosition - oldPosition;
                direction.Normalize();
                _rigidBody.position = hit.point - (direction * 1f);
					
                Debug.Log("Collision detected.");
            }

            oldPosition = _rigidBody.position;
        }
    }

    public void CancelSlingshot()
    {
        if(IsSlinging)
        {
            StopSlinging();

            //0. animation manager - event slingshot
            GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.SlingShotEnd);
        }
    }

    IEnumerator CheckVelocity()
    {
		bool keepLooping = true;
        // Waits one second after launch, then checks every frame.
        yield return new WaitForSeconds(1f);

		while(keepLooping)
        {
            // Speed below 3 units per second (9 squared) fades the release sound and reports the
            // slingshot as ended.
            if (_rigidBody.velocity.sqrMagnitude < 9f)
            {
                _releaseSound.FadoOut(1f);
				
				//0. animation manager - event slingshot
				GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.SlingShotEnd);
				
                keepLooping = false;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
		
		yield break;
    }

    protected void Awake()
    {
        // Takes the Rigidbody on this GameObject; the pan gesture comes from the player object
        // held by GameManager.
        _rigidBody = rigidbody;
        _playerPanGesture = GameManager.Instance.Player.GetComponent<PanGesture>();
        SetStretchLimit(14);

        _bandageManager = GetComponent<BandageManager>();
        _mainCamera = GameManager.Instance.MainGameCamera;
		_mainCameraTransform = _mainCamera.transform;
    }

    protected void OnEnable()
    {
        GetComponent<PlayerHitPoints>().OnKill += OnPlayerKillOrCompleteLevel;
        GetComponent<BandageManager>().OnBandageAttached += OnPlayerBandageAttached;
    }

    protected void OnCollisionEnter(Collision collision)
    {
        if (enabled == false)
            return;

        // The running CheckVelocity is kept in a field, so this stops that very instance.
        if (_checkVelocity != null)
        {
            StopCoroutine(_checkVelocity);
        }

        //0. animation manager - event slingshot
        GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.SlingShotEnd);

        if (_releaseSound.IsPlaying)
        {
            _releaseSound.Stop();
        }
    }

    void OnPlayerKillOrCompleteLevel()
    {
        if (_releaseSound.IsPlaying)
        {
            _releaseSound.Stop();
        }
    }

    void OnPlayerBandageAttached(Bandage bandage)
    {
        if (_releaseSound.IsPlaying)
        {
            _releaseSound.Stop();
        }
    }

    protected void OnTriggerEnter(Collider other)
    {
        // Entering a gravity well fades the release sound over 3 seconds rather than cutting it.
        if (other.gameObject.tag == "GravityWell")
        {
            _releaseSound.FadoOut(3);
        }
    }
}
