/*
 * Moves this object toward a point 8 units behind its target along z. It speeds up while farther
 * than the gap distance in x and y, slows down when closer, and keeps its speed between zero and
 * the follow speed. SetNewFollowTarget can point it away from the player, and can start a
 * coroutine that switches back to the player and raises TargetReached once it is within 6 units.
 * While anything on the avoidance layers is within the avoidance radius, it backs off along
 * negative z instead of following.
 */
using UnityEngine;
using System.Collections;
using System;

public class MaduFollow : MonoBehaviour {
    public Action TargetReached;

    public Transform _playerTrans;

    Transform _trans;
    Vector3 _maduOffsetVector = new Vector3(0f, 0f, -8f);

    public LayerMask _avoidanceLayerMask;

    public float _followSpeed = 16f;
    float _currentFollowSpeed;
    float _velocityChange;
    public float _gapDistance = 10f;
    public float _stopDistance = 5f;
    public float _avoidanceRadius = 2f;

    Transform _target;

    // Properties
    public Vector3 MaduOffSetVector {
        get { return _maduOffsetVector; }
    }

    // Methods
    public void SetNewFollowTarget(Transform newTarget, bool followPlayerOnTargetReached) {
        _target = newTarget;
        if (followPlayerOnTargetReached) {
            StartCoroutine(CheckDistanceToTarget());
        }
    }

    IEnumerator CheckDistanceToTarget() {
        Vector3 zPlainPosition = Vector3.zero;
        // Ignores z by projecting this position onto the target's z plane after each fixed step.
        while (Vector3.Distance(zPlainPosition, _target.position) > 6) {
            zPlainPosition.Set(_trans.position.x, _trans.position.y, _target.position.z);
            yield return new WaitForFixedUpdate();
        }

        SetPlayerAsFollowTarget();
        if (TargetReached != null) {
            TargetReached();
        }
    }

    public void SetPlayerAsFollowTarget() {
        _target = _playerTrans;
    }

    void Update() {

        Vector3 followVector = _target.position + _maduOffsetVector;

        // Uses the same z projection, so the z part of the offset does not count toward the gap.
        Vector3 zPlainPosition = new Vector3(_trans.position.x, _trans.position.y, _target.position.z);
        float distanceByZ = Vector3.Distance(zPlainPosition, _target.position);

        if (distanceByZ > _gapDistance) {
            _currentFollowSpeed = _currentFollowSpeed + (_velocityChange * Time.deltaTime);
        } else {
            _currentFollowSpeed = _currentFollowSpeed - (_velocityChange * Time.deltaTime);
        }
        if (_currentFollowSpeed < 0) {
            _currentFollowSpeed = 0;
        }

        if (_currentFollowSpeed > _followSpeed) {
            _currentFollowSpeed = _followSpeed;
        }

        // While anything overlaps the sphere, the object moves back along z at its current speed
        // instead of toward the target.
        bool hasAvoided = Physics.CheckSphere(_trans.position, _avoidanceRadius, _avoidanceLayerMask);
        if (!hasAvoided) {
            _trans.position = Vector3.MoveTowards(_trans.position, followVector, _currentFollowSpeed * Time.deltaTime);
        } else {
            _trans.position = Vector3.MoveTowards(_trans.position, _trans.position + (Vector3.back * 10f), _currentFollowSpeed * Time.deltaTime);
        }
    }

    protected void Awake() {
        _target = _playerTrans;
        _trans = transform;

        float distanceLeft = _gapDistance - _stopDistance;
        // The rate comes from v squared over 2d, so full speed is shed over the gap minus the stop
        // distance. The defaults give 256 / 10 = 25.6. The gap distance must exceed the stop
        // distance for the rate to be positive and finite.
        _velocityChange = ((_followSpeed * _followSpeed) / (2f * distanceLeft));
    }

    protected void OnEnable() {
        // Places the object 5 units above the target in y while keeping its own z. This relies on
        // Awake having already set _trans and _target.
        _trans.position = new Vector3(_target.position.x, _target.position.y + 5f, _trans.position.z);
    }
}
