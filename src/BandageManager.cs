/*
 * Owns every band the player has shot: _bandages holds bands in flight, _attachedBandages holds
 * bands stuck to the world, and PickupBandage holds at most one band on a pickup object.
 * ShootNewBandage creates a band and passes it two callbacks: on attach the band leaves the
 * in-flight list for the attached list or the pickup slot, and on destroy it is removed from
 * wherever it is. The attached list is capped by detaching its oldest band first. A hit on the
 * player detaches all bands.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BandageManager : MonoBehaviour {
    #region Public Events
    public Action<Bandage> OnBandageShot;
    public Action<Bandage> OnBandageAttached;
    public Action<Bandage> OnBandageDetached;
    public Action<Bandage> OnBandagePickup;
	#endregion
	
    #region Public Fields
    public GameObject _bandagePrefab;
    public float _shootForce = 100;    
    public float _bandageLength = 5;
    public int _maxAttachedBandages = 2;
    public int _maxBandageCount = 20;
    public LayerMask _bandagesStickTo = -1;
    public LayerMask _linecastCheck = -1;
    #endregion

    #region Private Fields
    private List<Bandage> _bandages;
    private List<Bandage> _attachedBandages;
    private Rigidbody _playerRigidBody;    
    private PlayerHitPoints _playerHitPoints;
    #endregion

    #region Properties
    public bool MaxBandagesAttached
    {
        get
        {
            // OnShotBandageAttached keeps the count at or below the maximum, so equality means the
            // cap is reached.
            return _attachedBandages.Count == _maxAttachedBandages;
        }
    }

    public Bandage PickupBandage { get; private set; }

    public bool HasPickupBandage { get; private set; }
    #endregion

    #region Public Methods
    public Bandage[] GetAttachedBandages()
    {
        return _attachedBandages.ToArray(); 	
    }

    /// <summary>
    /// Listeners are told before the band is looked up, even when it is in no list. The lists are
    /// checked in order and only the first match detaches the band.
    /// </summary>
    public void Detach(Bandage bandage)
    {
        if (OnBandageDetached != null)
        {
            OnBandageDetached(bandage);
        }
        if (_attachedBandages.Remove(bandage))
        {
            bandage.Detach();
        }
        else if (_bandages.Remove(bandage))
        {
            bandage.Detach();
        }
        else if (bandage == PickupBandage)
        {
            bandage.Detach();
            PickupBandage = null;
            HasPickupBandage = false;
        }
    }

    /// <summary>
    /// Loops run backwards because each band's Detach calls back into OnShotBandageDestroy, which
    /// removes it from these lists. This path does not raise OnBandageDetached.
    /// </summary>
    public void DetachAll()
    {
        for (int i = _attachedBandages.Count - 1; i >= 0; i--)
        {
            _attachedBandages[i].Detach();
        }
        for (int i = _bandages.Count - 1; i >= 0; i--)
        {
            _bandages[i].Detach();
        }
        if (PickupBandage != null)
        {
            PickupBandage.Detach();
            PickupBandage = null;
            HasPickupBandage = false;
        }
        _attachedBandages.Clear();
        _bandages.Clear();
    }
    #endregion

    #region Unity Methods
    protected void Awake()
    {
        _bandages = new List<Bandage>();
        _attachedBandages = new List<Bandage>();
        _playerRigidBody = GetComponent<Rigidbody>();
        _playerHitPoints = GetComponent<PlayerHitPoints>();
        if (_playerHitPoints == null)
        {
            return;
        }
        _playerHitPoints.OnHit += OnHit;
    }
    #endregion

    #region Shoot New Bandage
    /// <summary>
    /// The limit counts only bands in flight. The player's body is kinematic only while the band is
    /// created and shot, then made dynamic again and woken.
    /// </summary>
    public void ShootNewBandage(Vector2 position)
    {
        if (_bandages.Count < _maxBandageCount)
        {
            _playerRigidBody.isKinematic = true;
            Bandage bandage = (Instantiate(_bandagePrefab) as GameObject).GetComponent<Bandage>();
            _bandages.Add(bandage);
            bandage.Shoot(position, _shootForce, _bandageLength, _bandagesStickTo, _linecastCheck, OnShotBandageAttached, OnShotBandageDestroy);
            _playerRigidBody.isKinematic = false;
            _playerRigidBody.WakeUp();
            if (OnBandageShot != null)
            {
                OnBandageShot(bandage);
            }
        }
    }

    private void OnShotBandageAttached(Bandage bandage)
    {
        //remove from _bandages regardless if the bandage gets attached to _attachedBandages or not
        _bandages.Remove(bandage);
        if (bandage.AttachedTo.layer == LayerMask.NameToLayer("PickUpObjects") && HasPickupBandage)
        {
            bandage.Detach();
            return;
        }
        else if (bandage.AttachedTo.layer == LayerMask.NameToLayer("PickUpObjects"))
        {
            PickupBandage = bandage;
            HasPickupBandage = true;
            if (OnBandagePickup != null)
            {
                OnBandagePickup(bandage);
            }
            return;
        }
        // Oldest first: with a maximum of 2 and attached [A, B], a new C detaches A and leaves [B,
        // C].
        while (_attachedBandages.Count >= _maxAttachedBandages)
        {
            Bandage detachedBandage = _attachedBandages[0];
            _attachedBandages.Remove(detachedBandage);
            detachedBandage.Detach();
        }
        _attachedBandages.Add (bandage);
        if (OnBandageAttached != null)
        {
            OnBandageAttached(bandage);
        }
    }

    /// <summary>
    /// Bandage destruction calls back here. A band is in at most one list, so the attached list is
    /// checked only if it was not in flight. A destroyed pickup band frees the pickup slot.
    /// </summary>
    private void OnShotBandageDestroy(Bandage bandage)
    {
        if (!_bandages.Remove(bandage))
        {	
            _attachedBandages.Remove(bandage);
        }
        if (bandage == PickupBandage)
        {
            PickupBandage = null;
            HasPickupBandage = false;
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// Subscribed in Awake only when a PlayerHitPoints component exists.
    /// </summary>
    private void OnHit()
    {
        DetachAll();
    }
    #endregion
}
