/*
 * Runs a scene's background music and the volume of its sound effects. OnEnable applies saved
 * volumes, plays the clip and starts a BeckgroundMusic loop that replays it after a random pause.
 * ChangeBackgroundMusic fades the music out, swaps the clip, restarts that loop and fades back in.
 * Sound sources registered in PlayingAudioSources receive each change to SoundEffectsVolume while
 * they still exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent( typeof(AudioSource) )]
public class SceneAudioManager : MonoBehaviour
{
    public AudioClip SceneMusic 
    { 
        get 
        {
            return audio.clip;
        } 
    }
    
    public List<AudioSource> PlayingAudioSources { get; private set; }
    private AudioSource _backgroundMusicSource;
    private IEnumerator _backgroundMusicLoop;

    public int _minInterval = 2;
    public int _maxInterval = 5;
    public float _soundsVolume = 1;
    public float _musicVolume = 1;
    public bool _enableMusic = true;

    public float SoundEffectsVolume
    {
        get { return _soundsVolume; }
        set { 
        
            // Skips the list walk when the value is unchanged.
            if (_soundsVolume == value)
            {
                return;
            }
            
            _soundsVolume = value;

            // Find the sound effects that are not destroyed (might have been removed before background music is changed)
            PlayingAudioSources = PlayingAudioSources.FindAll( asrc => asrc != null );

            foreach (AudioSource item in PlayingAudioSources)
            {
                item.volume = _soundsVolume;
            }
        }
    }

    /// <summary>
    /// Sets the fade speed: each step changes volume by 0.1 × 10 × Time.deltaTime, about one full
    /// unit per second, so a fade from 1 down to 0.1 takes roughly 0.9 s.
    /// </summary>
    private float _frequency = 10;
    private bool _fadeOutComplete;
    private float _volumeBeforeFadeOut;

    /// <summary>
    /// Enable/Disable the sound of the game
    /// </summary>
    public void EnableSound(bool isEnabled)
    {
        if (isEnabled)
        {
            SoundEffectsVolume = 1;
            SetMusicVolume(1);

            AudioListener.volume = 1;

            // Stores 0 when sound is on and 1 when it is off.
            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            SoundEffectsVolume = 0;
            SetMusicVolume(0);

            AudioListener.volume = 0;

            PlayerPrefs.SetInt("Sound", 1);
        }
    }

    public void SetMusicVolume(float volume)
    {
        audio.volume = volume;
    }

    private IEnumerator BeckgroundMusic()
    {
        // _enableMusic is checked only between cycles, so clearing it lets the current play and
        // pause finish.
        while (_enableMusic)
        {
            audio.Play();
            yield return new WaitForSeconds(audio.clip.length);

            // Random.Range with ints excludes the maximum, so the defaults 2 and 5 give a pause of
            // 2, 3 or 4 seconds.
            int randomWait = Random.Range(_minInterval, _maxInterval);
            yield return new WaitForSeconds(randomWait);
        }
    }

    public void ChangeBackgroundMusic(AudioClip newAudioClip)
    {
        StartCoroutine(ChangeBackgroundMusicCoroutine(newAudioClip));
    }

    private IEnumerator ChangeBackgroundMusicCoroutine(AudioClip newAudioClip)
    {
        // Captured so FadeIn knows which level to climb back to.
        _volumeBeforeFadeOut = audio.volume;

        StartCoroutine(FadeOut());

        // Polls the flag FadeOut sets, so the clip is swapped only after the volume has dropped to
        // 0.1 or below.
        while (_fadeOutComplete == false)
        {
            yield return new WaitForFixedUpdate(); // Wait until fadeOut is done
        }

        _backgroundMusicSource.clip = newAudioClip;
        // The earlier playback loop is stopped, so only the new one plays the clip.
        if (_backgroundMusicLoop != null)
        {
            StopCoroutine(_backgroundMusicLoop);
        }
        _backgroundMusicLoop = BeckgroundMusic();
        StartCoroutine(_backgroundMusicLoop);

        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeOut()
    {
        _fadeOutComplete = false;

        // Stops at 0.1 or below rather than exactly zero, so the swap happens close to silence.
        while (audio.volume > 0.1f)
        {
            audio.volume -= 0.1f * _frequency * Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        _fadeOutComplete = true;
    }

    private IEnumerator FadeIn()
    {
        while (audio.volume < _volumeBeforeFadeOut)
        {
            audio.volume += 0.1f * _frequency * Time.deltaTime;

            yield return new WaitForFixedUpdate();
        }
    }

    protected void Awake()
    {
        PlayingAudioSources = new List<AudioSource>();
        _backgroundMusicSource = GetComponent<AudioSource>();
    }


    protected void OnEnable()
    {
        // Without a clip, no music starts and the saved volumes are not applied.
        if (audio.clip == null)
        {
            Debug.LogWarning("Audio Source is null. Are you sure you don't want background music?");
            return;
        }

        // The inspector values serve as the fallback passed to the saved settings lookup.
        SetMusicVolume(DataManager.Instance.GameSettings.Get<float>("MusicVolume", _musicVolume));
        SoundEffectsVolume = DataManager.Instance.GameSettings.Get<float>("SoundsVolume", _soundsVolume);
            
        audio.Play();

        _backgroundMusicLoop = BeckgroundMusic();
        StartCoroutine(_backgroundMusicLoop);
    }
}
