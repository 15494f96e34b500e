/*
 * Tints a set of crystal renderers through one shared material, either instantly or by fading from
 * the current colour to a random one. Awake reads the first renderer's material, so _crystals must
 * already be filled, for example by CollectReferences, before Awake runs.
 */
using UnityEngine;
using System.Collections;

public class CrystalController : MonoBehaviour {

    public Color _crystalColor = Color.white;
    public float _fadeInDuration = 2f;
    public Renderer[] _crystals;

    Material _sharedMaterial;
    Color _newColor;

    protected void Awake()
    {
        _sharedMaterial = _crystals[0].material;
    }

    public void SetRandomColor()
    {
        // The integer Random.Range gives 0 to 359 for the first argument; 40 and 85 are fixed for
        // the other two.
        _newColor = ExtensionMethods.HSV360ToRGB(Random.Range(0, 360), 40, 85);
        StartCoroutine(LerpColor(_fadeInDuration));
    }

    private IEnumerator LerpColor(float duration)
    {
        float ElapsedTime = 0;

        while (ElapsedTime < duration)
        {
            ElapsedTime += Time.deltaTime;
            // Color.Lerp clamps t, so the step that passes duration lands exactly on the target.
            // _crystalColor stays the start colour until the loop ends.
            SetColor(Color.Lerp(_crystalColor, _newColor, ElapsedTime / duration));
            yield return null;
        }

        _crystalColor = _newColor;
    }

    public void SetColor()
    {
        _sharedMaterial.color = _crystalColor;

        for (int i = 0; i < _crystals.Length; i++ )
        {
            _crystals[i].material = _sharedMaterial;
        }
    }

    public void SetColor(Color color)
    {
        _sharedMaterial.color = color;

        for (int i = 0; i < _crystals.Length; i++)
        {
            _crystals[i].material = _sharedMaterial;
        }
    }

    public void CollectReferences()
    {
        _crystals = GetComponentsInChildren<Renderer>();
    }
}
