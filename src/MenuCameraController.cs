using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Menu camera control for changing between doors.
/// </summary>
public class MenuCameraController : MonoBehaviour 
{
	//The image to use for the white fade when going through a door
	public Graphic whiteScreen;

	//The sound effect to play when swiping between doors
	public SoundEffectManager swipeSFX;

	//The distance that has to be reached before the swipe gesture is registered
	[Tooltip("Minimum distance in pixels that has to be reached before the gesture is registered.")]
	public float minPixelsThreshold;

	//All level doors which is pegged from inspector
	public Door[] doors;

	//Menu camera controls
	[Space(10)]
	public Vector3 cameraOffset;
	[Space(10)]
	public int currentDoor = 1;
	public float cameraSpeed = 1f;

	//The Phero transform to reset to door and also rotate on door change
	[Space(10)]
	public Transform phero;
	public Rigidbody pheroRB;
	public PlayerAnimationManager pheroAnimation;

	[Space(10)]
	public Transform madu;
	public float maduSpeed = 1f;
	public Vector3 maduOffset;

	//Events which represents when the user swipes, and enters a door
	public UnityAction OnSwipeRight;
	public UnityAction OnSwipeLeft;
	public UnityAction OnEnterDoor;
	public UnityAction OnOpenPromoDoor;
	
	public bool isEnteringDoor;
	private bool isMoving;

	//Swipe variables
	private Vector2 startPosition = Vector3.zero;
	private Vector2 endPosition = Vector3.zero;

	//Cached transform reference
	private Transform cachedTransform;

	/// <summary>
	/// Input handling and Madu position
	/// </summary>
	void Update() 
	{
		//Always move Madu towards the door in it's own speed
		madu.position = Vector3.Lerp(madu.position, doors[currentDoor].cameraPosition + maduOffset, Time.deltaTime * maduSpeed);

		// Mouse button 0 also reports single touches on mobile.
		if (Input.GetMouseButtonDown (0)) {
			startPosition = Input.mousePosition;
		} else if (Input.GetMouseButtonUp (0)) {

			endPosition = Input.mousePosition;

			if (!isEnteringDoor) {

				// This is start minus end, so a positive x means the finger moved left.
				Vector2 result = startPosition - endPosition;

				// Only process if we have a mouse position change of at least the threshold
				if (result.sqrMagnitude >= minPixelsThreshold) {
					
					// Swipe direction decides which way to move
					if (result.x > 0) {
						// Moving leftwards advances to the next door. The sqrMagnitude is compared
						// with the threshold squared in Awake, so 50 px becomes 2500.
						OnSwipeRight ();
					} else {
						OnSwipeLeft ();
					}

					startPosition = endPosition = Vector3.zero;

				} else if (Time.timeSinceLevelLoad > 1f) {

					//If not go to door else do nothing
					//Cast a ray to the tap position
					RaycastHit hit;
					// The ray uses the press position, not the release position.
					Ray ray = Camera.main.ScreenPointToRay(startPosition);

					//If we hit something on ray cast
					if (Physics.Raycast(ray, out hit, 200)) 
					{

						Debug.Log ("Clicked on " + hit.collider.name);

						//If the door is clicked and we are not moving go to the door
						if (hit.collider.CompareTag ("MenuDoor") && !isMoving) {

							//Check if it's a promo door or a normal door
							if (hit.collider.name != "PromoDoor") {
								//Invoke on click event
								OnEnterDoor ();

								//Set phero and stop particles
								isEnteringDoor = true;
								// isEnteringDoor is never cleared here, so all further swipes and
								// taps are ignored until the scene changes.
								StartCoroutine (RotatePhero (0.4f));
								hit.collider.GetComponent<Door> ().Enter ();
								pheroAnimation.SetEvent(PheroAnimEvent.None);
							} else {
								// The promo door is recognised only by its collider name.
								OnOpenPromoDoor ();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Move right between Menu doors
	/// </summary>
	private void MoveRight() 
	{
		// Cancels any running IsMoving or RotatePhero before starting new motion.
		StopAllCoroutines ();

        currentDoor++;

        // Past the last door, the index wraps to the first.
        if ((doors.Length - 1) < currentDoor)
        {
            currentDoor = 0;
        }

        //Lerp in sine fashion
        this.SinLerpSlowDown(cachedTransform, doors[currentDoor].cameraPosition, 1f);

        //Time to do extra stuff
        StartCoroutine(IsMoving());

        //If call on order is correct then this is enough to just move all at the same time
        ResetPhero();
    }
    //Move left between Menu doors
    private void MoveLeft() 
	{
		StopAllCoroutines ();

        currentDoor--;

        if (currentDoor < 0)
        {
            // Before the first door, the index wraps to the last.
            currentDoor = doors.Length - 1;
        }

        //Lerp in sine fashion
        this.SinLerpSlowDown(cachedTransform, doors[currentDoor].cameraPosition, 1f);

        //Time to do extra stuff
        StartCoroutine(IsMoving());

        //If call on order is correct then this is enough to just move all at the same time
        ResetPhero();
    }
    /// <summary>
    /// When Madu and Camera are moving around set moving as true for doors to disable interaction
    /// </summary>
    public IEnumerator IsMoving() 
	{
		// Door taps are ignored for 1 s, matching the 1 s camera move.
		isMoving = true;
		yield return new WaitForSeconds (1f);
		isMoving = false;
	}

	/// <summary>
	/// Moves the camera towards the level and make it white
	/// </summary>
	/// <param name="endPosition">End position for tween</param>
	/// <param name="duration">Duration to move towards</param>
	public void MoveIn(Vector3 endPosition, float duration)
	{
        this.SinLerpSlowDown(cachedTransform, endPosition, duration);
		whiteScreen.CrossFadeAlpha (1.0f, duration, true);
	}

	/// <summary>
	/// Rotates Phero to face the door faster
	/// </summary>
	/// <param name="duration">Duration to process rotate Phero</param>
	private IEnumerator RotatePhero(float duration) 
	{
		float elapsedTime = 0f;

		var start = Quaternion.Euler(335f, 180f, 0f);
		var end = Quaternion.Euler(335f, 0f, 0f);

		while (elapsedTime < duration) 
		{
			elapsedTime += Time.deltaTime;

			// On the last frame elapsedTime/duration can exceed 1; Quaternion.Lerp clamps t.
			phero.rotation = Quaternion.Lerp(start, end, elapsedTime / duration);
			yield return null;
		}
	}

	/// <summary>
	/// Resets Phero to the door with correct rotation and velocity
	/// </summary>
	private void ResetPhero() 
	{
		//Stop all force applied to Phero
		pheroRB.velocity = Vector3.zero;
		// Velocity is zeroed and the body put to sleep before teleporting, so no old motion
		// carries over.
		pheroRB.Sleep ();

		//Position Phero below door
		phero.position = new Vector3(doors[currentDoor].cameraPosition.x, cameraOffset.y + 18f, 0);

		//Rotate Phero to correct
		phero.rotation = Quaternion.Euler (335, 180, 0);

		//Allow Phero to move
		pheroRB.WakeUp();
	}

	/// <summary>
	/// Initializes below door and all variables
	/// </summary>
	void Awake() {
		cachedTransform = transform;
		// MoveLeft and MoveRight are only subscribed here, so a swipe handled before Awake would
		// invoke a null delegate.
		OnSwipeLeft += MoveLeft;

		OnSwipeRight += MoveRight;

		//Make it sqr distance - more performant
		minPixelsThreshold*=minPixelsThreshold;

		//Set white screen fade transparent
		whiteScreen.canvasRenderer.SetAlpha (0);
		whiteScreen.enabled = true;

		//Set all camera position for each door
		for (int i = 0; i < doors.Length; i++) {
			doors[i].mainCamera = this;
			// The camera x follows each door, while y and z come from cameraOffset.
			doors[i].cameraPosition = new Vector3(doors[i].transform.position.x, cameraOffset.y, cameraOffset.z);
		}
        // These indexes assume the doors array is in this order. A missing or unknown LastLevel
        // starts at door 0.
        switch (PlayerPrefs.GetString("LastLevel"))
        {
            case "BungeeBlast":
                currentDoor = 0;
                break;

            case "SnakeSmash":
                currentDoor = 1;
                break;

            case "CrateEscape":
                currentDoor = 2;
                break;

            case "WheelOfMisfortune":
                currentDoor = 3;
                break;

            default:
                currentDoor = 0;
                break;
        }
        // This must run after the loop above has filled in cameraPosition.
        cachedTransform.position = doors[currentDoor].cameraPosition;
        ResetPhero();
    }
}
