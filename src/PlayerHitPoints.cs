/*
 * Holds the player's hit points and runs the death sequence. HitPlayer lowers the points, detaches
 * all bandages and raises OnHit; when auto-kill is on, it also kills at zero or below. Killing
 * makes the body kinematic, disables its colliders, plays the sound, disables actions, hides the
 * player and plays a reusable particle effect. OnEnable resets the points to the starting value.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerHitPoints : MonoBehaviour
{
    // Properties
    public int CurrentHitPoints { get; private set; } 


    // Configuration
    public int _startingHitPoints = 1;
    public bool _autoKillOnZeroHitPoints = true;
    public float _waitBeforeRestart = 5f;

    // Events
    public Action OnHit;
    public Action OnKill;
    public Action OnRespawn;

    public ParticleSystem _playerDeathEffectPrefab;
    public SoundEffectPlayRandom _killSound;


    // Internal
    Transform _trans;
    bool _killing;
    ParticleSystem _playerDeathEffect;

    /// <summary>
    /// Only positive amounts are accepted, so this can't be used to kill the player.
    /// </summary>
    public void SetHitPoints(int amount)
    {
        if (amount <= 0)
        {
            Debug.LogError("Amount cannot be smaller or equal to zero. This would otheriwse Kill the player.");
            return;
        }

        CurrentHitPoints = amount;
    }

    public void HitPlayer(int amount)
    {
        // There is no clamp: with 1 point, HitPlayer(1) leaves 0 and HitPlayer(3) leaves -2, and
        // both trigger a kill.
        CurrentHitPoints -= amount;

		GameManager.Instance.ActionManager.BandageManager.DetachAll();
		
        if (OnHit != null) OnHit();

        if (_autoKillOnZeroHitPoints)
        {
            if (CurrentHitPoints <= 0)
            {
                    KillPlayer();
            }
        }        
    }

    public void KillPlayer()
    {
        StartCoroutine(KillPlayerCoroutine());
    }

    IEnumerator KillPlayerCoroutine()
    {
        // The guard makes repeat kills do nothing. _killing is never cleared here, so only the
        // first call in this component's life runs the sequence.
        if (_killing)
            yield break;

        _killing = true;

        if (OnKill != null) OnKill();

        // Kinematic keeps physics from moving the body during the death sequence.
        _trans.rigidbody.isKinematic = true;

        foreach (var col in GetComponents<Collider>())
        {
            col.enabled = false;
        }

        //play death sound
        _killSound.Play();

		GameManager.Instance.ActionManager.EnableActions(false);
		GameManager.Instance.ActionManager.BandageManager.DetachAll();
		GameManager.Instance.ActionManager.ShowPlayer.Show(false);

        ShowDeathEffect();

        yield return new WaitForSeconds(_waitBeforeRestart/2f);
    }

    void ShowDeathEffect()
    {
        // Without a prefab there is no effect to show, as OnEnable warns.
        if (_playerDeathEffectPrefab == null)
        {
            return;
        }

        if (_playerDeathEffect == null)
        {
            // Created on the first death and reused afterwards, moved to the player each time.
            _playerDeathEffect = Instantiate(_playerDeathEffectPrefab) as ParticleSystem;
        }

        _playerDeathEffect.transform.position = _trans.position;
        _playerDeathEffect.Play(true);
    }

    protected void Awake()
    {
        _trans = transform;
    }

    protected void OnEnable()
    {
        CurrentHitPoints = _startingHitPoints;

        if (_playerDeathEffectPrefab == null)
        {
            Debug.LogWarning("Player's death has no effect applied. Are you sure you don't want a glorious death for the Pharaoh?");
        }
    }
}
