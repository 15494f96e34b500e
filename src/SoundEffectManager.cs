/*
 * Single-source version of SoundEffectsManager: each member works on the first entry of the
 * inherited AudioSources list, and Play and Stop pass that source to the base PlaySfx and StopSfx.
 */
using UnityEngine;

[RequireComponent( typeof(AudioSource) )]
public class SoundEffectManager : SoundEffectsManager
{
    public AudioSource AudioSource
    {
        get 
        {
            return AudioSources[0];
        }
    }

    public override bool IsPlaying
    {
        get 
        {
            return AudioSource.isPlaying;
        }
    }

    public bool Looping
    {
        get 
        {
            return AudioSource.loop;
        }
    } 

    public float SoundDuration
    {
        get 
        {
            // Length in seconds; a clip must be assigned.
            return AudioSource.clip.length;
        }
    }

    public void SetVolume(float volume)
    {
        AudioSource.volume = volume;
    }

    public override void Play()
    {
        PlaySfx(AudioSource);
    }

    public override void Stop()
    {
        StopSfx(AudioSource);
    }
}
