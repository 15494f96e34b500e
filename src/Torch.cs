/*
 * Lets a controller tint a torch's flame particles and light sprite together, and scale the light
 * sprite in x and y to set its radius.
 */
using UnityEngine;

public class Torch : MonoBehaviour {

    public ParticleSystem _flames;
    public SpriteRenderer _light;

    public void SetColour(Color newColour)
    {
        _flames.startColor = newColour;
        _light.color = newColour;
    }

    public void SetLightRadius(float newRadius)
    {
        _light.transform.localScale = new Vector3(newRadius, newRadius, 1);
    }
}
