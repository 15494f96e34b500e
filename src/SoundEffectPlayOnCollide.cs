using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectPlayOnCollide : SoundEffectManager
{
	public LayerMask _collideWith = ~0;

	
	/// <summary>
	/// Only reacts when nothing on this object is playing, so repeated contacts don't stack the
	/// sound.
	/// </summary>
	protected void OnCollisionEnter(Collision collision)
	{
		if (IsPlaying) return;
		
		// Get layer
		int layer = 1 << collision.gameObject.layer;
		
		// Check whether this layer is part of the mask
		if (_collideWith == ~0 || (layer & _collideWith) != 0)
		{
			// Play clip
			PlaySfx(AudioSource);
		}
	}

}
