/*
 * Animates a settings menu open or closed. The settings button turns half a turn while the share
 * panel slides along x and the game panel along y, with all three coroutines running side by side
 * over openCloseDuration. Every open or close first stops all running coroutines, so a new
 * animation takes over from wherever the panels currently are.
 */
using UnityEngine;
using System.Collections;

public class SettingsPanel : MonoBehaviour {

    public RectTransform _btnSettings;
    public RectTransform _pnlShareButtons;
    public RectTransform _pnlGameButtons;

    bool isOpen;
    /// <summary>
    /// CloseMenu(float) overwrites this value, so later Toggle animations also use the passed
    /// duration; after CloseMenu(0.3f), each toggle takes 0.3 s.
    /// </summary>
    float openCloseDuration = 0.7f;

    public void Toggle()
    {
        if (isOpen)
        {
            CloseMenu();
        }
        else
        {
            OpenMenu();
        }

        // Toggle flips isOpen; CloseMenu(float) sets it to closed.
        isOpen = !isOpen;
    }

    public void CloseMenu(float duration)
    {
        openCloseDuration = duration;
        CloseMenu();
        isOpen = false;
    }

    void CloseMenu()
    {
        StopAllCoroutines();

        StartCoroutine(RotateButton(-1, openCloseDuration));
        StartCoroutine(SlideSharePanel(false, openCloseDuration));
        StartCoroutine(SlideGamePanel(false, openCloseDuration));
    }

    void OpenMenu()
    {
        StopAllCoroutines();

        StartCoroutine(RotateButton(1, openCloseDuration));
        StartCoroutine(SlideSharePanel(true, openCloseDuration));
        StartCoroutine(SlideGamePanel(true, openCloseDuration));
    }

    /// <summary>
    /// Both directions start from 0°, not from the current rotation; 180° and -180° end in the same
    /// orientation, so direction only sets which way the half turn spins.
    /// </summary>
    IEnumerator RotateButton(int direction, float duration)
    {
        float elapsedTime = 0;
        float rate = 1 / duration;

        Quaternion start = Quaternion.Euler(0, 0, 0);
        Quaternion end = Quaternion.Euler(0, 0, direction * 180);

        // elapsedTime is progress from 0 to 1: with duration 0.7 at 60 fps it grows by about 0.024
        // per frame, about 42 frames in all. Lerp clamps the last overshoot to 1.
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * rate;
            _btnSettings.localRotation = Quaternion.Lerp(start, end, elapsedTime);
            yield return null;
        }
    }

    IEnumerator SlideSharePanel(bool isShown, float duration)
    {
        float elapsedTime = 0;
        float rate = 1 / duration;

        // Slides from the current position, so a reversal mid-slide starts where the panel is;
        // shown is x 20, hidden is x -240.
        Vector3 start = _pnlShareButtons.localPosition;
        Vector3 end = Vector3.zero;
        if (isShown)
        {
            end = new Vector3(20, 0, 0);
        }
        else
        {
            end = new Vector3(-240, 0, 0);
        }

        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * rate;
            _pnlShareButtons.localPosition = Vector3.Lerp(start, end, elapsedTime);
            yield return null;
        }
    }

    IEnumerator SlideGamePanel(bool isShown, float duration)
    {
        float elapsedTime = 0;
        float rate = 1 / duration;

        // The same scheme along y: shown at 20, hidden at -155.
        Vector3 start = _pnlGameButtons.localPosition;
        Vector3 end = Vector3.zero;
        if (isShown)
        {
            end = new Vector3(0, 20, 0);
        }
        else
        {
            end = new Vector3(0, -155, 0);
        }

        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * rate;
            _pnlGameButtons.localPosition = Vector3.Lerp(start, end, elapsedTime);
            yield return null;
        }
    }
}
