/*
 * Swaps the clip list of the sibling random collision sound by speed. At or above the threshold it
 * uses the fast-impact list, below it the original list, and it only switches while no clip is
 * playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerVelocitySoundSwitch : MonoBehaviour {

    public List<AudioClip> _velocityGreaterClips;
    public float _velocityGreaterThan = 20f;

    SoundEffectPlayRandomOnCollide _randomSound;
    List<AudioClip> _defaultClips;


    protected void Awake()
    {
        _randomSound = GetComponent<SoundEffectPlayRandomOnCollide>();
        // Keeps the original list reference so it can be restored when speed drops below the
        // threshold.
        _defaultClips = _randomSound._soundEffects;
    }


    protected void FixedUpdate()
    {
        if (_randomSound.AudioSource.isPlaying)
            return;

        if (rigidbody.velocity.magnitude >= _velocityGreaterThan)
        {
            _randomSound._soundEffects = _velocityGreaterClips;
        }
        else
        {
            _randomSound._soundEffects = _defaultClips;
        }
    }


   
}
