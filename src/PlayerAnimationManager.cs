/*
 * Drives the player's Animator and body rotation from a small state machine. Other code reports
 * events through SetEvent, which only sets flags and counters. A polling coroutine reads these
 * every 0.1 seconds, together with the attached bandages and the falling speed, and picks one
 * state by fixed priority. Each state change stops every coroutine on this component, restarts the
 * poller and starts that state's animation and rotation coroutines.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimationManager : MonoBehaviour 
{
	const string CONST_TRIGGER_IDLE = "Idle";
	const string CONST_TRIGGER_RAISEHAND = "RaiseHand";
	const string CONST_TRIGGER_STOMPHANDS = "StompHands";
	
	const string CONST_TRIGGER_SLINGSHOTSTART = "SlingShot";
	const string CONST_TRIGGER_GRAVITYWELLSTART = "GravityWell";
	const string CONST_TRIGGER_FALLINGSTART = "Falling";
	
	Animator _anim;
	Rigidbody _rb;
	Transform _PheroBody;
	
	PheroAnimState _pheroAnimState;

	enum PheroAnimState
	{
		None,

		Idle,

		SlingShot,
		GravityWell,
		Falling,

		FaceCamera
	}
	
	
	//Event and attachment states
	BandageManager _bandageManager;

	bool _param_EndPlatform;
	
	bool _param_EnteredTeleporter;
	
	/// <summary>
	/// A counter rather than a flag, so overlapping gravity wells keep the state until every
	/// entered well has been exited.
	/// </summary>
	int _param_GravityWellCounter;
	
	int _param_BandagesAttached;
	
	bool _param_SlingShot;

	bool _param_Falling;

	
	
	protected void Awake()
	{
		_anim = gameObject.GetComponent<Animator>();
		_rb = GetComponent<Rigidbody>();
		// Expects a child named "Body"; all rotation coroutines turn this transform rather than
		// the root.
		_PheroBody = transform.FindChild("Body");
		_bandageManager = GetComponent<BandageManager>();
	}
	
	void OnEnable()
	{
		// Reset to None first, so the Idle call below is never skipped by the same-state check and
		// the poller always starts.
		_pheroAnimState = PheroAnimState.None;
		
		SetPheroAnimState(PheroAnimState.Idle);
	}
	
	public void SetEvent(PheroAnimEvent pheroAnimAction)
	{
		switch (pheroAnimAction) 
		{
		case PheroAnimEvent.None:
			// This also halts the poller. Nothing in this class restarts it until OnEnable runs
			// again.
			StopAllCoroutines();
			break;
			
		case PheroAnimEvent.EndPlatformEntered:
			_param_EndPlatform = true;
			break;
			
		case PheroAnimEvent.TeleporterEntered:
			_param_EnteredTeleporter = true;
			break;
			
		case PheroAnimEvent.GravityWellEnter:
			_param_GravityWellCounter++;
			break;
			
		case PheroAnimEvent.GravityWellExit:
			_param_GravityWellCounter--;
            _param_SlingShot = false;
			break;
			
		case PheroAnimEvent.SlingShotStart:
			_param_SlingShot = true;
			break;
			
		case PheroAnimEvent.SlingShotEnd:
			_param_SlingShot = false;
			break;
		}
	}
	
	IEnumerator UpdatePheroAnimState()
	{
		while(enabled)
		{
			// The checks below run in priority order: end platform, teleporter, gravity well,
			// attached bandages, slingshot, falling, then idle.
			yield return new WaitForSeconds(0.1f);

			_param_BandagesAttached = _bandageManager.GetAttachedBandages().Length;
			// Falling means not grounded and moving down faster than 20 units per second.
			_param_Falling = !_rb.IsGrounded() && _rb.velocity.y<-20f;

			// The end-platform flag is never cleared here, so once it is set, FaceCamera is chosen
			// on every later tick.
			if (_param_EndPlatform)
			{
				_param_GravityWellCounter = 0;
				_param_BandagesAttached = 0;
				_param_SlingShot =false;
				_param_Falling = false;
				SetPheroAnimState(PheroAnimState.FaceCamera);
				continue;
			}
			
			if (_param_EnteredTeleporter)
			{
				// The teleporter flag is one-shot and is cleared on the tick that handles it.
				_param_EnteredTeleporter = false;
				_param_GravityWellCounter = 0;
				_param_BandagesAttached = 0;
				_param_SlingShot =false;
				_param_Falling = false;
				SetPheroAnimState(PheroAnimState.FaceCamera);
				continue;
			}
			
			if (_param_GravityWellCounter > 0)
			{
				_param_SlingShot = false;
				_param_Falling = false;
				SetPheroAnimState(PheroAnimState.GravityWell);
				continue;
			}
			
			if (_param_BandagesAttached > 0)
			{
				_param_SlingShot = false;
				_param_Falling = false;
				SetPheroAnimState(PheroAnimState.Idle);
				continue;
			}
			
			if (_param_SlingShot)
			{
				SetPheroAnimState(PheroAnimState.SlingShot);
				continue;
			}

			if (_param_Falling)
			{
				SetPheroAnimState(PheroAnimState.Falling);
				continue;
			}
			
			SetPheroAnimState(PheroAnimState.Idle);
		}
	}
	
	void SetPheroAnimState(PheroAnimState pheroAnimState)
	{
		// Same-state requests return early, so the poller's repeated calls don't restart the
		// running coroutines on every tick.
		if (pheroAnimState == _pheroAnimState)
			return;
		
		_pheroAnimState = pheroAnimState;
		
		// Stops every coroutine here, including the old state's coroutines and the poller that may
		// be calling this. A new poller is then started so polling continues.
		StopAllCoroutines();
		StartCoroutine(UpdatePheroAnimState());
		
		switch (pheroAnimState) 
		{
		case PheroAnimState.None:
			break;
			
		case PheroAnimState.Idle:
			StartCoroutine(CoroutineIdle());
			StartCoroutine(CoroutineLookAround());
			break;
			
		case PheroAnimState.SlingShot:
			StartCoroutine(CoroutineSlingShot());
			break;
			
		case PheroAnimState.GravityWell:
			StartCoroutine(CoroutineGravityWell());
			StartCoroutine(CoroutineLookAround());
			break;
			
		case PheroAnimState.Falling:
			StartCoroutine(CoroutineFalling());
			StartCoroutine(CoroutineLookAround());
			break;
			
		case PheroAnimState.FaceCamera:
			StartCoroutine(CoroutineFaceCamera());
			break;
		}
	}
	
	IEnumerator CoroutineIdle()
	{
		if (!_anim.GetCurrentAnimatorStateInfo(0).IsName(CONST_TRIGGER_IDLE))
		{
			_anim.SetTrigger(CONST_TRIGGER_IDLE);
		}
		
		while(true)
		{
			// The integer range gives 1 to 4. Each 3-second roll therefore has a one-in-four
			// chance of a hand raise and a one-in-four chance of a stomp when grounded; 3 and 4 do
			// nothing.
			int rand = Random.Range(1, 5);
			
			yield return new WaitForSeconds(3f);
			
			if (rand==1)
			{
				if (!_anim.GetCurrentAnimatorStateInfo(0).IsName(CONST_TRIGGER_RAISEHAND))
				{
					_anim.SetTrigger(CONST_TRIGGER_RAISEHAND);
				}
			}
			
			if (rand==2 && _rb.IsGrounded())
			{
				if (!_anim.GetCurrentAnimatorStateInfo(0).IsName(CONST_TRIGGER_STOMPHANDS))
				{
					_anim.SetTrigger(CONST_TRIGGER_STOMPHANDS);
				}
			}
		}
	}
	
	IEnumerator CoroutineLookAround()
	{
		float rotationSpeed = 4f;
		float angleDelta = 30;
		
		while (true)
		{
			// Picks a random yaw between 150 and 210 degrees, combined with the faceDirection
			// field read as Euler angles.
			Quaternion targetRotation = Quaternion.Euler(0, Random.Range(180-angleDelta, 180+angleDelta), 0) 
				* Quaternion.Euler(faceDirection);

			do
			{
				// The body turns quickly when nearly still and ten times slower while moving.
				if (_rb.velocity.magnitude < 0.2f)
				{
					rotationSpeed = 4f;
				}
				else
				{
					rotationSpeed = 0.4f;
				}
				
				yield return new WaitForEndOfFrame();
				
				// The loop ends within 5 degrees of the target, then waits 1 to 3 seconds before
				// picking a new heading.
				_PheroBody.rotation = Quaternion.Lerp(_PheroBody.rotation, targetRotation, rotationSpeed * Time.deltaTime);
			} while(Quaternion.Angle(_PheroBody.rotation, targetRotation) > 5.0f);
			
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}
	
	IEnumerator CoroutineSlingShot()
	{
		if (!_anim.GetCurrentAnimatorStateInfo(0).IsName("SlingShotStart"))
		{
			_anim.SetTrigger(CONST_TRIGGER_SLINGSHOTSTART);
		}
		
		while(true)
		{
			// This local shadows the faceDirection field. The body faces its velocity turned 45
			// degrees about the up axis, one way or the other by the sign of x, or faces back when
			// still.
			Vector3 faceDirection = _rb.velocity;
			
			if (faceDirection == Vector3.zero)
			{
				faceDirection = Vector3.back;
				
			}
			else
			{
				int angleOffset = faceDirection.x<0? -45: 45;
				faceDirection = Quaternion.AngleAxis(angleOffset, Vector3.up) * faceDirection;
			}
			
			Quaternion targetRotation_ = Quaternion.LookRotation(faceDirection);
			_PheroBody.rotation = Quaternion.Lerp(_PheroBody.rotation, targetRotation_, 5f * Time.deltaTime);

			yield return new WaitForFixedUpdate();
		}
	}
	
	IEnumerator CoroutineGravityWell()
	{
		if (!_anim.GetCurrentAnimatorStateInfo(0).IsName("GravityWellStart"))
		{
			_anim.SetTrigger(CONST_TRIGGER_GRAVITYWELLSTART);
		}
		
		yield break;
	}
	
	IEnumerator CoroutineFalling()
	{
		if (!_anim.GetCurrentAnimatorStateInfo(0).IsName("FallingStart"))
		{
			_anim.SetTrigger(CONST_TRIGGER_FALLINGSTART);
		}
			
		yield break;
	}

	IEnumerator CoroutineFaceCamera()
	{
		if (!_anim.GetCurrentAnimatorStateInfo(0).IsName(CONST_TRIGGER_IDLE))
		{
			_anim.SetTrigger(CONST_TRIGGER_IDLE);
		}

		Quaternion targetRotation = Quaternion.Euler(0, 180, 0);
		
		do
		{
			yield return new WaitForEndOfFrame();
			
			_PheroBody.rotation = Quaternion.Lerp(_PheroBody.rotation, targetRotation, 7f * Time.deltaTime);
		} while(Quaternion.Angle(_PheroBody.rotation, targetRotation) > 5.0f);
		
		// Once the lerp is within 5 degrees of yaw 180, the rest is snapped.
		_PheroBody.rotation = targetRotation;

	}

	public Vector3 faceDirection;




}
