/*
 * Drives one shot band through a state machine that FixedUpdate dispatches on: Shooting flies the
 * end point outward, Withdrawing and Detached pull it back to the player on a spring, and Attached
 * and Lifting hold it to what it struck with a hinge plus a spring to the player. Shoot starts the
 * flight; the end point's stick event moves it to Attached or Lifting. Joints from that event are
 * created later, in the next physics step, by UpdateAttached. Update redraws the line from the
 * player's bandage point to the end point each frame. The manager's callbacks report when the band
 * attaches and when it begins to be destroyed.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class Bandage : MonoBehaviour {
	#region Constants
	private const string END_POINT = "EndPoint";
	private const string BANDAGE_POINT = "BandagePoint";
	private const string TOUCH_EFFECT = "TouchEffect";
	#endregion

	#region Public Fields	
	public float _detachedSpringJointDamper;
	public float _detachedSpringJointMinDistance;
	public float _detachedSpringJointMaxDistance;
	public float _attachedSpringJointDamper;
	public float _attachedSpringJointMinDistance;    
	public ParticleSystem _bandageTouchEffect;
	#endregion

	#region Private Fields
	/// <summary>
	/// Detached and withdrawing springs scale this base: by default 8 × 10 = 80 after Detach and 8
	/// × 5 = 40 while withdrawing.
	/// </summary>
	public float _detachedSpringJointSpring = 8f;
	public float _attachedSpringJointSpring = 2f;
	public float _attachedSpringJointMaxDistance = 5f;
	public float _stateWithdrawingSpringModifier = 5f;
	public float _stateDetachedSpringModifier = 10f;
	private Transform _trans;
	private LineRenderer _lineRenderer;
	private Transform _playerBandagePoint;
	private Rigidbody _playerRigidBody;
	private Transform _endPoint;
	private Rigidbody _endPointRigidBody;
	private SpringJoint _endSpringJoint;
	private HingeJoint _endHingeJoint;
	private Action<Bandage> _onAttached;
	private Action<Bandage> _onDestroy;
	private float _maxDistance;
	private Vector3 _attachedToPosition;
	private bool _createHingeJoint;
	private Rigidbody _connectedRigidBody;
	private bool _createSpringJoint;
	private bool _updateSpringJoint;
	private BandageEndPoint _endPointController;
	private float _prevVelocity = -1;
	#endregion

	#region Properties
	public BandageState CurrentBandageState {get; private set;}
	public float BandageSpring
	{
		get
		{
			return _endSpringJoint.spring;
		}
		set
		{
			_endSpringJoint.spring = value;
		}
	}
	public GameObject AttachedTo {get; private set;}
	public Transform EndPointTransform {get; private set;}
	public HitObject HitObject {get; private set;}
	#endregion

	public enum BandageState
	{
		None = 0,
		Shooting,
		Withdrawing,
		Attached,
		Lifting,
		Detached
	}

	#region Public Methods
	/// <summary>
	/// Callbacks and limits are stored first because the FixedUpdate states and the stick handler
	/// read them afterwards.
	/// </summary>
	public void Shoot(Vector2 tapPosition, float shootForce, float maxDistance, LayerMask stickTo, LayerMask linecastCheckWith, Action<Bandage> onAttached, Action<Bandage> onDestroy)
	{
		_onAttached = onAttached;
		_onDestroy = onDestroy;
		_maxDistance = maxDistance;
		_endPointController._sticksTo = stickTo;
		_endPointController._linecastCheck = linecastCheckWith;

		Camera cam = GameManager.Instance.MainGameCamera;
		Transform cameraTransform = cam.transform;
		// The point has the camera's x and y at z = 0. The tap ray is followed to where it crosses
		// that z = 0 play plane.
		Vector3 playerPosition = new Vector3(cameraTransform.position.x, cameraTransform.position.y, 0);
		Ray tapRay = cam.ScreenPointToRay(tapPosition);
		// The ray parameter t is the z distance to the plane divided by the ray's z direction. For
		// example, an origin at z = -10 and a direction z of 0.5 give t = 20.
		Vector3 worldPoint = tapRay.GetPoint((playerPosition.z - tapRay.origin.z) / tapRay.direction.z);
		worldPoint.z = 0;
		ParticleSystem tapEffect = Instantiate(_bandageTouchEffect, worldPoint, Quaternion.identity) as ParticleSystem;
		tapEffect.Play();
		// The effect object is destroyed 0.1 seconds after its duration ends.
		Destroy(tapEffect.gameObject, tapEffect.duration + 0.1f);
		Vector3 shootPoint = (worldPoint - _playerBandagePoint.position).normalized;
		// VelocityChange ignores mass, so shootForce is applied directly as the end point's speed
		// along the tap direction.
		_endPointRigidBody.AddForce(shootPoint * shootForce, ForceMode.VelocityChange);
		CurrentBandageState = BandageState.Shooting;
	}

	/// <summary>
	/// The end point's collider is turned off and its layer changed so it can no longer stick. The
	/// hinge is removed and the spring, now with no connected body, pulls toward the player's world
	/// position with the stiffer detached spring. DestroyBandage runs the destroy callback at once
	/// and removes the object 0.1 seconds later.
	/// </summary>
	public void Detach()
	{
		CurrentBandageState = BandageState.Detached;
		if (_endPoint != null)
		{
			_endPoint.gameObject.layer = LayerMask.NameToLayer("BandageIgnoreAll");
			_endPoint.GetComponent<SphereCollider>().enabled = false;
		}
		Destroy(_endHingeJoint);
		if (_endSpringJoint != null)
		{
			_endSpringJoint.connectedBody = null;
			_endSpringJoint.connectedAnchor = _playerBandagePoint.position;
			_endSpringJoint.spring = _detachedSpringJointSpring * _stateDetachedSpringModifier;
			_endSpringJoint.damper = _detachedSpringJointDamper;
			_endSpringJoint.minDistance = _detachedSpringJointMinDistance;
			_endSpringJoint.maxDistance = _detachedSpringJointMaxDistance;
		}
		DestroyBandage(0.1f);
	}

	/// <summary>
	/// Starts with the detached values and no connected body, so the anchor is a world point that
	/// UpdateWithdrawing sets each step. autoConfigureConnectedAnchor is off so Unity does not
	/// overwrite that anchor.
	/// </summary>
	private void CreateSpringJoint()
	{
		_endSpringJoint = _endPoint.gameObject.AddComponent<SpringJoint>();
		_endSpringJoint.autoConfigureConnectedAnchor = false;
		_endSpringJoint.spring = _detachedSpringJointSpring;
		_endSpringJoint.damper = _detachedSpringJointDamper;
		_endSpringJoint.minDistance = _detachedSpringJointMinDistance;
		_endSpringJoint.maxDistance = _detachedSpringJointMaxDistance;
	}

	private void UpdateSpringJointAttachedValues()
	{
		// With the player as connected body, the anchor is read in the player's local space, which
		// is why the bandage point's localPosition is used here.
		_endSpringJoint.connectedAnchor = _playerBandagePoint.localPosition;
		_endSpringJoint.connectedBody = _playerRigidBody;
		_endSpringJoint.damper = _attachedSpringJointDamper;
		_endSpringJoint.spring = _attachedSpringJointSpring;
		_endSpringJoint.minDistance = _attachedSpringJointMinDistance;
		_endSpringJoint.maxDistance = _attachedSpringJointMaxDistance;
	}

	/// <summary>
	/// A movable target and the end point have their velocities zeroed so the new hinge does not
	/// take in the impact. A null connectedRigidBody hinges the end point to a fixed world point.
	/// The z axis lets the band swing only in the play plane.
	/// </summary>
	private void CreateHingeJoint(Vector3 anchor, Rigidbody connectedRigidBody)
	{
		if (connectedRigidBody != null && !connectedRigidBody.isKinematic)
		{
			connectedRigidBody.velocity = Vector3.zero;
			connectedRigidBody.angularVelocity = Vector3.zero;
			_endPointRigidBody.velocity = Vector3.zero;
			_endPointRigidBody.angularVelocity = Vector3.zero;
		}
		Physics.IgnoreCollision(_endPointRigidBody.collider, AttachedTo.collider);
		// The end point is a child of this band, so the world anchor is converted into the band's
		// local space before the joint is added.
		_endPoint.localPosition = _trans.InverseTransformPoint(anchor);
		_endHingeJoint = _endPoint.gameObject.AddComponent<HingeJoint>();
		_endHingeJoint.enableCollision = false;
		_endHingeJoint.axis = new Vector3(0, 0, 1);
		_endHingeJoint.connectedBody = connectedRigidBody;
		_endHingeJoint.useSpring = false;
		if (connectedRigidBody != null)
		{
			_endHingeJoint.enableCollision = false;
		}
	}

	private void DestroyBandage(float seconds)
	{
		if (_onDestroy != null)
		{
			_onDestroy(this);
		}
		if (this != null && gameObject != null)
		{
			Destroy(gameObject, seconds);
		}
	}

	public void UpdateBandageLine()
	{
		_lineRenderer.SetPosition(0, _playerBandagePoint.position);
		_lineRenderer.SetPosition(1, _endPoint.position);
	}

	/// <summary>
	/// Applies the joint work flagged by the stick handler, inside FixedUpdate. The order matters:
	/// the hinge is placed first, a spring is created if the band was still Shooting, and only then
	/// are attached values written to that spring. Each flag is cleared before its work so it runs
	/// once.
	/// </summary>
	public void UpdateAttached()
	{
		if (_createHingeJoint)
		{
			_createHingeJoint = false;
			CreateHingeJoint(_attachedToPosition, _connectedRigidBody);
		}
		if (_createSpringJoint)
		{
			_createSpringJoint = false;
			CreateSpringJoint();
		}
		if (_updateSpringJoint)
		{
			_updateSpringJoint = false;
			UpdateSpringJointAttachedValues();
		}
	}

	/// <summary>
	/// The band turns back when it reaches _maxDistance or when it is slowing down below 0.5.
	/// Because _prevVelocity starts at -1, the first step can only turn back on distance. For
	/// example, with _maxDistance 5, a point 5.2 units out starts withdrawing.
	/// </summary>
	public void UpdateShooting()
	{
		float distanceBetweenBandagePoints = Vector3.Distance(_playerBandagePoint.position, _endPoint.position);
		if (distanceBetweenBandagePoints >= _maxDistance || (_endPointRigidBody.velocity.magnitude < _prevVelocity && _endPointRigidBody.velocity.magnitude < 0.5f))
		{
			CurrentBandageState = BandageState.Withdrawing;
			CreateSpringJoint();
		}
		_prevVelocity = _endPointRigidBody.velocity.magnitude;
	}

	/// <summary>
	/// The spring anchor follows the player's current world position every step. The collider is
	/// disabled so a returning band cannot stick. When the end point is closer than half of
	/// _maxDistance (2.5 for 5) the band is destroyed.
	/// </summary>
	public void UpdateWithdrawing()
	{
		float distanceBetweenBandagePoints = Vector3.Distance(_playerBandagePoint.position, _endPoint.position);
		if (_endSpringJoint != null)
		{
			_endSpringJoint.connectedAnchor = _playerBandagePoint.position;
			// A detached band keeps the stiffer spring that Detach gave it.
			_endSpringJoint.spring = _detachedSpringJointSpring * (CurrentBandageState == BandageState.Detached ? _stateDetachedSpringModifier : _stateWithdrawingSpringModifier);
		}
		_endPoint.collider.enabled = false;
		if (distanceBetweenBandagePoints < _maxDistance/2)
		{
			DestroyBandage(0.1f);
		}
	}

	public void UpdateDetached()
	{
		UpdateWithdrawing();
	}

	private void UpdateLifting()
	{
		UpdateAttached();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Started from OnEnable. A band still Shooting after one second is pulled back, as in
	/// UpdateShooting.
	/// </summary>
	private IEnumerator DestroyBandageIfNoStick()
	{
		yield return new WaitForSeconds(1f);
		if (CurrentBandageState == BandageState.Shooting)
		{
			CurrentBandageState = BandageState.Withdrawing;
			CreateSpringJoint();
		}
	}
	#endregion

	#region Unity Methods
	/// <summary>
	/// Requires GameManager.Instance.Player with a direct child named BandagePoint and a rigidbody,
	/// and a child EndPoint on this band carrying BandageEndPoint and HitObject.
	/// </summary>
	protected void Awake()
	{
		_trans = transform;
		_lineRenderer = _trans.GetComponent<LineRenderer>();
		_endPoint = _trans.FindChild(END_POINT);
		EndPointTransform = _endPoint;
		_endPointController = _endPoint.GetComponent<BandageEndPoint>();
		_endPointController.OnStickBandage += OnEndPointStickBandage;
		_endPointRigidBody = _endPoint.rigidbody;
		Transform playerTransform = GameManager.Instance.Player.transform;
		_playerBandagePoint = playerTransform.FindChild(BANDAGE_POINT);
		_playerRigidBody = playerTransform.rigidbody;
		HitObject = _endPoint.GetComponent<HitObject>();
	}

	protected void OnEnable()
	{
		// Each enabled band starts at the player's bandage point and never collides with the
		// player's own collider.
		_trans.position = _playerBandagePoint.position;
		HitObject.OnHitEnemy += OnBandageHitEnemy;
		Physics.IgnoreCollision(_playerRigidBody.collider, _endPoint.collider);
		StartCoroutine(DestroyBandageIfNoStick());
	}

	protected void FixedUpdate()
	{
		switch (CurrentBandageState)
		{
		case BandageState.None:
			break;
		case BandageState.Shooting:
			UpdateShooting();
			break;
		case BandageState.Withdrawing:
			UpdateWithdrawing();
			break;
		case BandageState.Attached:
			UpdateAttached();
			break;
		case BandageState.Lifting:
			UpdateLifting();
			break;
		case BandageState.Detached:
			UpdateDetached();
			break;
		default:
			break;
		}
	}

	protected void Update()
	{
		UpdateBandageLine();
	}

	/// <summary>
	/// A band that is already stuck or detached ignores further stick events. Removing HitObject
	/// stops a stuck band from hitting enemies. Poles anchor at their centre at the end point's z,
	/// movable pickups at their collider's bounds centre, and everything else at the contact point.
	/// </summary>
	private void OnEndPointStickBandage(Vector3 point, GameObject stuckTo)
	{
		if (CurrentBandageState == BandageState.Detached ||
		    CurrentBandageState == BandageState.Attached || 
		    CurrentBandageState == BandageState.Lifting)
		{
			return;
		}
		Destroy(HitObject);
		AttachedTo = stuckTo;
		Transform stuckToGameObject = stuckTo.transform;
		_connectedRigidBody = stuckTo.rigidbody;
		if (stuckTo.layer == LayerMask.NameToLayer("Poles"))
		{
			_attachedToPosition = new Vector3(stuckToGameObject.position.x, stuckToGameObject.position.y, _endPoint.position.z);
		}
		else if (stuckTo.layer == LayerMask.NameToLayer("PickUpObjects") && _connectedRigidBody != null)
		{
			_attachedToPosition = stuckTo.collider.bounds.center;
		}
		else
		{
			_attachedToPosition = point;
		}
		_createHingeJoint = true;
		// Only a band still Shooting lacks a spring; a band caught while Withdrawing already has
		// one and needs only the attached values.
		if (CurrentBandageState == BandageState.Shooting)
		{
			_createSpringJoint = true;
		}
		_updateSpringJoint = true;
		// Targets with a rigidbody become Lifting and immovable ones Attached; both states run the
		// same deferred joint setup.
		if (stuckTo.rigidbody != null)
		{
			CurrentBandageState = BandageState.Lifting;
		}
		else
		{
			CurrentBandageState = BandageState.Attached;
		}
		if (_onAttached != null)
		{
			_onAttached(this);
		}
	}

	private void OnBandageHitEnemy(HitObject hitObject, EnemyHitPoints enemy)
	{
		// Detach only reconfigures an existing spring, so one is created first if the band was
		// still Shooting and has none.
		if (_endSpringJoint == null)
		{
			CreateSpringJoint();
		}
		Detach();
	}
	#endregion
}
