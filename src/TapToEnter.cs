/*
 * On Start, runs an endless coroutine that calls Pulse on its RectTransform once every second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Normal and marked tap to enter gui animations.
/// </summary>
public class TapToEnter : MonoBehaviour
{
    private RectTransform _cachedRectTransform;

    public Vector3 startPosition;
    public Vector3 endPosition;

    void Start ()
    {
        _cachedRectTransform = GetComponent<RectTransform> ();
        StartCoroutine (Animate (1f));
    }

    IEnumerator Animate (float duration)
    {
        // With a duration of 1, halfDuration is 0.5, so both time arguments to Pulse are 0.5 while
        // the loop waits a full second.
        float halfDuration = duration / 2;

        while (true)
        {
            this.Pulse (_cachedRectTransform, 1.2f, halfDuration, 0f, halfDuration);
            yield return new WaitForSeconds (1f);
        }
    }
}
