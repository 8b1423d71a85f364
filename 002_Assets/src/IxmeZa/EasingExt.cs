/*
 * Maps Easing.Equation values to the matching Easing functions and uses them to find, by sampling,
 * the time at which an eased value comes closest to a target. Select3 and Select4 pick the three-
 * and four-argument overloads of the same curve. The GetTimeByIteration overloads turn DOTween
 * Ease values and step counts into an Easing.Equation and a sampling interval, then pass them to
 * the one overload that does the search through Select4.
 */
using System;
using System.Runtime.CompilerServices;
using Melvezo;
using Easing = Melvezo.Easing;
using UnityEngine;
using Ease = DG.Tweening.Ease;

namespace IxmeZa
{
	internal static class EasingExt
	{
		/// <summary>
		/// Returns the three-parameter overload of the Easing function named by eq; any value
		/// outside the listed cases throws.
		/// </summary>
		public static Func<float, float, float, float> Select3(Easing.Equation eq)
		{
			switch (eq)
			{
				case Easing.Equation.Linear:
					return Easing.Linear;
				case Easing.Equation.QuadOut:
					return Easing.QuadOut;
				case Easing.Equation.QuadIn:
					return Easing.QuadIn;
				case Easing.Equation.QuadInOut:
					return Easing.QuadInOut;
				case Easing.Equation.QuadOutIn:
					return Easing.QuadOutIn;
				case Easing.Equation.ExpoOut:
					return Easing.ExpoOut;
				case Easing.Equation.ExpoIn:
					return Easing.ExpoIn;
				case Easing.Equation.ExpoInOut:
					return Easing.ExpoInOut;
				case Easing.Equation.ExpoOutIn:
					return Easing.ExpoOutIn;
				case Easing.Equation.CubicOut:
					return Easing.CubicOut;
				case Easing.Equation.CubicIn:
					return Easing.CubicIn;
				case Easing.Equation.CubicInOut:
					return Easing.CubicInOut;
				case Easing.Equation.CubicOutIn:
					return Easing.CubicOutIn;
				case Easing.Equation.QuartOut:
					return Easing.QuartOut;
				case Easing.Equation.QuartIn:
					return Easing.QuartIn;
				case Easing.Equation.QuartInOut:
					return Easing.QuartInOut;
				case Easing.Equation.QuartOutIn:
					return Easing.QuartOutIn;
				case Easing.Equation.QuintOut:
					return Easing.QuintOut;
				case Easing.Equation.QuintIn:
					return Easing.QuintIn;
				case Easing.Equation.QuintInOut:
					return Easing.QuintInOut;
				case Easing.Equation.QuintOutIn:
					return Easing.QuintOutIn;
				case Easing.Equation.CircOut:
					return Easing.CircOut;
				case Easing.Equation.CircIn:
					return Easing.CircIn;
				case Easing.Equation.CircInOut:
					return Easing.CircInOut;
				case Easing.Equation.CircOutIn:
					return Easing.CircOutIn;
				case Easing.Equation.SineOut:
					return Easing.SineOut;
				case Easing.Equation.SineIn:
					return Easing.SineIn;
				case Easing.Equation.SineInOut:
					return Easing.SineInOut;
				case Easing.Equation.SineOutIn:
					return Easing.SineOutIn;
				case Easing.Equation.ElasticOut:
					return Easing.ElasticOut;
				case Easing.Equation.ElasticIn:
					return Easing.ElasticIn;
				case Easing.Equation.ElasticInOut:
					return Easing.ElasticInOut;
				case Easing.Equation.ElasticOutIn:
					return Easing.ElasticOutIn;
				case Easing.Equation.BounceOut:
					return Easing.BounceOut;
				case Easing.Equation.BounceIn:
					return Easing.BounceIn;
				case Easing.Equation.BounceInOut:
					return Easing.BounceInOut;
				case Easing.Equation.BounceOutIn:
					return Easing.BounceOutIn;
				case Easing.Equation.BackOut:
					return Easing.BackOut;
				case Easing.Equation.BackIn:
					return Easing.BackIn;
				case Easing.Equation.BackInOut:
					return Easing.BackInOut;
				case Easing.Equation.BackOutIn:
					return Easing.BackOutIn;
				default:
					throw new Exception("Unreachable");
			}
		}
		/// <summary>
		/// Same mapping as Select3 but returning the four-parameter overloads, which the sampling
		/// search calls as (time, start, end, duration).
		/// </summary>
		public static Func<float, float, float, float, float> Select4(Easing.Equation eq)
		{
			switch (eq)
			{
				case Easing.Equation.Linear:
					return Easing.Linear;
				case Easing.Equation.QuadOut:
					return Easing.QuadOut;
				case Easing.Equation.QuadIn:
					return Easing.QuadIn;
				case Easing.Equation.QuadInOut:
					return Easing.QuadInOut;
				case Easing.Equation.QuadOutIn:
					return Easing.QuadOutIn;
				case Easing.Equation.ExpoOut:
					return Easing.ExpoOut;
				case Easing.Equation.ExpoIn:
					return Easing.ExpoIn;
				case Easing.Equation.ExpoInOut:
					return Easing.ExpoInOut;
				case Easing.Equation.ExpoOutIn:
					return Easing.ExpoOutIn;
				case Easing.Equation.CubicOut:
					return Easing.CubicOut;
				case Easing.Equation.CubicIn:
					return Easing.CubicIn;
				case Easing.Equation.CubicInOut:
					return Easing.CubicInOut;
				case Easing.Equation.CubicOutIn:
					return Easing.CubicOutIn;
				case Easing.Equation.QuartOut:
					return Easing.QuartOut;
				case Easing.Equation.QuartIn:
					return Easing.QuartIn;
				case Easing.Equation.QuartInOut:
					return Easing.QuartInOut;
				case Easing.Equation.QuartOutIn:
					return Easing.QuartOutIn;
				case Easing.Equation.QuintOut:
					return Easing.QuintOut;
				case Easing.Equation.QuintIn:
					return Easing.QuintIn;
				case Easing.Equation.QuintInOut:
					return Easing.QuintInOut;
				case Easing.Equation.QuintOutIn:
					return Easing.QuintOutIn;
				case Easing.Equation.CircOut:
					return Easing.CircOut;
				case Easing.Equation.CircIn:
					return Easing.CircIn;
				case Easing.Equation.CircInOut:
					return Easing.CircInOut;
				case Easing.Equation.CircOutIn:
					return Easing.CircOutIn;
				case Easing.Equation.SineOut:
					return Easing.SineOut;
				case Easing.Equation.SineIn:
					return Easing.SineIn;
				case Easing.Equation.SineInOut:
					return Easing.SineInOut;
				case Easing.Equation.SineOutIn:
					return Easing.SineOutIn;
				case Easing.Equation.ElasticOut:
					return Easing.ElasticOut;
				case Easing.Equation.ElasticIn:
					return Easing.ElasticIn;
				case Easing.Equation.ElasticInOut:
					return Easing.ElasticInOut;
				case Easing.Equation.ElasticOutIn:
					return Easing.ElasticOutIn;
				case Easing.Equation.BounceOut:
					return Easing.BounceOut;
				case Easing.Equation.BounceIn:
					return Easing.BounceIn;
				case Easing.Equation.BounceInOut:
					return Easing.BounceInOut;
				case Easing.Equation.BounceOutIn:
					return Easing.BounceOutIn;
				case Easing.Equation.BackOut:
					return Easing.BackOut;
				case Easing.Equation.BackIn:
					return Easing.BackIn;
				case Easing.Equation.BackInOut:
					return Easing.BackInOut;
				case Easing.Equation.BackOutIn:
					return Easing.BackOutIn;
				default:
					throw new Exception("Unreachable");
			}
		}

		/// <summary>
		/// Turns a step count into a sampling interval using float division, e.g. duration 2 and
		/// step 100 give delta 0.02.
		/// </summary>
		public static float GetTimeByIteration(Ease ease, float start, float end, float duration, float target, int step)
			=> GetTimeByIteration(ease, start, end, duration, target, /*delta*/duration / step);
		public static float GetTimeByIteration(Easing.Equation ease, float start, float end, float duration, float target, int step)
			=> GetTimeByIteration(ease, start, end, duration, target, /*delta*/duration / step);
		/// <summary>
		/// Converts the DOTween ease to an Easing.Equation with EasingEnumConverter before running
		/// the same search.
		/// </summary>
		public static float GetTimeByIteration(Ease ease, float start, float end, float duration, float target, float delta = 0.01f)
			=> GetTimeByIteration(EasingEnumConverter.DOTweenToEasing(ease), start, end, duration, target, delta);
		/// <summary>
		/// Walks time from 0 in steps of delta while time &lt; duration and returns the sample time
		/// at the first local minimum of |value - target|; delta must be positive for the loop to
		/// advance. For a curve that swings back and forth this is the first dip in distance, not
		/// necessarily the closest point overall.
		/// </summary>
		public static float GetTimeByIteration(Easing.Equation ease, float start, float end, float duration, float target, float delta = 0.01f)
		{
			var easing = Select4(ease);
			// Starting at float.MaxValue means the first sample can never trigger the early
			// return.
			var delta_old = float.MaxValue;
			var time_old = 0f;
			for (float time = 0f; time < duration; time += delta)
			{
				var value = easing(time, start, end, duration);
				var delta1 = Mathf.Abs(value - target);
				// Distance grew, so the previous sample was the closest; e.g. distances 0.5, 0.2,
				// 0.1, 0.3 at times 0, 0.01, 0.02, 0.03 return 0.02.
				if (delta_old < delta1)
					return time_old;
				delta_old = delta1;
				time_old = time;
			}
			// The loop stops before time reaches duration, so the exact end is evaluated
			// separately; if duration is 0 or less the loop never runs and only this check
			// decides.
			var last = easing(duration, start, end, duration);
			// Target must lie between the start value and the curve's value at duration,
			// inclusive; then whichever of the end time and the best sampled time is closer wins,
			// and with no samples delta_old is still float.MaxValue so duration is returned.
			if (target >= Mathf.Min(start, last) && target <= Mathf.Max(start, last))
				return Mathf.Abs(last - target) < delta_old ? duration : time_old;
			// Reached only when the distance never rose during sampling and target is outside the
			// start-to-end range.
			throw new Exception("Target이 start와 end 사이에 있지 않습니다");
		}
	}
}
