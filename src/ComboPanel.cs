/*
 * Counts consecutive hits and turns them into a static score multiplier from 1 to 5. Once the
 * first threshold is reached, it shows the hit count and the multiplier. Increase reads the four
 * thresholds and the fade coroutines, so SetComboRange and FadeOutComboHits must both be called
 * before it. Lose hides the panel and resets the count and the multiplier.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ComboPanel : MonoBehaviour
{
	public RectTransform _comboGroup;
	public Text _txtCombo;
	public RectTransform _modifierGroup;
	public Text _txtModifier;
    private int hits;
	/// <summary>
	/// Static, so every ComboPanel and any other reader share one multiplier; it is 1 whenever no
	/// combo is running.
	/// </summary>
	public static int scoreModifier = 1;
    public bool ComboShown { get; set; }
    private IEnumerator[] _fadeInFadeOutCombo;
    public Graphic[] _comboGroupGraphics;

    int[] comboRange;

    /// <summary>
    /// Showing is refused until a combo has been reached, so activating the panel early keeps it
    /// hidden.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (isActive == true)
        {
            if (ComboShown == false)
                return;

            _comboGroup.gameObject.SetActive(isActive);
            _modifierGroup.gameObject.SetActive(isActive);
        }
        else 
        {
            _comboGroup.gameObject.SetActive(false);
            _modifierGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps multipliers 2 to 5 onto array indexes 0 to 3.
    /// </summary>
    int ComboX(int multiplier)
    {
        return (comboRange[multiplier - 2]);
    }

    public void Increase()
    {
        hits++;

        if (ComboX(2) <= hits)
        {
            _comboGroup.gameObject.SetActive(true);
            _modifierGroup.gameObject.SetActive(true);

            ComboShown = true;

            // The highest threshold reached wins. With thresholds 5, 10, 20 and 40 and 12 hits, 40
            // and 20 fail and 10 passes, giving 3.
            if (ComboX(5) <= hits)
            {
                scoreModifier = 5;
            }
            else if (ComboX(4) <= hits)
            {
                scoreModifier = 4;
            }
            else if (ComboX(3) <= hits)
            {
                scoreModifier = 3;
            }
            else
            {
                scoreModifier = 2;
            }

            _txtCombo.text = (hits).ToString();
            ExtensionMethods.Pulse(this, _comboGroup, 1.2f, 0.3f, 0.1f, 0.3f);
            _txtModifier.text = scoreModifier.ToString();

            for (int i = 0; i < _comboGroupGraphics.Length; i++)
            {
                // Each graphic's running fade is stopped before a fresh one starts, so rapid hits
                // restart the fade rather than stacking fades.
                StopCoroutine(_fadeInFadeOutCombo[i]);
                _fadeInFadeOutCombo[i] = _comboGroupGraphics[i].FadeInFadeOut(0.2f, 0.2f, 0.5f);
                StartCoroutine(_fadeInFadeOutCombo[i]);
            }
        }
    }

    public void Lose()
    {
        SetActive(false);
        ComboShown = false;
        hits = 0;
		scoreModifier = 1;
    }

    public void SetComboRange(int combo2, int combo3, int combo4, int combo5)
    {
        comboRange = new int[]{ combo2, combo3, combo4, combo5 };
    }

    public void FadeOutComboHits()
    {
        _fadeInFadeOutCombo = new IEnumerator[_comboGroupGraphics.Length];
        for (int i = 0; i < _fadeInFadeOutCombo.Length; i++)
        {
            _fadeInFadeOutCombo[i] = _comboGroupGraphics[i].FadeInFadeOut(0.2f, 0.2f, 0.5f);
        }
    }
}
