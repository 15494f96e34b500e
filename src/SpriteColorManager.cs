/*
 * Tints a set of sprites with the inverse of a base color at low alpha, and can fade that base
 * color to a random new one over _fadeInDuration seconds.
 */
using UnityEngine;
using System.Collections;

public class SpriteColorManager : MonoBehaviour {


    public Color _spriteColor;
    Color _newColor;
    public SpriteRenderer[] _sprites;
    public float _fadeInDuration = 2.0f;

    public void SetRandomColor()
    {
        _newColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        StartCoroutine(LerpColor(_fadeInDuration));
    }

    IEnumerator LerpColor(float duration)
    {
        float ElapsedTime = 0;
        while (ElapsedTime < duration)
        {
            ElapsedTime += Time.deltaTime;
            // Blends from the old _spriteColor each frame; the new color is stored as the base
            // only after the loop ends.
            SetColor(Color.Lerp(_spriteColor, _newColor, ElapsedTime / duration));
            yield return null;
        }
        _spriteColor = _newColor;
    }

    public void SetColor()
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            // Every sprite gets the inverse of the base color at one alpha of 0.15.
            _sprites[i].color = new Color(1.0f - _spriteColor.r, 1.0f - _spriteColor.g, 1.0f - _spriteColor.b, 0.15f);
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            // The inverse of (0.2,0.5,1) is (0.8,0.5,0). Alpha drops 0.03 per index: 0.15, 0.12,
            // 0.09, and about 0 at index 5.
            _sprites[i].color = new Color(1.0f - color.r, 1.0f - color.g, 1.0f - color.b, 0.15f - 0.03f*i);
        }
    }
}
