/*
 * Applies this object's hits to whatever it touches: Unity's collision, trigger and particle
 * callbacks feed CheckCollision, which picks a target check by this object's own layer. Bandage
 * layers hit enemies, the Enemies layer hits the player, and Traps record a stat and then hit
 * either. Each target check deals damage, pushes rigid bodies, spawns the on-hit effect,
 * optionally schedules destruction through KillHitObject, and finally raises an OnHit event.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitObject : MonoBehaviour 
{
    public bool _hitOnCollider = true;
    public bool _hitOnTrigger = false;
    public bool _hitOnParticleCollider = false;
    /// <summary>
    /// At zero or below no damage is dealt, but the effect, destruction and events still run.
    /// </summary>
    public int _hitStrength = 1;
    public bool _destroyOnHit = true;
    public float _pushStrength = 0;
    public GameObject _onHitEffect;
    /// <summary>
    /// Hidden and stopped by KillHitObject so the object looks gone while its destruction is
    /// delayed.
    /// </summary>
    public List<Renderer> _disableRenderers;
    public List<ParticleSystem> _stopEffects;

    private Transform _trans;
    /// <summary>
    /// Accumulated deltaTime used by OnParticleCollision to space out particle hits; zero means no
    /// hit is being throttled.
    /// </summary>
    private float _lastHit;

    public System.Action<HitObject, EnemyHitPoints> OnHitEnemy;
    public System.Action<HitObject, PlayerHitPoints> OnHitPlayer;
    public System.Action<HitObject, GameObject> OnHitOther;

    /// <summary>
    /// Set on any non-trigger contact that reaches CheckCollision, even when this object's layer
    /// leads to no target check.
    /// </summary>
    public bool HasHit { get; private set; }

    /// <summary>
    /// The point on the target
    /// at which the hit occurred.
    /// </summary>
    public Vector3 HitPoint { get; private set; }

    /// <summary>
    /// The owner of the shot, such as player, friendly, enemy
    /// </summary>
    public GameObject Owner { get; set; }

    /// <summary>
    /// Read only when this object is on the Traps layer, to choose which stat to record.
    /// </summary>
    public Trap _trapType;

    public Transform ShootPoint { get; set; }

    /// <summary>
    /// Targets on the Enemies layer take damage and push and raise OnHitEnemy; anything else only
    /// gets the effect and OnHitOther. Events fire after KillHitObject, which only schedules
    /// destruction, so handlers still see a live object, and the hit-points argument is null when
    /// the target lacks that component.
    /// </summary>
    private void CheckEnemyHit(GameObject obj)
    {
        if (obj.layer == LayerMask.NameToLayer("Enemies"))
        {
            EnemyHitPoints hitPoints = obj.GetComponent<EnemyHitPoints>();
            if (hitPoints != null && _hitStrength > 0)
            {
                hitPoints.HitFor(_hitStrength);
            }
            if (obj.rigidbody != null && _pushStrength > 0)
            {
                Push(obj);
            }
            if (_destroyOnHit)
            {
                KillHitObject(PlayOnHitEffect());
            }
            else
            {
                PlayOnHitEffect();
            }
            if (OnHitEnemy != null)
            {
                OnHitEnemy(this, hitPoints);
            }
        }
        else
        {
            if (_destroyOnHit)
            {
                KillHitObject(PlayOnHitEffect());
            }
            else
            {
                PlayOnHitEffect();
            }
            
            if (OnHitOther != null)
                OnHitOther(this, obj);
        }
    }

    /// <summary>
    /// Pushes straight away from this object: with this object at (0,0,0), the target body at
    /// (4,0,0) and _pushStrength 3, the impulse is (3,0,0).
    /// </summary>
    private void Push(GameObject obj)
    {
        Vector3 direction = obj.rigidbody.position - _trans.position;
        direction.Normalize();
        obj.rigidbody.AddForce(direction * _pushStrength, ForceMode.Impulse);
    }

    private void CheckPlayerHit(GameObject obj)
    {
        if (obj.layer == LayerMask.NameToLayer("Player"))
        {
            PlayerHitPoints hitPoints = obj.GetComponent<PlayerHitPoints>();
            if (hitPoints != null && _hitStrength > 0)
            {
                hitPoints.HitPlayer(_hitStrength);
            }
            if (obj.rigidbody != null && _pushStrength > 0)
            {
                // A push on the player first detaches every bandage before the impulse is applied.
                GameManager.Instance.ActionManager.BandageManager.DetachAll();
                Push(obj);
            }
            if (_destroyOnHit)
            {
                KillHitObject(PlayOnHitEffect());
            }
            else
            {
                PlayOnHitEffect();
            }
            if (OnHitPlayer != null)
            {
                OnHitPlayer(this, hitPoints);
            }
        }
        else
        {
            if (_destroyOnHit)
            {
                KillHitObject(PlayOnHitEffect());
            }
            else
            {
                PlayOnHitEffect();
            }
            
            if (OnHitOther != null)
                OnHitOther(this, obj);
        }
    }


    /// <summary>
    /// Spawns the on-hit prefab at this object's position, plays its particles and sound, and
    /// returns the longer of their lengths: particles 0.8 s and sound 1.2 s return 1.2, and the
    /// effect object is removed at 1.3 s.
    /// </summary>
    private float PlayOnHitEffect()
    {
        if (_onHitEffect == null)
        {
            return 0;
        }
        GameObject effect = Instantiate(_onHitEffect) as GameObject;
        ParticleSystem particles = effect.GetComponent<ParticleSystem>();
        SoundEffectManager sound = effect.GetComponent<SoundEffectManager>();

        // A prefab with neither component is logged, and both the effect and this hit object are
        // destroyed at once.
        if (particles == null && sound == null)
        {
            Debug.LogError(string.Format("The prefab _shotHitEffect for Enemy {0} has no Particle System or Sound Effect manager attached!", name));
            Destroy(effect.gameObject);
            Destroy(gameObject);
            return 0;
        }
        // Set pisition
        Transform effectTrans = effect.transform;
        effectTrans.position = _trans.position;

        // Play, both if they both exist
        float maxDuration = 0;
        if (particles != null)
        {
            particles.Play(true);
            maxDuration = particles.duration;
        }

        if (sound != null)
        {
            sound.Play();
            if (sound.SoundDuration > maxDuration)
            {
                maxDuration = sound.SoundDuration;
            }
        }

        GameObject.Destroy(effect.gameObject, maxDuration + 0.1f);

        return maxDuration;
    }

    /// <summary>
    /// Turns off physics and visuals right away but delays destruction until the longest of the
    /// effect and stopped particle durations: an effect of 1.0 s and a particle of 2.0 s destroy
    /// the object after 2.15 s.
    /// </summary>
    private void KillHitObject(float destroyDuration)
    {
        // Disabling the collider and removing the rigidbody stop further contacts during the
        // delay.
        rigidbody.isKinematic = true;
        collider.enabled = false;
        Destroy(rigidbody);

        foreach (Renderer render in _disableRenderers)
        {
            render.enabled = false;
        }

        foreach (ParticleSystem particle in _stopEffects)
        {
            particle.Stop(true);
            if (particle.duration > destroyDuration)
            {
                destroyDuration = particle.duration;
            }
        }
        
        GameObject.Destroy(gameObject, destroyDuration + 0.15f);
    }
    
    /// <summary>
    /// Contacts with trigger colliders are ignored. Objects on a layer other than the bandage,
    /// Enemies or Traps layers set HasHit but deal no hit.
    /// </summary>
    private void CheckCollision(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }
        GameObject obj = other.gameObject;
        
        HasHit = true;
        
        if (gameObject.layer == LayerMask.NameToLayer("Bandages") ||
            gameObject.layer == LayerMask.NameToLayer("BandageIgnoreAll"))
        {
            CheckEnemyHit(obj);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Enemies"))
        {
            CheckPlayerHit(obj);
        }
        else if (gameObject.layer == LayerMask.NameToLayer("Traps"))
        {
            switch (_trapType)
            {
            case Trap.None:
                Debug.LogWarning("Trap type is not set");
                break;
            case Trap.SpikesNorth:
                GA.WheelOfMisfortune_Stat_DiedSpikesNorth();
                break;
            case Trap.SpikesEast:
                GA.WheelOfMisfortune_Stat_DiedSpikesEast();
                break;
            case Trap.SpikesSouth:
                GA.WheelOfMisfortune_Stat_DiedSpikesSouth();
                break;
            case Trap.SpikesWest:
                GA.WheelOfMisfortune_Stat_DiedSpikesWest();
                break;
            case Trap.FlamesInner:
                GA.WheelOfMisfortune_Stat_DiedFlamesInner();
                break;
            case Trap.FlamesOuter:
                GA.WheelOfMisfortune_Stat_DiedFlamesOuter();
                break;
            default:
                Debug.LogWarning("Trap type is not set");
                break;
            }

            // The player is checked as a player, anything else as an enemy or other target, so
            // each contact plays the effect once.
            if (obj.layer == LayerMask.NameToLayer("Player"))
            {
                CheckPlayerHit(obj);
            }
            else
            {
                CheckEnemyHit(obj);
            }
        }
        
    }

    #region MonoBehaviour Methods
    
    protected void Awake()
    {
        _trans = transform;
    }

    protected void OnCollisionEnter(Collision collision)
    {        
        if (!_hitOnCollider || !enabled)
        {
            return;
        }
        HitPoint = collision.contacts[0].point;
        CheckCollision(collision.contacts[0].otherCollider);
    }
    
    protected void OnTriggerEnter(Collider other)
    {        
        if (!_hitOnTrigger || !enabled)
        {
            return;
        }
        HitPoint = other.transform.position;
        CheckCollision(other);
    }
    
    protected void OnParticleCollision(GameObject other)
    {
        if (other.layer != LayerMask.NameToLayer("Player") && other.layer != LayerMask.NameToLayer("Enemies"))
        {
            return;
        }        
        // The counter grows only on calls that arrive, not per frame: after a hit it holds one
        // deltaTime, say 0.02, and each later contact adds another, so about twelve more contacts
        // pass before it reaches 0.25, resets and lets a hit through.
        if (_lastHit > 0)
        {
            _lastHit += Time.deltaTime;
            if (_lastHit < 0.25f)
            {
                return;
            }
            _lastHit = 0;
        }
        if (!_hitOnParticleCollider || !enabled)
        {
            return;
        }        
        if (other.collider == null)
        {
            return;
        }
        _lastHit = Time.deltaTime;
        HitPoint = other.transform.position;
        CheckCollision(other.collider);
    }
    
    #endregion
}
