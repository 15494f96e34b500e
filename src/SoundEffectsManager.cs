/*
 * Sets up every AudioSource on the object as a 3D sound with a preset or custom range, then plays,
 * delays, stops or fades them all together. Playback goes through PlaySfx and StopSfx, which apply
 * the scene's effects volume and keep the scene audio manager's list of playing sources up to
 * date. Awake configures sources and finds the scene audio manager; OnEnable then starts playback
 * for sources that were set to play on awake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectsManager : MonoBehaviour
{
	public enum SoundRange { VeryShort, Short, Medium, Long, VeryLong, Custom };
	
	
	/// <summary>
	/// Shared 3D settings applied to each source in Awake; the range and spread pairs below are
	/// picked by _soundRange.
	/// </summary>
	private float MAX_DISTANCE = 800;
	private int PRIORITY = 128;
	private float DOPPLER_LEVEL = 0;
	
	private float VERY_SHORT_RANGE = 2;
	private float SHORT_RANGE = 4;
	private float MEDIUM_RANGE = 10;
	private float LONG_RANGE = 25;
	private float VERY_LONG_RANGE = 50;
	private float VERY_SHORT_SPREAD = 0;
	private float SHORT_SPREAD = 90;
	private float MEDIUM_SPREAD = 180;
	private float LONG_SPREAD = 270;
	private float VERY_LONG_SPREAD = 360;

	
	public SoundRange _soundRange = SoundRange.Medium;
	/// <summary>
	/// Used only when _soundRange is Custom.
	/// </summary>
	public float customRange = 0;
	public float customSpread = 0;
	
	[Space(10)]
	public bool _playOnAwake;
	public bool _randomizePitch;
	public float _minPitch = 1;
	public float _maxPitch = 1.5f;
	
	
	public AudioSource[] AudioSources
	{
		get;
		private set;
	}
	
	protected SceneAudioManager SceneAudioManager
	{
		get;
		private set;
	}
	
	/// <summary>
	/// True while any of the object's sources is playing.
	/// </summary>
	public virtual bool IsPlaying
	{
		get
		{
			foreach (AudioSource source in AudioSources)
			{
				if (source.isPlaying) return true;
			}
			return false;
		}
	}
	
	
	/// <summary>
	/// Does nothing for a source already playing, so repeated calls don't restart it or add it to
	/// the list twice.
	/// </summary>
	protected void PlaySfx(AudioSource audio)
	{
		if (audio.isPlaying) return;
		
		if (_randomizePitch)
		{
			float pitch = Random.Range(_minPitch, _maxPitch);
			audio.pitch = pitch;
		}
			
		audio.volume = SceneAudioManager.SoundEffectsVolume;
		audio.Play();
		SceneAudioManager.PlayingAudioSources.Add(audio);
	}
	
	/// <summary>
	/// Unlike the immediate version, this one leaves pitch unchanged.
	/// </summary>
	protected void PlaySfx(AudioSource audio, float startDelay)
	{
		if (audio.isPlaying) return;
		
		audio.volume = SceneAudioManager.SoundEffectsVolume;
		audio.PlayDelayed(startDelay);
		SceneAudioManager.PlayingAudioSources.Add(audio);
	}
	
	protected void StopSfx(AudioSource audio)
	{
		if (!audio.isPlaying) return;
		
		audio.Stop();
		SceneAudioManager.PlayingAudioSources.Remove(audio);
	}
	
	public virtual void Play()
	{		
		foreach (AudioSource audio in AudioSources)
		{
			PlaySfx(audio);
		}
	}
	
	public virtual void PlayDelayed(float startDelay)
	{		
		foreach (AudioSource audio in AudioSources)
		{
			PlaySfx(audio, startDelay);
		}
	}
	
	public virtual void Stop()
	{
		foreach (AudioSource audio in AudioSources)
		{
			StopSfx(audio);
		}
	}
	
	public virtual void FadoOut(float fadeOutduration)
	{
		StartCoroutine(FadeOutClip(fadeOutduration));
	}
	
	
	/// <summary>
	/// Lowers volume in 50 equal steps spread over the duration, then stops the audio component: a
	/// 2 s fade waits 0.04 s between steps, each taking one fiftieth of the component's starting
	/// volume off every source.
	/// </summary>
	private IEnumerator FadeOutClip(float fadeOutduration)
	{
        // Setting default count and delays
        float fadeOutSteps = 50f;
        float delayBetweenSteps = fadeOutduration / fadeOutSteps;
		
        // Calculating volume reduce amount
		float volumeReduceAmount = audio.volume / fadeOutSteps;
		
		// Reduce the volume
		for (int i = 0; i < fadeOutSteps; i++)
		{
			foreach (AudioSource audioSrc in AudioSources) 
			{
				audioSrc.volume -= volumeReduceAmount;
			}
			yield return new WaitForSeconds(delayBetweenSteps);
		}
		
		// Finally stop the playback.
		audio.Stop();
	}   
 		
	
	protected void Awake()
	{
		AudioSources = GetComponents<AudioSource>();
		SceneAudioManager = FindObjectOfType<SceneAudioManager>();

		foreach (AudioSource audio in AudioSources)
		{
			// Setup 3D Effects
			audio.maxDistance = MAX_DISTANCE;
			audio.priority = PRIORITY;
			audio.dopplerLevel = DOPPLER_LEVEL;
			audio.volume = SceneAudioManager.SoundEffectsVolume;
			
			// Play on Awake
			if (audio.playOnAwake)
			{
				// Unity's own play on awake is switched off and moved into _playOnAwake, so the
				// sound starts through Play in OnEnable with the scene volume applied.
				audio.playOnAwake = false;
				_playOnAwake = true;
			}
			
			// Set Range
			switch (_soundRange)
			{
				case SoundRange.VeryShort:
					audio.minDistance = VERY_SHORT_RANGE;
					audio.spread = VERY_SHORT_SPREAD;
					break;
					
				case SoundRange.Short:
					audio.minDistance = SHORT_RANGE;
					audio.spread = SHORT_SPREAD;
					break;
					
				case SoundRange.Medium:
				// Any unlisted value falls back to the medium settings.
				default:
					audio.minDistance = MEDIUM_RANGE;
					audio.spread = MEDIUM_SPREAD;
					break;
					
				case SoundRange.Long:
					audio.minDistance = LONG_RANGE;
					audio.spread = LONG_SPREAD;
					break;
					
				case SoundRange.VeryLong:
					audio.minDistance = VERY_LONG_RANGE;
					audio.spread = VERY_LONG_SPREAD;
					break;
				
				case SoundRange.Custom:
					audio.minDistance = customRange;
					audio.spread = customSpread;
					break;
			}
		}
	}
	
	protected void OnEnable()
	{
		// Add sounds to play...
		foreach (AudioSource source in AudioSources)
		{
			if (source.clip == null)
			{
				Debug.LogError(string.Format("The component SoundEffectsManager on GameObject {0} requires an Audio Clip in the Audio Source component.", gameObject.name));
			}
			if (source.playOnAwake)
			{
				SceneAudioManager.PlayingAudioSources.Add(source);
			}
		}
		
        if (SceneAudioManager == null)
        {
            Debug.LogError("No Scene Audio Manager found! No SFX will be played.");
            enabled = false;
        }
		
		// Runs on every enable, so re-enabling the object plays the sound again.
		if (_playOnAwake) Play();
	}
}
