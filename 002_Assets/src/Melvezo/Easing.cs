/*
 * Maps a progress value through a family of easing curves, reached by name or through Select,
 * which hands back the one-argument overload as a Func<float, float>. The longer overloads only
 * rescale: the range form computes start + (end - start) * f(t), and the timed form passes time /
 * duration as t. The composite curves reuse the base In and Out curves on each half. Only the Expo
 * and Elastic families clamp anything at the ends; the others apply their formula to any t.
 */
using System;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 이징 방정식. 각 방정식은 세 가지 형태가 있습니다:
	/// f(t) : 0~1 의 진행률 t 를 0~1 근처의 값으로 (Back, Elastic 은 범위를 넘습니다),
	/// f(t, start, end) : 진행률 t 에서 start~end 사이의 값,
	/// f(time, start, end, duration) : duration 중 time 이 지났을 때 start~end 사이의 값.
	/// In 은 천천히 시작, Out 은 천천히 끝, InOut 은 앞 절반 In 뒤 절반 Out, OutIn 은 그 반대입니다.
	/// </summary>
	public static class Easing
	{
		/// <summary>
		/// Select switches over every member; casting any other int to Equation makes Select throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public enum Equation
		{
			Linear,
			QuadOut,
			QuadIn,
			QuadInOut,
			QuadOutIn,
			ExpoOut,
			ExpoIn,
			ExpoInOut,
			ExpoOutIn,
			CubicOut,
			CubicIn,
			CubicInOut,
			CubicOutIn,
			QuartOut,
			QuartIn,
			QuartInOut,
			QuartOutIn,
			QuintOut,
			QuintIn,
			QuintInOut,
			QuintOutIn,
			CircOut,
			CircIn,
			CircInOut,
			CircOutIn,
			SineOut,
			SineIn,
			SineInOut,
			SineOutIn,
			ElasticOut,
			ElasticIn,
			ElasticInOut,
			ElasticOutIn,
			BounceOut,
			BounceIn,
			BounceInOut,
			BounceOutIn,
			BackOut,
			BackIn,
			BackInOut,
			BackOutIn,
			// Meter 의 기본값 (CircOut 과 같은 곡선)
			CircularEaseOut,
		}

		/// <summary>
		/// Overshoot amount for the Back curves: with it, BackIn dips to about -0.1 near t = 0.42
		/// before rising to 1.
		/// </summary>
		private const float BACK_OVERSHOOT = 1.70158f;
		/// <summary>
		/// Period of the Elastic sine in progress units: ElasticOut completes one oscillation every
		/// 0.3 of t while the 2^(-10t) envelope shrinks it.
		/// </summary>
		private const float ELASTIC_PERIOD = 0.3f;

		/// <summary>
		/// 방정식의 f(t) 형태.
		/// </summary>
		public static Func<float, float> Select(Equation eq)
		{
			// Each return converts a method group to Func<float, float>, which picks the one-float
			// overload out of the three overloads per name.
			switch (eq)
			{
				case Equation.Linear:
					return Linear;
				case Equation.QuadOut:
					return QuadOut;
				case Equation.QuadIn:
					return QuadIn;
				case Equation.QuadInOut:
					return QuadInOut;
				case Equation.QuadOutIn:
					return QuadOutIn;
				case Equation.ExpoOut:
					return ExpoOut;
				case Equation.ExpoIn:
					return ExpoIn;
				case Equation.ExpoInOut:
					return ExpoInOut;
				case Equation.ExpoOutIn:
					return ExpoOutIn;
				case Equation.CubicOut:
					return CubicOut;
				case Equation.CubicIn:
					return CubicIn;
				case Equation.CubicInOut:
					return CubicInOut;
				case Equation.CubicOutIn:
					return CubicOutIn;
				case Equation.QuartOut:
					return QuartOut;
				case Equation.QuartIn:
					return QuartIn;
				case Equation.QuartInOut:
					return QuartInOut;
				case Equation.QuartOutIn:
					return QuartOutIn;
				case Equation.QuintOut:
					return QuintOut;
				case Equation.QuintIn:
					return QuintIn;
				case Equation.QuintInOut:
					return QuintInOut;
				case Equation.QuintOutIn:
					return QuintOutIn;
				case Equation.CircOut:
					return CircOut;
				case Equation.CircIn:
					return CircIn;
				case Equation.CircInOut:
					return CircInOut;
				case Equation.CircOutIn:
					return CircOutIn;
				case Equation.SineOut:
					return SineOut;
				case Equation.SineIn:
					return SineIn;
				case Equation.SineInOut:
					return SineInOut;
				case Equation.SineOutIn:
					return SineOutIn;
				case Equation.ElasticOut:
					return ElasticOut;
				case Equation.ElasticIn:
					return ElasticIn;
				case Equation.ElasticInOut:
					return ElasticInOut;
				case Equation.ElasticOutIn:
					return ElasticOutIn;
				case Equation.BounceOut:
					return BounceOut;
				case Equation.BounceIn:
					return BounceIn;
				case Equation.BounceInOut:
					return BounceInOut;
				case Equation.BounceOutIn:
					return BounceOutIn;
				case Equation.BackOut:
					return BackOut;
				case Equation.BackIn:
					return BackIn;
				case Equation.BackInOut:
					return BackInOut;
				case Equation.BackOutIn:
					return BackOutIn;
				case Equation.CircularEaseOut:
					return CircOut;
				default:
					// Undefined values throw rather than fall back to a default curve.
					throw new ArgumentOutOfRangeException("eq", eq, null);
			}
		}

		public static float Linear(float t)
			=> t;
		/// <summary>
		/// Range form used by every curve: Linear(0.5, 10, 20) gives 15, and t beyond 1
		/// extrapolates past end.
		/// </summary>
		public static float Linear(float t, float start, float end)
			=> start + (end - start) * Linear(t);
		/// <summary>
		/// Timed form used by every curve: time 1 of duration 4 gives t = 0.25; duration 0 makes t
		/// infinite, or NaN when time is also 0.
		/// </summary>
		public static float Linear(float time, float start, float end, float duration)
			=> Linear(time / duration, start, end);

		/// <summary>
		/// Slope 2 - 2t falls to 0 at t = 1, so the curve flattens at the end; QuadOut(0.5) = 0.75.
		/// </summary>
		public static float QuadOut(float t)
			=> t * (2f - t);
		public static float QuadOut(float t, float start, float end)
			=> start + (end - start) * QuadOut(t);
		public static float QuadOut(float time, float start, float end, float duration)
			=> QuadOut(time / duration, start, end);

		/// <summary>
		/// Point mirror of QuadOut, since 1 - QuadOut(1 - t) = t²; QuadIn(0.5) = 0.25.
		/// </summary>
		public static float QuadIn(float t)
			=> t * t;
		public static float QuadIn(float t, float start, float end)
			=> start + (end - start) * QuadIn(t);
		public static float QuadIn(float time, float start, float end, float duration)
			=> QuadIn(time / duration, start, end);

		/// <summary>
		/// Split used by every InOut: below 0.5 the In curve runs on 2t and is halved, otherwise
		/// the Out curve runs on 2t - 1, is halved and lifted by 0.5; QuadInOut(0.25) = QuadIn(0.5)
		/// * 0.5 = 0.125.
		/// </summary>
		public static float QuadInOut(float t)
			=> t < 0.5f ? QuadIn(t * 2f) * 0.5f : 0.5f + QuadOut(t * 2f - 1f) * 0.5f;
		public static float QuadInOut(float t, float start, float end)
			=> start + (end - start) * QuadInOut(t);
		public static float QuadInOut(float time, float start, float end, float duration)
			=> QuadInOut(time / duration, start, end);

		/// <summary>
		/// Same split with the halves swapped, so motion is fastest at both ends and pauses at t =
		/// 0.5; QuadOutIn(0.25) = QuadOut(0.5) * 0.5 = 0.375.
		/// </summary>
		public static float QuadOutIn(float t)
			=> t < 0.5f ? QuadOut(t * 2f) * 0.5f : 0.5f + QuadIn(t * 2f - 1f) * 0.5f;
		public static float QuadOutIn(float t, float start, float end)
			=> start + (end - start) * QuadOutIn(t);
		public static float QuadOutIn(float time, float start, float end, float duration)
			=> QuadOutIn(time / duration, start, end);

		/// <summary>
		/// 2^(-10t) still leaves 2^-10 ≈ 0.001 at t = 1, so t &gt;= 1 returns exactly 1;
		/// ExpoOut(0.5) = 1 - 2^-5 ≈ 0.969.
		/// </summary>
		public static float ExpoOut(float t)
			=> t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		public static float ExpoOut(float t, float start, float end)
			=> start + (end - start) * ExpoOut(t);
		public static float ExpoOut(float time, float start, float end, float duration)
			=> ExpoOut(time / duration, start, end);

		/// <summary>
		/// Without the guard, t = 0 would give 2^-10 ≈ 0.001 instead of 0; ExpoIn(0.5) = 2^-5 =
		/// 0.03125.
		/// </summary>
		public static float ExpoIn(float t)
			=> t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		public static float ExpoIn(float t, float start, float end)
			=> start + (end - start) * ExpoIn(t);
		public static float ExpoIn(float time, float start, float end, float duration)
			=> ExpoIn(time / duration, start, end);

		/// <summary>
		/// The halves meet at 0.5 without a jump, because ExpoIn(1) = 1 and ExpoOut(0) = 0.
		/// </summary>
		public static float ExpoInOut(float t)
			=> t < 0.5f ? ExpoIn(t * 2f) * 0.5f : 0.5f + ExpoOut(t * 2f - 1f) * 0.5f;
		public static float ExpoInOut(float t, float start, float end)
			=> start + (end - start) * ExpoInOut(t);
		public static float ExpoInOut(float time, float start, float end, float duration)
			=> ExpoInOut(time / duration, start, end);

		/// <summary>
		/// At t = 0.5 the right half calls ExpoIn(0), which the guard returns as exactly 0, so the
		/// output there is exactly 0.5.
		/// </summary>
		public static float ExpoOutIn(float t)
			=> t < 0.5f ? ExpoOut(t * 2f) * 0.5f : 0.5f + ExpoIn(t * 2f - 1f) * 0.5f;
		public static float ExpoOutIn(float t, float start, float end)
			=> start + (end - start) * ExpoOutIn(t);
		public static float ExpoOutIn(float time, float start, float end, float duration)
			=> ExpoOutIn(time / duration, start, end);

		/// <summary>
		/// Shifting t by -1 puts the flat point of the cube at the end: t = 0.5 gives (-0.5)³ + 1 =
		/// 0.875.
		/// </summary>
		public static float CubicOut(float t)
		{
			t -= 1f;
			return t * t * t + 1f;
		}
		public static float CubicOut(float t, float start, float end)
			=> start + (end - start) * CubicOut(t);
		public static float CubicOut(float time, float start, float end, float duration)
			=> CubicOut(time / duration, start, end);

		/// <summary>
		/// CubicIn(0.5) = 0.125, the point mirror of CubicOut.
		/// </summary>
		public static float CubicIn(float t)
			=> t * t * t;
		public static float CubicIn(float t, float start, float end)
			=> start + (end - start) * CubicIn(t);
		public static float CubicIn(float time, float start, float end, float duration)
			=> CubicIn(time / duration, start, end);

		public static float CubicInOut(float t)
			=> t < 0.5f ? CubicIn(t * 2f) * 0.5f : 0.5f + CubicOut(t * 2f - 1f) * 0.5f;
		public static float CubicInOut(float t, float start, float end)
			=> start + (end - start) * CubicInOut(t);
		public static float CubicInOut(float time, float start, float end, float duration)
			=> CubicInOut(time / duration, start, end);

		public static float CubicOutIn(float t)
			=> t < 0.5f ? CubicOut(t * 2f) * 0.5f : 0.5f + CubicIn(t * 2f - 1f) * 0.5f;
		public static float CubicOutIn(float t, float start, float end)
			=> start + (end - start) * CubicOutIn(t);
		public static float CubicOutIn(float time, float start, float end, float duration)
			=> CubicOutIn(time / duration, start, end);

		/// <summary>
		/// The power is even, so the result is 1 minus it rather than it plus 1: t = 0.5 gives 1 -
		/// 0.0625 = 0.9375.
		/// </summary>
		public static float QuartOut(float t)
		{
			t -= 1f;
			return 1f - t * t * t * t;
		}
		public static float QuartOut(float t, float start, float end)
			=> start + (end - start) * QuartOut(t);
		public static float QuartOut(float time, float start, float end, float duration)
			=> QuartOut(time / duration, start, end);

		public static float QuartIn(float t)
			=> t * t * t * t;
		public static float QuartIn(float t, float start, float end)
			=> start + (end - start) * QuartIn(t);
		public static float QuartIn(float time, float start, float end, float duration)
			=> QuartIn(time / duration, start, end);

		public static float QuartInOut(float t)
			=> t < 0.5f ? QuartIn(t * 2f) * 0.5f : 0.5f + QuartOut(t * 2f - 1f) * 0.5f;
		public static float QuartInOut(float t, float start, float end)
			=> start + (end - start) * QuartInOut(t);
		public static float QuartInOut(float time, float start, float end, float duration)
			=> QuartInOut(time / duration, start, end);

		public static float QuartOutIn(float t)
			=> t < 0.5f ? QuartOut(t * 2f) * 0.5f : 0.5f + QuartIn(t * 2f - 1f) * 0.5f;
		public static float QuartOutIn(float t, float start, float end)
			=> start + (end - start) * QuartOutIn(t);
		public static float QuartOutIn(float time, float start, float end, float duration)
			=> QuartOutIn(time / duration, start, end);

		/// <summary>
		/// Odd power as in CubicOut, so adding 1 works: t = 0.5 gives (-0.5)^5 + 1 = 0.96875.
		/// </summary>
		public static float QuintOut(float t)
		{
			t -= 1f;
			return t * t * t * t * t + 1f;
		}
		public static float QuintOut(float t, float start, float end)
			=> start + (end - start) * QuintOut(t);
		public static float QuintOut(float time, float start, float end, float duration)
			=> QuintOut(time / duration, start, end);

		/// <summary>
		/// QuintIn(0.5) = 0.03125, the lowest midpoint of the polynomial In curves.
		/// </summary>
		public static float QuintIn(float t)
			=> t * t * t * t * t;
		public static float QuintIn(float t, float start, float end)
			=> start + (end - start) * QuintIn(t);
		public static float QuintIn(float time, float start, float end, float duration)
			=> QuintIn(time / duration, start, end);

		public static float QuintInOut(float t)
			=> t < 0.5f ? QuintIn(t * 2f) * 0.5f : 0.5f + QuintOut(t * 2f - 1f) * 0.5f;
		public static float QuintInOut(float t, float start, float end)
			=> start + (end - start) * QuintInOut(t);
		public static float QuintInOut(float time, float start, float end, float duration)
			=> QuintInOut(time / duration, start, end);

		public static float QuintOutIn(float t)
			=> t < 0.5f ? QuintOut(t * 2f) * 0.5f : 0.5f + QuintIn(t * 2f - 1f) * 0.5f;
		public static float QuintOutIn(float t, float start, float end)
			=> start + (end - start) * QuintOutIn(t);
		public static float QuintOutIn(float time, float start, float end, float duration)
			=> QuintOutIn(time / duration, start, end);

		/// <summary>
		/// Quarter circle centered at t = 1: t = 0.5 gives sqrt(0.75) ≈ 0.866; t outside 0 to 2
		/// makes the root argument negative and returns NaN.
		/// </summary>
		public static float CircOut(float t)
		{
			t -= 1f;
			return Mathf.Sqrt(1f - t * t);
		}
		public static float CircOut(float t, float start, float end)
			=> start + (end - start) * CircOut(t);
		public static float CircOut(float time, float start, float end, float duration)
			=> CircOut(time / duration, start, end);

		/// <summary>
		/// Mirrored quarter circle: CircIn(0.5) = 1 - sqrt(0.75) ≈ 0.134; |t| &gt; 1 returns NaN.
		/// </summary>
		public static float CircIn(float t)
			=> 1f - Mathf.Sqrt(1f - t * t);
		public static float CircIn(float t, float start, float end)
			=> start + (end - start) * CircIn(t);
		public static float CircIn(float time, float start, float end, float duration)
			=> CircIn(time / duration, start, end);

		/// <summary>
		/// Each half feeds its curve a value within 0 to 1, so CircIn and CircOut stay inside their
		/// defined domain for t in 0 to 1.
		/// </summary>
		public static float CircInOut(float t)
			=> t < 0.5f ? CircIn(t * 2f) * 0.5f : 0.5f + CircOut(t * 2f - 1f) * 0.5f;
		public static float CircInOut(float t, float start, float end)
			=> start + (end - start) * CircInOut(t);
		public static float CircInOut(float time, float start, float end, float duration)
			=> CircInOut(time / duration, start, end);

		public static float CircOutIn(float t)
			=> t < 0.5f ? CircOut(t * 2f) * 0.5f : 0.5f + CircIn(t * 2f - 1f) * 0.5f;
		public static float CircOutIn(float t, float start, float end)
			=> start + (end - start) * CircOutIn(t);
		public static float CircOutIn(float time, float start, float end, float duration)
			=> CircOutIn(time / duration, start, end);

		/// <summary>
		/// Quarter sine wave: SineOut(0.5) = sin(π/4) ≈ 0.707; unclamped, so t = 2 comes back to 0.
		/// </summary>
		public static float SineOut(float t)
			=> Mathf.Sin(t * Mathf.PI * 0.5f);
		public static float SineOut(float t, float start, float end)
			=> start + (end - start) * SineOut(t);
		public static float SineOut(float time, float start, float end, float duration)
			=> SineOut(time / duration, start, end);

		/// <summary>
		/// 1 - cos(πt/2): SineIn(0.5) ≈ 0.293, equal to 1 - SineOut(0.5).
		/// </summary>
		public static float SineIn(float t)
			=> 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
		public static float SineIn(float t, float start, float end)
			=> start + (end - start) * SineIn(t);
		public static float SineIn(float time, float start, float end, float duration)
			=> SineIn(time / duration, start, end);

		public static float SineInOut(float t)
			=> t < 0.5f ? SineIn(t * 2f) * 0.5f : 0.5f + SineOut(t * 2f - 1f) * 0.5f;
		public static float SineInOut(float t, float start, float end)
			=> start + (end - start) * SineInOut(t);
		public static float SineInOut(float time, float start, float end, float duration)
			=> SineInOut(time / duration, start, end);

		public static float SineOutIn(float t)
			=> t < 0.5f ? SineOut(t * 2f) * 0.5f : 0.5f + SineIn(t * 2f - 1f) * 0.5f;
		public static float SineOutIn(float t, float start, float end)
			=> start + (end - start) * SineOutIn(t);
		public static float SineOutIn(float time, float start, float end, float duration)
			=> SineOutIn(time / duration, start, end);

		/// <summary>
		/// Inside the range, a sine with period ELASTIC_PERIOD shrinks by 2^(-10t); the
		/// quarter-period shift makes t = 0 start at sin(-π/2) = -1, output 0. At t = 1 the formula
		/// leaves about 0.0005 over 1, and outside the range it keeps oscillating, hence the clamp.
		/// </summary>
		public static float ElasticOut(float t)
		{
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - ELASTIC_PERIOD / 4f) * (2f * Mathf.PI) / ELASTIC_PERIOD) + 1f;
		}
		public static float ElasticOut(float t, float start, float end)
			=> start + (end - start) * ElasticOut(t);
		public static float ElasticOut(float time, float start, float end, float duration)
			=> ElasticOut(time / duration, start, end);

		/// <summary>
		/// Point mirror of ElasticOut, so the clamp carries over: t &lt;= 0 gives 0 and t &gt;= 1
		/// gives 1, with the wobbles near the start dipping below 0.
		/// </summary>
		public static float ElasticIn(float t)
			=> 1f - ElasticOut(1f - t);
		public static float ElasticIn(float t, float start, float end)
			=> start + (end - start) * ElasticIn(t);
		public static float ElasticIn(float time, float start, float end, float duration)
			=> ElasticIn(time / duration, start, end);

		/// <summary>
		/// Outputs dip below 0 in the first half and rise above 1 in the second, since each half
		/// keeps the overshoot of its curve.
		/// </summary>
		public static float ElasticInOut(float t)
			=> t < 0.5f ? ElasticIn(t * 2f) * 0.5f : 0.5f + ElasticOut(t * 2f - 1f) * 0.5f;
		public static float ElasticInOut(float t, float start, float end)
			=> start + (end - start) * ElasticInOut(t);
		public static float ElasticInOut(float time, float start, float end, float duration)
			=> ElasticInOut(time / duration, start, end);

		/// <summary>
		/// Here the overshoot lands around the middle: above 0.5 in the first half and below it in
		/// the second.
		/// </summary>
		public static float ElasticOutIn(float t)
			=> t < 0.5f ? ElasticOut(t * 2f) * 0.5f : 0.5f + ElasticIn(t * 2f - 1f) * 0.5f;
		public static float ElasticOutIn(float t, float start, float end)
			=> start + (end - start) * ElasticOutIn(t);
		public static float ElasticOutIn(float time, float start, float end, float duration)
			=> ElasticOutIn(time / duration, start, end);

		/// <summary>
		/// Four parabolas of curvature 7.5625 = 2.75², split at 1/2.75, 2/2.75 and 2.5/2.75; the
		/// first rises from 0 to 1, each later one leaves 1 and returns to it, and the dips bottom
		/// out at 0.75, 0.9375 and 0.984375.
		/// </summary>
		public static float BounceOut(float t)
		{
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			// Last segment runs from 2.5/2.75 onward: t = 1 gives 7.5625 × (0.125/2.75)² +
			// 0.984375 = 0.015625 + 0.984375 = 1, and larger t keeps rising.
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
		public static float BounceOut(float t, float start, float end)
			=> start + (end - start) * BounceOut(t);
		public static float BounceOut(float time, float start, float end, float duration)
			=> BounceOut(time / duration, start, end);

		/// <summary>
		/// Point mirror of BounceOut, so the bounces come first: BounceIn(0) = 1 - BounceOut(1) =
		/// 0.
		/// </summary>
		public static float BounceIn(float t)
			=> 1f - BounceOut(1f - t);
		public static float BounceIn(float t, float start, float end)
			=> start + (end - start) * BounceIn(t);
		public static float BounceIn(float time, float start, float end, float duration)
			=> BounceIn(time / duration, start, end);

		/// <summary>
		/// BounceIn(1) = 1 - BounceOut(0) = 1 and BounceOut(0) = 0, so the halves meet at 0.5.
		/// </summary>
		public static float BounceInOut(float t)
			=> t < 0.5f ? BounceIn(t * 2f) * 0.5f : 0.5f + BounceOut(t * 2f - 1f) * 0.5f;
		public static float BounceInOut(float t, float start, float end)
			=> start + (end - start) * BounceInOut(t);
		public static float BounceInOut(float time, float start, float end, float duration)
			=> BounceInOut(time / duration, start, end);

		public static float BounceOutIn(float t)
			=> t < 0.5f ? BounceOut(t * 2f) * 0.5f : 0.5f + BounceIn(t * 2f - 1f) * 0.5f;
		public static float BounceOutIn(float t, float start, float end)
			=> start + (end - start) * BounceOutIn(t);
		public static float BounceOutIn(float time, float start, float end, float duration)
			=> BounceOutIn(time / duration, start, end);

		/// <summary>
		/// Mirror of BackIn, so the overshoot moves to the end: it peaks at about 1.1 near t = 0.58
		/// and settles to 1.
		/// </summary>
		public static float BackOut(float t)
			=> 1f - BackIn(1f - t);
		public static float BackOut(float t, float start, float end)
			=> start + (end - start) * BackOut(t);
		public static float BackOut(float time, float start, float end, float duration)
			=> BackOut(time / duration, start, end);

		/// <summary>
		/// With s = BACK_OVERSHOOT, the bracket (s + 1)t - s stays negative until t = s / (s + 1) ≈
		/// 0.63, where the output crosses back through 0; BackIn(1) = 1.
		/// </summary>
		public static float BackIn(float t)
			=> t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT);
		public static float BackIn(float t, float start, float end)
			=> start + (end - start) * BackIn(t);
		public static float BackIn(float time, float start, float end, float duration)
			=> BackIn(time / duration, start, end);

		/// <summary>
		/// Each half keeps the overshoot at half size: a dip to about -0.05 in the first half and a
		/// peak near 1.05 in the second.
		/// </summary>
		public static float BackInOut(float t)
			=> t < 0.5f ? BackIn(t * 2f) * 0.5f : 0.5f + BackOut(t * 2f - 1f) * 0.5f;
		public static float BackInOut(float t, float start, float end)
			=> start + (end - start) * BackInOut(t);
		public static float BackInOut(float time, float start, float end, float duration)
			=> BackInOut(time / duration, start, end);

		/// <summary>
		/// Here both overshoots sit near the middle: up to about 0.55 in the first half and down to
		/// about 0.45 in the second.
		/// </summary>
		public static float BackOutIn(float t)
			=> t < 0.5f ? BackOut(t * 2f) * 0.5f : 0.5f + BackIn(t * 2f - 1f) * 0.5f;
		public static float BackOutIn(float t, float start, float end)
			=> start + (end - start) * BackOutIn(t);
		public static float BackOutIn(float time, float start, float end, float duration)
			=> BackOutIn(time / duration, start, end);
	}
}
