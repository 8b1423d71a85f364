using UnityEngine;

namespace Melvezo
{
	public static class ParticleSystemExtMethod
	{
		/// <summary>
		/// 시작 지연 시간이 가질 수 있는 가장 큰 값.
		/// </summary>
		public static float GetMaxStartDelay(this ParticleSystem particle)
		{
			return GetMax(particle.main.startDelay);
		}

		/// <summary>
		/// 파티클 수명이 가질 수 있는 가장 큰 값.
		/// </summary>
		public static float GetMaxLifetime(this ParticleSystem particle)
		{
			return GetMax(particle.main.startLifetime);
		}

		private static float GetMax(ParticleSystem.MinMaxCurve curve)
		{
			switch (curve.mode)
			{
				case ParticleSystemCurveMode.Constant:
					return curve.constant;
				case ParticleSystemCurveMode.TwoConstants:
					return Mathf.Max(curve.constantMin, curve.constantMax);
				default:
					return curve.curveMultiplier;
			}
		}
	}
}
