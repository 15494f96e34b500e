using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger volume that tracks rigidbodies inside it. While activated it turns off their gravity,
/// adds drag, draws them toward the well's local Y axis and pushes them along its up direction.
/// </summary>
public class GravityWell : ActivatableObject 
{
    [HideInInspector]
    public List<Rigidbody> _objectsInGravityWell;

    /// <summary>
    /// -1 accepts every layer; the rigidbody and isTrigger tests in the trigger handlers still
    /// apply.
    /// </summary>
    public LayerMask _activeOn = -1;
    public float _force = 5.0f;
    public float _dragIncrease = 5.0f;

    List<Rigidbody> _objectsToRemove;

    Transform _trans;

	Vector3 _localUp;

    ParticleSystem[] _wellParticles;

    protected override void ActivateNow()
    {
        foreach (Rigidbody rb in _objectsInGravityWell)
        {
            AddWellEffect(rb); 
        }

        foreach (ParticleSystem ps in _wellParticles)
        {
            ps.Play(true);
        }
    }

    protected override void DeactivateNow()
    {
        foreach (Rigidbody rb in _objectsInGravityWell)
        { 
            RemoveWellEffect(rb); 
        }

        foreach (ParticleSystem ps in _wellParticles)
        {
            ps.Stop(true);
        }
    }

    void AddWellEffect(Rigidbody rb)
    {
        rb.drag += _dragIncrease;
        rb.useGravity = false;

        if (rb.gameObject.tag == "Player")
        {
            GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.GravityWellEnter);
        }
    }

    public void RemoveWellEffect(Rigidbody rb)
    {

        // Clamps at 0 if drag was lowered elsewhere. For example, drag 2 minus 5 gives 0, not -3.
        if (rb.drag - _dragIncrease >= 0)
        {
            rb.drag -= _dragIncrease;
        }
        else
        {
            rb.drag = 0;
        }

        rb.useGravity = true;

        if (rb.gameObject.tag == "Player")
        {
            GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.GravityWellExit);
        }
    }

	protected void Awake()
	{
        _objectsInGravityWell = new List<Rigidbody>();
        _objectsToRemove = new List<Rigidbody>();
		_trans = transform;
		// Captured once, so rotating the well after Awake does not change the push direction.
		_localUp = _trans.TransformDirection(Vector3.up);

        _wellParticles = GetComponentsInChildren<ParticleSystem>();
	}

    protected void OnEnable()
    {
        // Particles cross the box height in one lifetime. For example, _force 5 gives speed 0.5; a
        // box 4 high gives lifetime 8 and an emission rate of 5. With _force 0 the lifetime
        // becomes float infinity.
        float startParticleSpeed = _force / 10;
        float startParticleLifetime = GetComponent<BoxCollider>().size.y / startParticleSpeed;
        int emissionRate = Mathf.RoundToInt(startParticleSpeed * 10);

        foreach (ParticleSystem ps in _wellParticles)
        {
            ps.startSpeed = startParticleSpeed;
            ps.startLifetime = startParticleLifetime;
            ps.emissionRate = emissionRate;
        }

        // Reapplies the current state to the particles on every enable. The listed bodies keep
        // the effect they already have, so it is neither added twice nor undone unapplied.
        foreach (ParticleSystem ps in _wellParticles)
        {
            if (IsActivated)
            {
                ps.Play(true);
            }
            else
            {
                ps.Stop(true);
            }
        }
    }

	protected void OnTriggerEnter(Collider other)
    {
        int bitMask = 1 << other.gameObject.layer;

		// if is on one of the layers
		// have a rigidbody
        // and not a trigger
		if ((_activeOn == -1 || (bitMask & _activeOn) != 0) 
            && other.rigidbody != null &&
            !other.isTrigger)
		{ 
            // if the rb is already in the well do nothing
            if (_objectsInGravityWell.Find(rb => rb == other.rigidbody) != null)
                return;

            // Each body is listed once, so its drag rises only once even when several of its
            // colliders enter.
            _objectsInGravityWell.Add(other.rigidbody);

            if (IsActivated)
            {
                AddWellEffect(other.rigidbody); 
            }
        }
	}

	protected void OnTriggerExit(Collider other)
	{
        int bitMask = 1 << other.gameObject.layer;

		// if is on one of the layers
		// have a rigidbody
        // and not a trigger
		if ((_activeOn == -1 || (bitMask & _activeOn) != 0) 
            && other.rigidbody != null &&
            !other.isTrigger)
		{
            // if the rb is not already in the well do nothing
            if (_objectsInGravityWell.Find(rb => rb == other.rigidbody) == null)
                return;

            _objectsInGravityWell.Remove(other.rigidbody);

            // Effects exist only while activated; DeactivateNow undoes them for the bodies still
            // listed.
            if (IsActivated)
            {
                RemoveWellEffect(other.rigidbody);
            }
            
        } 
	}

	protected void FixedUpdate()
	{
        // do not do this update unless the well is activated
        // also do not allow this to happen unless there are objects currently in the well
        if (IsActivated && _objectsInGravityWell.Count > 0)
		{

            // for each object currently judged to be within the well
            foreach (Rigidbody rb in _objectsInGravityWell)
            {
                // Destroyed bodies compare equal to null. They are collected here because removing
                // from the list inside foreach throws.
                if (rb == null)
                {
                    _objectsToRemove.Add(rb);
                    continue;
                }
                // first check it's still within the bounds of this collider, and mark it for removal if it's not
                if (!rb.collider.bounds.Intersects(collider.bounds))
                {
                    _objectsToRemove.Add(rb);
                    continue;
                }

                // Projects the body onto the well's local Y axis. It then moves toward that axis
                // at about one unit per second; normalising a zero vector leaves bodies on the
                // axis in place.
                Vector3 pointInWell_Localized = _trans.InverseTransformPoint(rb.position);
                Vector3 repositioned_Localized = new Vector3(0, pointInWell_Localized.y, 0);
                Vector3 repositioned_World = _trans.TransformPoint(repositioned_Localized);

                Vector3 direction_World = repositioned_World - rb.position;
                direction_World.Normalize();
                rb.MovePosition(Vector3.Lerp(rb.position, rb.position + direction_World, Time.deltaTime));

                // The push stops once speed reaches half of _force, e.g. 2.5 units/s for _force 5.
                if (rb.velocity.magnitude < _force / 2)
                {
                    rb.AddForce(_localUp * _force);
                }
            }

            if (_objectsToRemove.Count > 0)
            {
                foreach (Rigidbody rb in _objectsToRemove)
                {
                    _objectsInGravityWell.Remove(rb);
                    // Null entries are only dropped from the list; there is no effect left to undo
                    // on them.
                    if (rb != null)
                    {
                        RemoveWellEffect(rb);
                    }
                }

                _objectsToRemove.Clear();
            }
		}
	}
}
