using UnityEngine;

public class SoundEffectPlayRandomOnCollide : SoundEffectPlayRandom
{
	public LayerMask _collideWith = ~0;
	
	
	/// <summary>
	/// Ignored while a clip is still playing; Play picks a fresh random clip on every accepted hit.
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
			Play();
		}
	}
}
