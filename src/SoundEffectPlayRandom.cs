/*
 * Plays one clip chosen uniformly from _soundEffects by putting it on AudioSource before the base
 * Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffectPlayRandom : SoundEffectManager
{
	public List<AudioClip> _soundEffects;
	
	
	public override void Play ()
	{
		// Select random clip...
		int i = Random.Range(0, _soundEffects.Count);
		AudioSource.clip = _soundEffects[i];
		
		// Play as usual...
		base.Play();
	}
	
}
