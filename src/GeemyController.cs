using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a freed creature's escape: a parabolic hop onto the exit bridge, a turn, then a walk off
/// until destroyed.
/// </summary>
public class GeemyController : MonoBehaviour {

	private Transform	_tr;
	private GameObject 	_exitBridge;
	private Transform	_endPoint;
	private Collider 	_collider;

	private Animator	_amin;
	
	private GameObject  _face;
	
	public float moveSpeed = 2.7f;
	
	public AudioClip[] _sndGeemyFreed;
	
	private void Awake() {
		_tr					= transform;
		
		_face 				= _tr.FindChild("GeemyFaceSad").gameObject;
		
		// TITAN BRIDGE EXIT OBJECTS
		_exitBridge 		= GameObject.FindGameObjectWithTag("ExitBridge");
		_endPoint 			= _exitBridge.FindChild("EndPoint").transform;
		_collider 			= _exitBridge.GetComponent<Collider>();
		
		_amin = GetComponent<Animator>();
		
		// Faces the creature away from the exit so the later turn to -90 reads as turning toward
		// it.
		_tr.rotation = Quaternion.Euler(0, -180, 0);
	}
	
	
	public void GeemySaved() {
		StartCoroutine(CoroutinePlayRandomSound());
		StartCoroutine(CoroutineDropToExitBridge());
	}
	
	// PLAY RANDOM SOUND FROM GEEMY
	private IEnumerator CoroutinePlayRandomSound() {
		yield return new WaitForSeconds(0.30f);
		
		audio.pitch = UnityEngine.Random.Range(1f, 2f);
		audio.volume = 0.5f;
		
		int index 	= UnityEngine.Random.Range(0, _sndGeemyFreed.Length);
		audio.PlayOneShot(_sndGeemyFreed[index]);
	}
	
	private IEnumerator CoroutineDropToExitBridge() {
		// CALCULATE FINAL POSITION WHERE GEEMY WILL FLY
		float yTarget		= _exitBridge.transform.position.y + 0.5f*_collider.bounds.size.y;
		float zTarget 		= _exitBridge.transform.position.z + UnityEngine.Random.Range(-1f, 1f);
		
		// INITIAL CONDITIONS -- PARABOLIC EFFECT
		float initialVelocity  = 10f;
		float g					= Physics.gravity.y;
		
		float dist 				= yTarget - _tr.position.y;
		// Solves y = v·t + g·t²/2 for the later root, the descending landing; with v = 10, g =
		// -9.81 and dist 0 this gives about 2.04 s.
		float totalTime 		= (-Mathf.Sqrt(initialVelocity * initialVelocity + 2 * g * dist) - initialVelocity)/g; // calculatge only one of the two solutions
		
		// CALCULATE THE Z VELOCITIES
		float velocityZ = (zTarget - _tr.position.z)/totalTime;
		
		
		// FOR SIMPLISTIC VISUAL EFFECT
		StartCoroutine(CoroutineRotateTowardsExit(totalTime/2f, totalTime/2f));
		StartCoroutine(CoroutineSetHappyFaceAndStartFlying(0.5f));
		
		// SET GEEMY STATS FOR THE REMAINING FLIGHT
		float timeCounter 	= 0;
		float velocityY 	= initialVelocity;
		
		do {
			// Velocity is updated before position, a simple Euler step, so the landing time only
			// roughly matches totalTime.
			velocityY += g * Time.deltaTime;
			_tr.position += new Vector3(0, velocityY, velocityZ) * Time.deltaTime; // Parabolic effect
			timeCounter += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		} while((_tr.position).y > yTarget);
		_tr.position = new Vector3(_tr.position.x, yTarget, zTarget);
	}
	
	
	// FOR SIMPLISTIC VISUAL EFFECT'S SAKE -- SET GEEMY PLAYING HAPPY ANIMATION AFTER TO ITS EYE TO SAY GOODBYE...
	private IEnumerator CoroutineSetHappyFaceAndStartFlying(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		_face.SetActive(false);
		
		_amin.SetTrigger("StartFalling");
	}
	
	// FOR SIMPLISTIC VISUAL EFFECT
	private IEnumerator CoroutineRotateTowardsExit(float delayTime, float rotationTime) {
		yield return new WaitForSeconds(delayTime);
		
		float timeElapsed = 0;
		Quaternion startRotation = _tr.rotation;
		Quaternion targetRotation = Quaternion.Euler(0, -90, 0);
		
		float timePercentage; // 0 - 1
		float piOnTwo = Mathf.PI / 2;
		
		do {
			yield return new WaitForFixedUpdate();
			timeElapsed += Time.deltaTime;
			
			timePercentage = timeElapsed/rotationTime;
			timePercentage = Mathf.Min (1, timePercentage); // just to be sure it doesn't exceed one
			// Sine easing starts fast and slows into the target rotation.
			_tr.rotation = Quaternion.Lerp(startRotation, targetRotation, Mathf.Sin(timePercentage * piOnTwo)); // ease towards the destination
			
		} while (timePercentage < 1);
		
		_tr.rotation = targetRotation;
		
		StartCoroutine(CoroutineWalkToExit());
	}
	
	// FOR SIMPLISTIC VISUAL EFFECT
	private IEnumerator CoroutineWalkToExit() {
		_amin.SetTrigger("StartWalking");
		
		float xTarget 	= _endPoint.position.x;
		
		do {
			// Walks along local forward, which after the turn to -90 heads toward decreasing world x
			// to the end point.
			_tr.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
			yield return new WaitForFixedUpdate();
		} while (_tr.position.x > xTarget);
		
		Destroy(gameObject);
	}
	
}
