/*
 * Static helpers: an in-place list shuffle, coroutine animations for transforms, UI graphics and
 * materials, and HSV-to-RGB conversion. Each void helper starts its coroutine on the MonoBehaviour
 * passed in, so the animation stops if that object is destroyed or deactivated. Most animations
 * divide elapsed time by duration and lerp, and because Lerp clamps its factor the last frame
 * lands exactly on the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
	//---------// LISTS //------// LISTS //---------//
	#region LIST

    // One generator for every call, so lists shuffled in the same tick still differ.
    private static System.Random rng = new System.Random();

    /// <summary>
    /// Fisher–Yates shuffle: n walks down from the end, and each slot swaps with a random index in
    /// [0, n]. An empty or single-item list is left untouched.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)  
    {
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            int k = rng.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }

    #endregion

	//---------// UI //------// UI //---------//
	#region UI

	//-- Fade graphic in, wait, fade out then set to inactive --//
	public static IEnumerator FadeInFadeOut(this Graphic graphic, float fadeInDuration, float waitDuration, float fadeOutDuration)
	{
		// Only builds the enumerator, so the caller must start it as a coroutine.
		return FadeInFadeOutCoroutine(graphic, fadeInDuration, waitDuration, fadeOutDuration);
	}

	//-- Fade graphic in, wait, fade out then set to inactive --//
	public static IEnumerator FadeInFadeOutCoroutine(Graphic graphic, float fadeInDuration, float waitDuration, float fadeOutDuration)
	{
		// The graphic is activated and its renderer alpha forced to 0, so each run starts
		// invisible whatever its prior state.
		graphic.gameObject.SetActive(true);

		//-- Set alpha to 0 --//
		graphic.canvasRenderer.SetAlpha(0);

		//-- Fade alpha in over time --//
		graphic.CrossFadeAlpha(1,fadeInDuration,true);

		// Waits for the fade-in and the hold together, since CrossFadeAlpha returns at once and
		// animates on its own.
		yield return new WaitForSeconds(fadeInDuration + waitDuration);

		//-- fade alpha out over time --//
		graphic.CrossFadeAlpha(0,fadeOutDuration,true);

		yield return new WaitForSeconds(fadeOutDuration);

		graphic.gameObject.SetActive(false);
	}


	//-- Quickly changes graphic color and fades back again --//
	public static void BlendColor(this MonoBehaviour mono, Graphic graphic, Color targetColor, float fadeInDuration, float waitDuration, float fadeOutDuration)
	{
		// Runs on the given MonoBehaviour, so it stops if that object is destroyed or deactivated.
		mono.StartCoroutine(BlendColorCoroutine(graphic, targetColor, fadeInDuration, waitDuration, fadeOutDuration));
	}
	
	private static IEnumerator BlendColorCoroutine(Graphic graphic, Color targetColor, float fadeInDuration, float waitDuration, float fadeOutDuration)
	{
		//-- Fade color in over time --//
		graphic.CrossFadeColor(targetColor,fadeInDuration,true,true);
		
		yield return new WaitForSeconds(fadeInDuration + waitDuration);
		
		//-- fade color back to white over time --//
		graphic.CrossFadeColor(Color.white,fadeOutDuration,true,true);
		
		yield return new WaitForSeconds(fadeOutDuration);
	}


	//-- Move object in world space --//
	public static void MovePosition(this MonoBehaviour mono, Transform trans, Vector3 endPosition, float duration)
	{
		mono.StartCoroutine(MovePositionCoroutine(trans, endPosition, duration) );
	}
	
	/// <summary>
	/// The last frame, where elapsed passes duration, lands exactly on endPosition. A duration of 0
	/// or less skips the loop and never moves the transform.
	/// </summary>
	private  static IEnumerator MovePositionCoroutine(Transform trans, Vector3 endPosition, float duration) 
	{
		float elapsedTime = 0;
		
		Vector3 startPosition = trans.position;
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			
			trans.position = Vector3.Lerp( startPosition, endPosition, elapsedTime / duration );
			
			yield return null;
		}
	}


	//-- Move object in ui space --//
	public static void MoveUIPosition(this MonoBehaviour mono, RectTransform trans, Vector2 endPosition, float duration)
	{
		mono.StartCoroutine(MoveUIPositionCoroutine(trans, endPosition, duration) );
	}
	
	/// <summary>
	/// Uses the same timing as MovePositionCoroutine but on anchoredPosition, so the move happens
	/// in the parent rect's anchored space.
	/// </summary>
	private  static IEnumerator MoveUIPositionCoroutine(RectTransform trans, Vector2 endPosition, float duration) 
	{
		float elapsedTime = 0;
		
		Vector2 startPosition = trans.anchoredPosition;
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			
			trans.anchoredPosition = Vector2.Lerp( startPosition, endPosition, elapsedTime / duration );
			
			yield return null;
		}
	}



	//-- Move object in world space then move back to start position immeadiatly --//
	public static void MovePositionAndReset(this MonoBehaviour mono, Transform trans, Vector3 endPosition, float duration)
	{
		mono.StartCoroutine(MovePositionAndResetCoroutine(trans, endPosition, duration) );
	}
	
	private static IEnumerator MovePositionAndResetCoroutine(Transform trans, Vector3 endPosition, float duration) 
	{
		float elapsedTime = 0;
		
		Vector3 startPosition = trans.position;
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			
			trans.position = Vector3.Lerp( startPosition, endPosition, elapsedTime / duration );

			yield return null;
		}
		
		// Snaps back to where it began once the move finishes.
		trans.position = startPosition;
	}


	//-- Scale transform up and back down to do a pulse animation --//
	public static void Pulse(this MonoBehaviour mono, RectTransform obj, float pulseTarget, float growDuration, float waitDuration, float shrinkDuration)
	{
		mono.StartCoroutine(PulseCoroutine(obj, pulseTarget, growDuration, waitDuration, shrinkDuration) );
	}
	
	/// <summary>
	/// Elapsed time is normalised by rate, so growDuration 0.5 gives rate 2 and a grow of about
	/// half a second. Lerp clamping leaves the scale exactly at pulseTarget, then exactly at 1
	/// after shrinking. Each step waits for the physics update.
	/// </summary>
	private static IEnumerator PulseCoroutine(RectTransform obj, float pulseTarget, float growDuration, float waitDuration, float shrinkDuration)
	{
		float elapsedTime = 0;
		float rate = 1 / growDuration;
		
		while(elapsedTime < 1)
		{
			elapsedTime += Time.deltaTime * rate;
			
			var newScale = Mathf.Lerp(1,pulseTarget, elapsedTime);
			obj.transform.localScale = new Vector3(newScale,newScale,newScale);
			
			yield return new WaitForFixedUpdate();
		}	
		
		yield return new WaitForSeconds(waitDuration);
		
		elapsedTime = 0;
		rate = 1 / shrinkDuration;
		
		while(elapsedTime < 1)
		{
			elapsedTime += Time.deltaTime * rate;
			
			var newScale = Mathf.Lerp(pulseTarget,1, elapsedTime);
			obj.transform.localScale = new Vector3(newScale,newScale,newScale);
			
			yield return new WaitForFixedUpdate();
		}
	}


	//-- Decelerates transform towards a target position --//
	public static void SinLerpSlowDown(this MonoBehaviour mono, Transform trans, Vector3 endPosition, float durationn)
	{
		mono.StartCoroutine(SinLerpSlowDownCoroutine(trans, endPosition, durationn) );
	}
	
	/// <summary>
	/// Eases out with sin(t·π/2): at half the duration the factor is sin(π/4) ≈ 0.71, so most of
	/// the distance is covered early. Min caps the percentage at exactly 1, which ends the loop.
	/// </summary>
	private static IEnumerator SinLerpSlowDownCoroutine(Transform trans, Vector3 endPosition, float duration)
	{
		float timeElapsed = 0f;
		float timePercentage = 0f;
		Vector3 startPosition = trans.position;
		float piOnTwo = (float)Math.PI / 2.0f;
		
		while( timePercentage != 1f )
		{
			timeElapsed += Time.deltaTime;
			timePercentage = Mathf.Min( 1.0f, timeElapsed/duration );
			
			trans.position = Vector3.Lerp(startPosition, endPosition, Mathf.Sin(timePercentage * piOnTwo));
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	//-- Moves transform from the end position back to its start position along a sine curve --//
	public static void SinLerpSpeedUp(this MonoBehaviour mono, Transform trans, Vector3 endPosition, float durationn)
	{
		mono.StartCoroutine(SinLerpSpeedUpCoroutine(trans, endPosition, durationn) );
	}
	
	/// <summary>
	/// Uses 1 − sin(t·π/2), so the first frame puts the transform close to endPosition and it then
	/// returns to its original position, moving fastest at the start. At half time the factor is
	/// about 0.29.
	/// </summary>
	private static IEnumerator SinLerpSpeedUpCoroutine(Transform trans, Vector3 endPosition, float duration)
	{
		float timeElapsed = 0f;
		float timePercentage = 0f;
		Vector3 startPosition = trans.position;
		float piOnTwo = (float)Math.PI / 2.0f;

		while( timePercentage != 1f )
		{
			timeElapsed += Time.deltaTime;
			timePercentage = Mathf.Min( 1.0f, timeElapsed/duration );
			
			trans.position = Vector3.Lerp(startPosition, endPosition, 1-Mathf.Sin(timePercentage * piOnTwo));
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	//-- Fade in UI graphic over time --//
	public static void FadeInGraphic(this MonoBehaviour mono, Graphic graphic, float duration)
	{
		mono.StartCoroutine(FadeInGraphicCoroutine(graphic, duration) );
	}
	
	private static IEnumerator FadeInGraphicCoroutine(Graphic graphic, float duration)
	{
		float elapsedTime = 0;
		
		// Only alpha changes: the current RGB is kept, and alpha always starts from 0 rather than
		// its current value.
		Color start = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0);
		Color end = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 1);
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			graphic.color = Color.Lerp( start, end, elapsedTime / duration );
			yield return null;
		}
	}



	//-- Fade in UI graphic over time --//
	public static void FadeInGraphic(this MonoBehaviour mono, Graphic graphic, float duration, float target)
	{
		mono.StartCoroutine(FadeInGraphicCoroutine(graphic, duration, target) );
	}
	
	private static IEnumerator FadeInGraphicCoroutine(Graphic graphic, float duration, float target)
	{
		float elapsedTime = 0;
		
		Color start = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0);
		// Ends at the given alpha, so target 0.5 leaves the graphic half transparent.
		Color end = new Color(graphic.color.r, graphic.color.g, graphic.color.b, target);
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			graphic.color = Color.Lerp( start, end, elapsedTime / duration );
			yield return null;
		}
	}
	
	
	//-- Fade out UI graphic over time and disable it --//
	public static void FadeOutGraphic(this MonoBehaviour mono, Graphic graphic,float duration)
	{
		mono.StartCoroutine(FadeOutGraphicCoroutine(graphic, duration) );
	}

	/// <summary>
	/// A public extension on Graphic, so callers can also yield it or start it directly. It always
	/// starts from full alpha and leaves the graphic inactive.
	/// </summary>
	public static IEnumerator FadeOutGraphicCoroutine(this Graphic graphic, float duration)
	{
		graphic.gameObject.SetActive(true);

		float elapsedTime = 0;
		
		Color start = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 1);
		Color end = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0);
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			graphic.color = Color.Lerp( start, end, elapsedTime / duration );
			yield return null;
		}

		graphic.gameObject.SetActive(false);
	}
	
	
	
	//-- Fades material alpha property out over time --//
	public static void FadeOutObject(this MonoBehaviour mono, Renderer renderer, float duration)
	{
		mono.StartCoroutine(FadeOutObjectCoroutine(renderer, duration) );
	}
	
	private static IEnumerator FadeOutObjectCoroutine(Renderer renderer, float duration)
	{
		float elapsedTime = 0;
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;

			// Writes a shader float named _Alpha each frame, so the material must expose it.
			// Reading renderer.material gives this renderer its own material instance.
			renderer.material.SetFloat( "_Alpha", Mathf.Lerp(1.0f, 0.0f, elapsedTime / duration ) );

			yield return null;
		}
	}

	#endregion

	#region COLOR
	
	public static Color HSV360ToRGB(float h, float s, float v)
	{		
		// Converts degrees and percentages to 0–1, so (120, 100, 100) becomes H 0.333, which
		// HSVToRGB turns into pure green.
		return HSVToRGB (h/360, s/100, v/100);
	}

	public static Color HSVToRGB(float H, float S, float V) 
	{
		// Zero saturation gives grey at level V, and zero value gives black, so neither reaches
		// the sector math.
		if (S == 0f)
		{
			return new Color(V,V,V);
		}
		else if (V == 0f)
		{
			return Color.black;
		}
		else
		{
			Color col = Color.black;
			float Hval = H * 6;
			// sel is the 60-degree sector, and switching on sel + 1 maps sectors 0–5 to cases 1–6.
			// Case 0 (H just below 0) and case 7 (H just past 1) wrap to the colours of sectors 5
			// and 0, and any other H leaves black. For example, H 0.333 gives Hval 2, sel 2 and
			// case 3: r 0, g V, b 0.
			int sel = Mathf.FloorToInt(Hval);
			float modHue = Hval - sel;
			float v1 = V * (1f - S);
			float v2 = V * (1f - S * modHue);
			float v3 = V * (1f - S * (1f - modHue));
			switch (sel + 1)
			{
			case 0:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 1:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			case 2:
				col.r = v2;
				col.g = V;
				col.b = v1;
				break;
			case 3:
				col.r = v1;
				col.g = V;
				col.b = v3;
				break;
			case 4:
				col.r = v1;
				col.g = v2;
				col.b = V;
				break;
			case 5:
				col.r = v3;
				col.g = v1;
				col.b = V;
				break;
			case 6:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 7:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			}
			// Clamped so out-of-range S or V cannot yield components outside 0–1.
			col.r = Mathf.Clamp (col.r, 0f, 1f);
			col.g = Mathf.Clamp (col.g, 0f, 1f);
			col.b = Mathf.Clamp (col.b, 0f, 1f);

			return col;
		}
	}
	
	#endregion

	#region SPATIAL

	#endregion
}
