/*
 * Base for scene objects with an on/off state, where subclasses supply ActivateNow and
 * DeactivateNow. Activate and Deactivate wrap those hooks with state checks, callbacks and an
 * optional delayed switch-off run by DeactivateTimer. Two private flags let a later activation or
 * DeactivateImmediate cancel a pending switch-off. Start applies the inspector state without
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class ActivatableObject : MonoBehaviour
{
    public Action OnActivatableActivated;
    public Action OnActivatableDeactivated;

    public bool _isActivated;
    public bool _autoDeactivate;
    public float _deactivationDelay;
    private bool _deactivationInProgress;
    private bool _cancelDeactivation;

    public bool IsActivated
    {
        get
        {
            return _isActivated;
        }
        protected set
        {
            _isActivated = value;
        }
    } 

    public void Activate()
    {
        if (IsActivated)
        {
            return;
        }

        if (_deactivationInProgress)
        {
            // The pending timer sees this flag after its delay and ends without switching the
            // object off.
            _cancelDeactivation = true;  
        } 

        IsActivated = true;
        ActivateNow();

        if (OnActivatableActivated != null)
        {
            OnActivatableActivated();
        }

        // E.g. with _deactivationDelay 2, Activate at t=0 switches off and raises
        // OnActivatableDeactivated at about t=2.
        if (_autoDeactivate)
        {
            Deactivate();
        }
    }

    public void DeactivateImmediate()
    {
        // Unlike Deactivate, runs the hook and callback even if the object is already deactivated.
        IsActivated = false;

        if (_deactivationInProgress)
        {
            _cancelDeactivation = true;  
        }

        DeactivateNow();

        if (OnActivatableDeactivated != null)
        {
            OnActivatableDeactivated();
        }
    }

    public void Deactivate()
    {
        if (IsActivated == true)
        {
            StartCoroutine( DeactivateTimer() );
        }
    }

    /// <summary>
    /// At most one live timer runs at a time; a new one starts beside a cancelled one. The flags
    /// decide what each does once the delay has passed.
    /// </summary>
    protected IEnumerator DeactivateTimer()
    {
        if (_deactivationInProgress && !_cancelDeactivation)
        {
            yield break;
        }

        _deactivationInProgress = true;

        yield return new WaitForSeconds(_deactivationDelay);

        if (_cancelDeactivation)
        {
            _deactivationInProgress = false;
            _cancelDeactivation = false;
            yield break;
        }
        
        // Reached if IsActivated was cleared some other way during the wait; no hook or callback
        // runs then.
        if (!IsActivated)
        {
            _deactivationInProgress = false;
            yield break;
        }
        
        IsActivated = false;
        DeactivateNow();

        _deactivationInProgress = false;
        
        if (OnActivatableDeactivated != null)
        {
            OnActivatableDeactivated();
        }
    }

    protected abstract void ActivateNow();
    protected abstract void DeactivateNow();

    private void OnPlayerDeath()
    {
        StopCoroutine(DeactivateTimer());
    }

    protected void Start()
    {
        // Calls the hooks directly, not Activate, so no callback fires at startup.
        if (IsActivated)
        {
            ActivateNow();
            if (_autoDeactivate)
            {
                Deactivate();
            }
        }
        else
        {
            DeactivateNow();
        }
    }
}
