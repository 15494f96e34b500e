using UnityEngine;
using System.Collections;

/// <summary>
/// Door model connected to its corresponding level and its unity transitions.
/// </summary>
public class Door : MonoBehaviour 
{
	//The level this door leads to
	public LevelName leadToLevel;

	//Is the door open or closed
	public bool isOpen;

	//These have to be hidden as inspector doesn't support circular references - these are applied at runtime from gameobject refs
	[HideInInspector]
	public MenuCameraController mainCamera;

	/// <summary>
	/// Set by MenuCameraController.Awake, not in the inspector.
	/// </summary>
	[HideInInspector]
	public Vector3 cameraPosition;

	//Local cache lookups
	private Animator animator;
	private ParticleSystem particles;
	private SoundEffectManager[] openSFX; 

	/// <summary>
	/// Pego in references at awake
	/// </summary>
	private void Awake() {

		// Uses the first ParticleSystem found. openSFX index 0 is played on entering and index 1
		// in Whoosh, so their order in the hierarchy matters.
		particles = GetComponentInChildren<ParticleSystem>();
		animator = GetComponent<Animator>();
		openSFX = GetComponentsInChildren<SoundEffectManager>();

	}

	/// <summary>
	/// Enters the door, when called the level is loaded , camera comes closer to the door and doors open up.
	/// </summary>
	public void Enter() {
		AF.LevelStarted(leadToLevel);
		StartCoroutine(EnterCoroutine());
	}

	/// <summary>
	/// Coroutine method for when the user enters the door by using an arbitary wait for the user to sit back and then do the
	/// camera effect and animation.
	/// </summary>
	public IEnumerator EnterCoroutine() {
		//Wait a little then toggle animation and Madu camera then play sound FX and trigger level scene load
		yield return new WaitForSeconds (0.5f);
		// Enter expects the door to be closed, so this Toggle opens it.
		Toggle();

		//Play star sound
		openSFX [0].Play ();

		const float duration = 1.5f;
		// Moves to 3 units above the door for the same duration as the scene-switch wait, so the
		// level loads once the white fade is complete.
		mainCamera.MoveIn(transform.position + new Vector3(0,3,0), duration);
		StartCoroutine(SwitchScene(duration));
	}

	/// <summary>
	/// Toggles the door and turns on the corresponding swirls.
	/// </summary>
	public void Toggle() {
		isOpen = !isOpen;
		animator.SetBool("isOpen", isOpen);

		if (isOpen) {
			particles.Play();
		} else {
			particles.Stop ();
		}
	}

    /// <summary>
    /// Switchs the scene to the chosen level
    /// </summary>
    /// <param name="duration">Duration</param>
    private IEnumerator SwitchScene(float duration) 
	{
		yield return new WaitForSeconds (duration);

		// None loads nothing. LastLevel is written before loading so the menu reopens at this
		// door.
		if (leadToLevel != LevelName.None) {
			switch (leadToLevel)
            {
                case LevelName.SnakeSmash:
                    PlayerPrefs.SetString("LastLevel", "SnakeSmash");
                    Application.LoadLevel("W01C01");
				    break;

			    case LevelName.CrateEscape:
                    PlayerPrefs.SetString("LastLevel", "CrateEscape");
                    Application.LoadLevel("W02C01");
				    break;

			    case LevelName.BungeeBlast:
                    PlayerPrefs.SetString("LastLevel", "BungeeBlast");
                    Application.LoadLevel("W02C02");
				    break;

			    case LevelName.WheelOfMisfortune:
                    PlayerPrefs.SetString("LastLevel", "WheelOfMisfortune");
                    Application.LoadLevel("W01C02");
				    break;
			}
		}
	}

	/// <summary>
	/// Rule of thumb - corun light props in a timed fashion
	/// </summary>
	/// <param name="duration">Duration for the co-run timer</param>
	private IEnumerator Whoosh(float duration) 
	{
		yield return new WaitForSeconds (duration);
		openSFX [1].Play (); 
	}
}
