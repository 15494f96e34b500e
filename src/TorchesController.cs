/*
 * Keeps the child torches and the listed gravity wells in one shared colour. SetRandomColor picks
 * a random hue at fixed saturation and value and fades every element from _torchColor to that
 * colour over _fadeInDuration seconds. _torchColor is updated only after the fade ends, while
 * SetColor paints either the stored colour or a given one onto every element.
 */
using UnityEngine;
using System.Collections;

public class TorchesController : MonoBehaviour {

    public Color _torchColor;
    private Color _newColor;

    public Torch[] _torches;

    public GravityWellSpawnPoint[] _gravityWells;

    protected void Awake() 
    {
        
    }

    public float _fadeInDuration = 2;

    public void SetRandomColor()
    {
        // Random.Range with integer arguments excludes 360, so the hue is a whole number from 0 to
        // 359.
        _newColor = ExtensionMethods.HSV360ToRGB(Random.Range(0, 360), 40, 85);
        StartCoroutine(LerpColor(_fadeInDuration));
    }

    IEnumerator LerpColor(float duration)
    {
        float ElapsedTime = 0;

        while (ElapsedTime < duration)
        {
            ElapsedTime += Time.deltaTime;
            // Color.Lerp clamps t to 1, so on the last frame, where elapsed time passes duration,
            // exactly the new colour is applied.
            SetColor(Color.Lerp(_torchColor, _newColor, (ElapsedTime / duration)));
            yield return null;
        }
        _torchColor = _newColor;
    }

    public void SetColor()
    {
        foreach (Torch t in _torches)
        {
            t.SetColour(_torchColor);
        }

        foreach (GravityWellSpawnPoint g in _gravityWells)
        {
            g.SetColour(_torchColor);
        }
    }

    public void SetColor(Color color)
    {
        foreach (Torch t in _torches)
        {
            t.SetColour(color);
        }

        foreach (GravityWellSpawnPoint g in _gravityWells)
        {
            g.SetColour(color);
        }
    }


    public void CollectReferences()
    {
        // Replaces _torches with every Torch on this object and its children; _gravityWells is
        // left unchanged.
        _torches = GetComponentsInChildren<Torch>();
    }

}
