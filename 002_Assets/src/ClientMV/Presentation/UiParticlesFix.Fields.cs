/*
 * Holds the serialized distance basis and its dynamic switch, the cached ParticleSystem and
 * UiParticles components, and the unscaled particle module values that later scaling is computed
 * from.
 */
namespace ClientMV.Presentation
{
	using UnityEngine;
	using UiParticles;

	// UiParticlesFix 의 필드들: 카메라 거리 기준값과, Start 에서 읽어 둔 파티클 설정의 원래 값 (거리 비율로 다시 곱할 때 씁니다)
	public partial class UiParticlesFix
	{
		[SerializeField]
		private float distanceBasis = 1f;

		[SerializeField]
		private bool dynamicDistanceChanging = false;

		private ParticleSystem ps;
		private UiParticles uip;

		/// <summary>
		/// The old values are kept so that each rescale starts from the unscaled settings instead
		/// of multiplying values that were already scaled.
		/// </summary>
		private Vector3 oldShapeScale;
		private ParticleSystem.MinMaxCurve oldStartSpeed;

		private ParticleSystem.MinMaxCurve oldVelocityOverLifetimeX;
		private ParticleSystem.MinMaxCurve oldVelocityOverLifetimeY;
		private ParticleSystem.MinMaxCurve oldVelocityOverLifetimeZ;

		private ParticleSystem.MinMaxCurve oldLimitVelocityOverLifetime;
		private ParticleSystem.MinMaxCurve oldLimitVelocityOverLifetimeX;
		private ParticleSystem.MinMaxCurve oldLimitVelocityOverLifetimeY;
		private ParticleSystem.MinMaxCurve oldLimitVelocityOverLifetimeZ;

		private float oldNoiseFrequency;
		private ParticleSystem.MinMaxCurve oldNoiseStrength;
		private ParticleSystem.MinMaxCurve oldNoiseStrengthX;
		private ParticleSystem.MinMaxCurve oldNoiseStrengthY;
		private ParticleSystem.MinMaxCurve oldNoiseStrengthZ;
		private ParticleSystem.MinMaxCurve oldNoiseScrollSpeed;
	}
}
