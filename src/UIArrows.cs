using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Moves set RectTransform in the set direction and stops it when it's asked to pause
/// </summary>
public class UIArrows : MonoBehaviour 
{
	//Public local variables that can be set from inspecto
	public Vector2 startPosition;
	public Vector2 endPosition;

	//Cached RectTransform
	private RectTransform _cachedRectTransform;

	void Start () 
	{
		//Cache rect transform - even maintaining offset (which is a bonus, but not using)
		_cachedRectTransform = GetComponent<RectTransform> ();
		// The inspector value of startPosition is replaced by the current anchored position.
		startPosition = _cachedRectTransform.anchoredPosition;

		//On start move to end then back continously
		StartCoroutine (Animate (1f));
	}

	public void Pause() 
	{
		// Stops the animation. Calling Pause again during the wait restarts the 1 s pause.
		StopAllCoroutines ();
		StartCoroutine (PauseCoroutine ());
	}

	IEnumerator PauseCoroutine() {
		//Yield another second for a pause before replaying the arrows for user demonstration
		yield return new WaitForSeconds (1f);
		StartCoroutine (Animate (1f));
	}

	IEnumerator Animate (float duration)
	{
		//Movements in two ways at half the speed (duration / by two)
		float halfDuration = duration / 2;

		while (true) 
		{
			this.MoveUIPosition (_cachedRectTransform, endPosition, halfDuration);
			// Each wait equals the move time, so a leg finishes before the next begins.
			yield return new WaitForSeconds (halfDuration);
			this.MoveUIPosition (_cachedRectTransform, startPosition, halfDuration);
			yield return new WaitForSeconds (halfDuration);
		}
	}
}
