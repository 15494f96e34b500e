/*
 * Moves non-trigger colliders on the chosen layers to a target transform when they enter this
 * trigger. It spawns smoke at the entry and exit points, resets the player's bandages, slingshot
 * and animation when the collider is tagged Player, turns the object and its Body child 180°
 * around y, zeroes any rigidbody velocity, plays this object's audio and invokes
 * ActionTeleporterEntered. Awake hides this object's own renderer.
 */
using UnityEngine;
using System;

public class TeleporterScript : MonoBehaviour {
    public Transform _teleportPosition;
    public GameObject _smokeEffect;
    public LayerMask _layerMask;

    public Action ActionTeleporterEntered;
	
    void Awake()
    {
        renderer.enabled = false;
    }

    protected void OnTriggerEnter(Collider other)
    {
        // Trigger colliders entering are ignored; only solid colliders are teleported.
        if (other.isTrigger)
        {
            return;
        }
        // Is the object on one of the teleporting layers?
        if (((1 << other.gameObject.layer) & _layerMask) != 0)
        {
            if (_smokeEffect != null)
            {
                var smokeGO = Instantiate(_smokeEffect, other.transform.position, Quaternion.identity) as GameObject;
                // Each smoke instance is destroyed once its particles' start lifetime has passed.
                Destroy(smokeGO, smokeGO.GetComponent<ParticleSystem>().startLifetime);
            }

            if (other.tag == "Player")
            {
                GameManager.Instance.Player.GetComponent<BandageManager>().DetachAll();
                GameManager.Instance.Player.GetComponent<SlingshotHandler>().CancelSlingshot();
                GameManager.Instance.Player.GetComponent<SlingshotHandler>().StopAllCoroutines();

                GameManager.Instance.PlayerAnimationManager.SetEvent(PheroAnimEvent.TeleporterEntered);
            }
            
            other.transform.position = _teleportPosition.position;
            other.transform.rotation = Quaternion.Euler(0, 180, 0);
            other.transform.FindChild("Body").rotation = Quaternion.Euler(0, 180, 0);
            audio.Play();

            if (other.GetComponent<Rigidbody>())
            {
                other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                other.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            }

            if (_smokeEffect != null)
            {
                // This runs after the move, so the second smoke appears at the destination.
                var smokeGO = Instantiate(_smokeEffect, other.transform.position, Quaternion.identity) as GameObject;
                Destroy(smokeGO, smokeGO.GetComponent<ParticleSystem>().startLifetime);
            }

            ActionTeleporterEntered();
        }
    }
}
