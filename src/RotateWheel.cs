using UnityEngine;

public class RotateWheel : MonoBehaviour {

    #region Variables

	Transform _trans;
    public float _speed = 70f;
    public SoundEffectManager _wheelTurnSFX;

	#endregion

	#region Setters And Getters
	#endregion

	#region Methods

    /// <summary>
    /// Changes the rotate speed of the wheel
    /// </summary>
    public void ChangeSpeed(float speed)
    {
        _speed = speed;
        // Calling with zero stores the new speed but plays no sound; the sound effect is also
        // optional and skipped when unassigned.
        if (speed != 0 && _wheelTurnSFX != null)
        {
            _wheelTurnSFX.Play();
            _wheelTurnSFX.SetVolume(0.5f);
        }
    }

    /// <summary>
    /// Change the rotation direction for the wheel
    /// </summary>
    public void ChangeDirection()
    {
        _speed *= -1;
    }

	#endregion

	#region Coroutines
	#endregion

	#region Events
	#endregion

	#region Unity Methods

	protected void Update () 
    {
        // Vector3.back turns a positive speed clockwise when seen from the default camera. Scaling
        // by deltaTime makes speed mean degrees per second, so 70 gives one full turn in about 5.1
        // seconds.
        _trans.Rotate(Vector3.back * _speed * Time.deltaTime);
	}

	protected void Awake ()
    {
		// This caches the transform once so Update does not fetch it every frame. Awake runs
		// before any Update, so the field is always set in time.
		_trans = this.transform;
	}

	#endregion
}
