/*
 * Three capture modes in the global namespace. Ratio, value 0, is the default.
 */
using UnityEngine;

public enum GifCaptureMode
{
	Ratio,
	Pixel,
	Area
}
