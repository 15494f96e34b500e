/*
 * Keeps the child particle system's start colour and the child light's colour equal to
 * _torchColour, applying it on every enable, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaticTorch : MonoBehaviour
{
	private ParticleSystem _particles;
	private Light _light;
	public Color _torchColour = Color.black;
	
	
	public void SetColour(Color newColour)
	{
		_torchColour = newColour;
		_particles.startColor = _torchColour;
		_light.color = _torchColour;
	}
	
	
	#region MonoBehaviour Methods
	
	protected void Awake()
	{
		_particles = GetComponentInChildren<ParticleSystem>();
		_light = GetComponentInChildren<Light>();
	}
	
	protected void OnEnable()
	{
		SetColour(_torchColour);
	}
	
	#endregion
}
