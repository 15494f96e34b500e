/*
 * Holds a colour as hue, saturation, brightness and alpha, with hue stored as a fraction of a full
 * turn (0..1), and converts it to and from Unity Color. ToColor clamps every channel, and Lerp
 * blends two HSB colours across the hue circle.
 */
using UnityEngine;

/// <summary>
/// Colour in hue, saturation and brightness form with conversion to and from Unity colours
/// </summary>
[System.Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	/// <summary>
	/// A struct constructor must assign every field, so FromColor's result is copied over one field
	/// at a time.
	/// </summary>
	public HSBColor(Color col)
	{
		HSBColor temp = FromColor(col);
		h = temp.h;
		s = temp.s;
		b = temp.b;
		a = temp.a;
	}

	/// <summary>
	/// Converts a Unity colour to HSB
	/// </summary>
	public static HSBColor FromColor(Color color)
	{
		HSBColor result = new HSBColor(0f, 0f, 0f, color.a);

		float red = color.r;
		float green = color.g;
		float blue = color.b;

		float max = Mathf.Max(red, Mathf.Max(green, blue));

		// A black input returns early with hue, saturation and brightness at 0 and only alpha
		// kept, which also avoids dividing by a zero max.
		if (max <= 0f)
			return result;

		float min = Mathf.Min(red, Mathf.Min(green, blue));
		float difference = max - min;

		// Grey (max equal to min) gets hue 0; otherwise the largest channel picks the sector. Pure
		// red (1,0,0) reaches the last branch: hue 0, saturation 1, brightness 1.
		if (max > min) {
			if (green == max) {
				result.h = (blue - red) / difference * 60f + 120f;
			} else if (blue == max) {
				result.h = (red - green) / difference * 60f + 240f;
			} else if (blue > green) {
				result.h = (green - blue) / difference * 60f + 360f;
			} else {
				result.h = (green - blue) / difference * 60f;
			}

			if (result.h < 0f)
				result.h = result.h + 360f;
		} else {
			result.h = 0f;
		}

		result.h *= 1f / 360f;
		result.s = (difference / max) * 1f;
		result.b = max;

		return result;
	}

	/// <summary>
	/// Converts an HSB colour to a Unity colour
	/// </summary>
	public static Color ToColor(HSBColor hsbColor)
	{
		float red = hsbColor.b;
		float green = hsbColor.b;
		float blue = hsbColor.b;

		if (hsbColor.s != 0f) {
			float max = hsbColor.b;
			float difference = hsbColor.b * hsbColor.s;
			float min = hsbColor.b - difference;
			// Hue becomes degrees, and each 60-degree sector sets one channel to max, one to min
			// and ramps the third. For example, h 0.5, s 1, b 1 gives 180 degrees and red 0, green
			// 1, blue 1.
			float hue = hsbColor.h * 360f;

			if (hue < 60f) {
				red = max;
				green = hue * difference / 60f + min;
				blue = min;
			} else if (hue < 120f) {
				red = -(hue - 120f) * difference / 60f + min;
				green = max;
				blue = min;
			} else if (hue < 180f) {
				red = min;
				green = max;
				blue = (hue - 120f) * difference / 60f + min;
			} else if (hue < 240f) {
				red = min;
				green = -(hue - 240f) * difference / 60f + min;
				blue = max;
			} else if (hue < 300f) {
				red = (hue - 240f) * difference / 60f + min;
				green = min;
				blue = max;
			} else if (hue <= 360f) {
				red = max;
				green = min;
				blue = -(hue - 360f) * difference / 60f + min;
			} else {
				red = 0f;
				green = 0f;
				blue = 0f;
			}
		}

		return new Color(Mathf.Clamp01(red), Mathf.Clamp01(green), Mathf.Clamp01(blue), hsbColor.a);
	}

	public Color ToColor()
	{
		return ToColor(this);
	}

	public override string ToString()
	{
		return "H:" + h + " S:" + s + " B:" + b;
	}

	/// <summary>
	/// Interpolates between two HSB colours taking the shortest way around the hue circle
	/// </summary>
	public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
	{
		float hue, saturation;

		// A black end has no usable hue or saturation, so the other end's values are taken
		// unchanged; a grey end's hue is ignored in the same way.
		if (a.b == 0f) {
			hue = b.h;
			saturation = b.s;
		} else if (b.b == 0f) {
			hue = a.h;
			saturation = a.s;
		} else {
			if (a.s == 0f) {
				hue = b.h;
			} else if (b.s == 0f) {
				hue = a.h;
			} else {
				// LerpAngle follows the shorter arc. Hue 0.9 to 0.1 at t 0.5 gives 360 degrees, so
				// hue 1.0 (red), rather than passing through 0.5.
				float angle = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
				while (angle < 0f)
					angle += 360f;
				while (angle > 360f)
					angle -= 360f;
				hue = angle / 360f;
			}
			saturation = Mathf.Lerp(a.s, b.s, t);
		}

		return new HSBColor(hue, saturation, Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}
}
