/*
 * Keeps the camera at a zoom distance behind its target and lets the target move inside a
 * zoom-dependent dead zone before the camera follows. Update clamps a pointer at the camera's x
 * and y to within MaxDistance of the target, then eases the camera toward it. Pausing saves the
 * target and unpausing restores it. Unscaled time is tracked for WaitForRealSeconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
	public float _cameraMovementSpeed = 0.5f;
	public float _levelMarkerSwitchSeconds = 2f;
	public int _levelMarkerShowSteps = 5;
	public float _defaultLevelZoom = 80;
	
	private float _zoomDistanceMin = 50.0f;
	private float _zoomDistanceMax = 100.0f;
	private float _maxDistanceClose = 3f;
	private float _maxDistanceFar = 8f;
	
	private Transform _trans;
	private Transform _playerTrans;
	private Vector3 _pointer;
	
	private Transform _target;
	private Transform _targetBufferedOnPause;
	
	private float _deltaTime;
	private float _previousRealTimeSinceStartup;
	
	private float _m;
	private float _c;
		
	public float DistanceToTarget
	{
		get { return Vector3.Distance(_pointer, _target.position); }
	}
		
	public float ZoomDistance { get; set; }
	public float MaxDistance { get; private set; }
		
	public void SetCameraTarget(Transform target)
	{
		_target = target;
	}
	
	/// <summary>
	/// Adds up the unscaled delta measured in Update, so it keeps counting while time scale is
	/// zero. It advances only on frames where Update runs.
	/// </summary>
	public IEnumerator WaitForRealSeconds(float seconds)
	{
		float elapsedTime = 0;

		while (elapsedTime < seconds)
		{
			yield return null;
			elapsedTime += _deltaTime;
		}
	}
									
	protected void Awake()
	{
		_trans = transform;
		_playerTrans = GameManager.Instance.Player.transform;
		_pointer = new Vector3(_trans.position.x, _trans.position.y, _playerTrans.position.z);
		_target = _playerTrans;
		_targetBufferedOnPause = _target;
		
		_previousRealTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	protected void OnEnable()
	{
		ZoomDistance = _defaultLevelZoom;
		_trans.position = _target.position + Vector3.back * ZoomDistance;
		
		GameManager.Instance.PauseGame.OnPaused += OnPaused;
		GameManager.Instance.PauseGame.OnUnPaused += OnUnpaused;

		_trans.position = new Vector3(_playerTrans.position.x, _playerTrans.position.y, _trans.position.z);
		
		// Linear map from zoom to MaxDistance: zoom 50 gives 3 and zoom 100 gives 8, so _m is 0.1
		// and _c is -2, and the default zoom of 80 gives 6.
		_m = (_maxDistanceFar - _maxDistanceClose) / (_zoomDistanceMax - _zoomDistanceMin);
		_c = _maxDistanceClose - _m * _zoomDistanceMin;
	}

	protected void OnDisable()
	{
		GameManager.Instance.PauseGame.OnPaused -= OnPaused;
		GameManager.Instance.PauseGame.OnUnPaused -= OnUnpaused;
	}
	
	private void OnPaused(bool showMarker)
	{
		_targetBufferedOnPause = _target;
		
		if(showMarker)
		{
		}
	}
	
	private void OnUnpaused()
	{
		// A target set with SetCameraTarget while paused is replaced by the one saved when the
		// pause began.
		_target = _targetBufferedOnPause;
	}
	
	protected void Update()
	{
		float realTimeSinceStartUp = Time.realtimeSinceStartup;
		_deltaTime = realTimeSinceStartUp - _previousRealTimeSinceStartup;
		_previousRealTimeSinceStartup = realTimeSinceStartUp;

		if (_deltaTime < 0)
		{
			_deltaTime = 0;
		}

		MaxDistance = _m * ZoomDistance + _c;
					
		// The pointer starts at the camera's own x and y, so while the target stays within
		// MaxDistance the camera does not move sideways.
		_pointer.Set(_trans.position.x, _trans.position.y, _target.position.z);
		
		float dist = Vector3.Distance(_target.position, _pointer);

		// Normalize the pointer vector so that it is always with max length MAX_DISTANCE.
		if (dist > MaxDistance)
		{
			Vector3 n = _pointer - _target.position;
			n.Normalize();
			_pointer = _target.position + n * MaxDistance;
		}

		// Uses scaled Time.deltaTime, so easing stops while time scale is zero. At speed 0.5 and
		// 60 fps, the camera closes about 0.8 percent of the gap each frame.
		_trans.position = Vector3.Lerp(_trans.position,  
		                               _pointer + (Vector3.back * ZoomDistance),
									   _cameraMovementSpeed * Time.deltaTime);		
	}
}
