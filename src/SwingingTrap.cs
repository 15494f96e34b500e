/*
 * Rotates a trap's rigidbody about z between _minAngle and _maxAngle like a pendulum. Activation
 * starts a coroutine that advances a phase theta each fixed step and maps it through angle =
 * centre + halfRange·sin(theta), so going from one limit to the other takes _swingTime and a full
 * back-and-forth takes twice that. Deactivation moves the angle at a constant rate to a parking
 * angle, and a stop coroutine then holds the rotation. The three coroutines share _status: each
 * loops only while _status still holds its own value, so setting a new status ends the previous
 * loop.
 */
using UnityEngine;
using System.Collections;

public class SwingingTrap : ActivatableObject 
{
    private    Transform        _tr;
    private    Rigidbody        _rb;

    public    float            _minAngle    = -60;    // in degrees
    public    float            _maxAngle    = +60;    // in degrees
    public    float            _swingTime    =     1;    // in seconds

    private    float            _realAngle;        // the real angle
    private    float            _theta;            // parameter

    public    Rigidbody        _axeTop;
    
    /// <summary>
    /// Center parks at the midpoint of the limits, Left at _minAngle and Right at _maxAngle.
    /// </summary>
    public enum ParkingPosition
    {
        Center,
        Left,
        Right
    }
    
    public  ParkingPosition     _parkingPosition;
    private Vector3             _pivotPos;

    /// <summary>
    /// _status starts as None, so the first activation or deactivation always gets past its
    /// coroutine's guard.
    /// </summary>
    public enum Status
    {
        None,
        Stopped,
        Swinging,
        Parking
    }

    private Status                _status;
        
    /// <summary>
    /// _k1 is the centre angle, _k2 the half range, _k3 and _k4 their doubles, and _k5 the phase
    /// rate in radians per second; for example, limits of -60 and 60 with a one second swing give
    /// 0, 60, 0, 120 and π.
    /// </summary>
    private float _k1, _k2, _k3, _k4, _k5;
    
    /// <summary>
    /// CalculateConstants must run before the second call below reads _k3 and _k4; Awake has
    /// already set _tr and _rb on the first enable.
    /// </summary>
    protected void OnEnable() 
    {
        _realAngle = ClampRealAngle();
        _theta = GetThetaFromRealAngle(_realAngle);

        CalculateConstants();
        SetPosition(_realAngle);
    }

    void Awake()
    {
        _tr = transform;
        _rb = _axeTop;
        // The swing and park loops put the body back at this position every step, so only its
        // rotation changes.
        _pivotPos = _tr.position;
        _rb.centerOfMass = Vector3.zero;
        CalculateConstants();
    }

    void CalculateConstants()
    {
        _k1 = 0.5f * (_maxAngle + _minAngle);

        _k2 = 0.5f * (_maxAngle - _minAngle);
        
        _k3 = (_maxAngle + _minAngle);

        _k4 = (_maxAngle - _minAngle);
        
        _k5 = Mathf.PI / _swingTime;
    }
    
    float ClampRealAngle()
    {    
        float angle = GetAngleFromCurrentPosition();
        
        if (angle < _minAngle)
        {
            angle = _minAngle;    
        }
        
        if (angle > _maxAngle)
        {
            angle = _maxAngle;   
        }
    
        return angle;
    }

    void SetPosition(float realAngle)
    {
        // Euler(0, 0, angle) also sets the x and y rotation to zero.
        _rb.MoveRotation(Quaternion.Euler(0, 0, realAngle));
    }

    float GetRealAngleFromTheta(float theta)
    {
        return _k1 + _k2 * Mathf.Sin (theta);
    }
    
    /// <summary>
    /// Inverts GetRealAngleFromTheta, where (2·angle − _k3)/_k4 equals sin(theta); for example, 30°
    /// with limits of ±60 gives 0.5 and a theta of π/6. The clamp keeps Asin inside its domain, and
    /// the result lies in [-π/2, π/2], where sine rises, so a swing first heads toward _maxAngle
    /// when _maxAngle is above _minAngle.
    /// </summary>
    float GetThetaFromRealAngle(float realAngle)
    {
        float value = (2 * realAngle - _k3) / _k4;
        
        if (value < -1)
        {
            value = -1;
        }
        
        if (value > 1)
        {
            value = 1;
        }
        
        return Mathf.Asin (value);
    }

    /// <summary>
    /// eulerAngles.z lies in [0, 360), so values above 180 are made negative, turning 350 into -10
    /// to match the signed limits.
    /// </summary>
    float GetAngleFromCurrentPosition()
    {
        if (_tr.eulerAngles.z > 180)
        {
            return _tr.eulerAngles.z - 360;
        }

        return _tr.eulerAngles.z;
    }

    void DoSwing()
    {
        StartCoroutine (DoSwingCoroutine());
    }

    IEnumerator DoSwingCoroutine()
    {
        // A second activation while already swinging exits at once and leaves the running loop in
        // charge.
        if (_status == Status.Swinging)
        {
            yield break;
        }

        _status = Status.Swinging;
        
        // Recomputed here because the public limits or swing time may have changed since Awake.
        CalculateConstants();
        
        _realAngle = GetAngleFromCurrentPosition();
        _theta = GetThetaFromRealAngle (_realAngle);

        while (_status == Status.Swinging)
        {
            yield return new WaitForFixedUpdate();

            // Theta keeps growing without wrapping, since sine is periodic.
            _theta += _k5 * Time.deltaTime;            
            _realAngle = GetRealAngleFromTheta(_theta);

            SetPosition (_realAngle);

            _tr.position = _pivotPos;
        }
    }

    void DoPark(ParkingPosition parkingPosition)
    {
        StartCoroutine (DoParkCoroutine (parkingPosition));
    }
    
    IEnumerator DoParkCoroutine(ParkingPosition parkingPosition)
    {
        // Setting Parking below ends a running swing or stop loop at its next check.
        if (_status == Status.Parking)
        {
            yield break;
        }
        
        _status = Status.Parking;
        
        float parkingAngle;
        
        switch (parkingPosition)
        {
        case ParkingPosition.Center:
            parkingAngle = 0.5f * (_minAngle + _maxAngle);
            break;
            
        case ParkingPosition.Left:
            parkingAngle = _minAngle;
            break;
            
        case ParkingPosition.Right:
            parkingAngle = _maxAngle;
            break;

        default:
            parkingAngle = 0.5f * (_minAngle + _maxAngle);
            break;
        }

		CalculateConstants();

        _realAngle = GetAngleFromCurrentPosition();
        
        while (_status == Status.Parking)
        {
            yield return new WaitForFixedUpdate();

            // The rate is 180/_swingTime degrees per second, so with a one second swing, going
            // from 60 to 0 takes a third of a second; MoveTowards never overshoots, so the exact
            // equality test below is eventually met.
            _realAngle = Mathf.MoveTowards(_realAngle, parkingAngle, 180.0f * Time.deltaTime / _swingTime);
            
            SetPosition(_realAngle);

            _tr.position = _pivotPos;
            
            if (_realAngle == parkingAngle)
            {
                // DoStop's coroutine sets Stopped before its first yield, so this loop ends at its
                // next check.
                DoStop();
            }
        }
    }

    void DoStop()
    {
        StartCoroutine (DoStopCoroutine());
    }

    IEnumerator DoStopCoroutine()
    {
        if (_status == Status.Stopped)
        {
            yield break;
        }
        
        _status = Status.Stopped;
                
        // The rotation reached at entry is written back every fixed step until another status
        // replaces Stopped.
        Quaternion currentRotation = _rb.rotation;

        while (_status == Status.Stopped)
        {
            yield return new WaitForFixedUpdate();
            _rb.rotation = currentRotation;
        }

    }

    protected override void ActivateNow() 
    {
        DoSwing();
    }

    /// <summary>
    /// Deactivation parks at the position chosen in the inspector, and activation resumes swinging
    /// from wherever the trap is.
    /// </summary>
    protected override void DeactivateNow() 
    {
        DoPark(_parkingPosition);
    }
}
