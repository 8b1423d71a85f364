/*
 * Scales a UI particle system's start speed, shape and motion modules by how far its canvas sits
 * from the camera, relative to a distance recorded when the component is reset. Start stores the
 * authored module values once. OnDistanceChanged always scales from those stored values, not the
 * current ones, so repeated calls do not compound. It runs once at Start, and every frame when
 * dynamicDistanceChanging is set.
 */
namespace ClientMV.Presentation
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using UiParticles;

	[DisallowMultipleComponent]
	[RequireComponent(typeof(UiParticles))]
	public partial class UiParticlesFix : MonoBehaviour
	{
		/// <summary>
		/// Screen-space-camera canvases use the plane distance. World-space canvases use the
		/// distance from the canvas camera to this object. Every other case, including a missing
		/// canvas, yields 1.
		/// </summary>
		private float GetDistanceFromCamera(UiParticles uip)
		{
			if (uip == null || uip.canvas == null) return 1f;

			if (uip.canvas.renderMode == RenderMode.ScreenSpaceCamera)
				return uip.canvas.planeDistance;
			else if (uip.canvas.renderMode == RenderMode.WorldSpace && uip.canvas.worldCamera != null)
				return Vector3.Distance(uip.canvas.worldCamera.transform.position, this.gameObject.transform.position);

			return 1f;
		}

		private void OnDistanceChanged()
		{
			var scale = this.GetDistanceFromCamera(this.uip) / this.distanceBasis;

			// When the distance equals the basis within a tiny tolerance, nothing is rewritten.
			if (Math.Abs(scale - 1f) < 1.4e-43f)
				return;

			// Constants are multiplied directly, both ends of a two-constant range are multiplied,
			// and any other mode multiplies the curve multiplier. With basis 100 and distance 200,
			// scale is 2, so a constant of 5 becomes 10.
			Func<ParticleSystem.MinMaxCurve, ParticleSystem.MinMaxCurve> applier = c =>
			{
				if (c.mode == ParticleSystemCurveMode.Constant)
					c.constant *= scale;
				else if (c.mode == ParticleSystemCurveMode.TwoConstants)
				{
					c.constantMin *= scale;
					c.constantMax *= scale;
				}
				else
					c.curveMultiplier *= scale;
				return c;
			};

			var main = this.ps.main;
			main.startSpeed = applier(this.oldStartSpeed);

			var shape = this.ps.shape;
			if (shape.enabled)
			{
				// The shape scale is a vector, so all three axes grow by the same factor from the
				// stored original.
				var e = ps.shape; e.scale = oldShapeScale * scale;
			}

			var voverLife = this.ps.velocityOverLifetime;
			if (voverLife.enabled)
			{
				voverLife.x = applier(this.oldVelocityOverLifetimeX);
				voverLife.y = applier(this.oldVelocityOverLifetimeY);
				voverLife.z = applier(this.oldVelocityOverLifetimeZ);
			}

			var limitVOverLife = this.ps.limitVelocityOverLifetime;
			if (limitVOverLife.enabled)
			{
				// The combined limit or the per-axis limits are scaled, whichever the module is
				// using.
				if (!limitVOverLife.separateAxes)
					limitVOverLife.limit = applier(this.oldLimitVelocityOverLifetime);
				else
				{
					limitVOverLife.limitX = applier(this.oldLimitVelocityOverLifetimeX);
					limitVOverLife.limitY = applier(this.oldLimitVelocityOverLifetimeY);
					limitVOverLife.limitZ = applier(this.oldLimitVelocityOverLifetimeZ);
				}
			}

			var noise = this.ps.noise;
			if (noise.enabled)
			{
				if (!noise.separateAxes)
					noise.strength = applier(this.oldNoiseStrength);
				else
				{
					noise.strengthX = applier(oldNoiseStrengthX);
					noise.strengthY = applier(oldNoiseStrengthY);
					noise.strengthZ = applier(oldNoiseStrengthZ);
				}
				// Frequency is divided instead of multiplied, so at scale 2 a frequency of 0.5
				// becomes 0.25 while strengths double.
				noise.frequency = this.oldNoiseFrequency / scale;
				noise.scrollSpeed = applier(oldNoiseScrollSpeed);
			}
		}

		private void Reset()
		{
			var uip = this.GetComponent<UiParticles>();
			// Reset runs when the component is added or reset in the editor and fixes the distance
			// at which scale is 1.
			this.distanceBasis = this.GetDistanceFromCamera(uip);
			// Particles are kept from blocking UI raycasts.
			uip.raycastTarget = false;
		}

		private void Start()
		{
			this.ps = this.GetComponent<ParticleSystem>();
			this.uip = this.GetComponent<UiParticles>();

			// These originals are the base for every later rescale, so they must be captured
			// before the first OnDistanceChanged call.
			this.oldShapeScale = ps.shape.scale;

			this.oldStartSpeed = ps.main.startSpeed;

			this.oldVelocityOverLifetimeX = ps.velocityOverLifetime.x;
			this.oldVelocityOverLifetimeY = ps.velocityOverLifetime.y;
			this.oldVelocityOverLifetimeZ = ps.velocityOverLifetime.z;

			this.oldLimitVelocityOverLifetime = ps.limitVelocityOverLifetime.limit;
			this.oldLimitVelocityOverLifetimeX = ps.limitVelocityOverLifetime.limitX;
			this.oldLimitVelocityOverLifetimeY = ps.limitVelocityOverLifetime.limitY;
			this.oldLimitVelocityOverLifetimeZ = ps.limitVelocityOverLifetime.limitZ;

			this.oldNoiseFrequency = ps.noise.frequency;
			this.oldNoiseStrength = ps.noise.strength;
			this.oldNoiseStrengthX = ps.noise.strengthX;
			this.oldNoiseStrengthY = ps.noise.strengthY;
			this.oldNoiseStrengthZ = ps.noise.strengthZ;
			this.oldNoiseScrollSpeed = ps.noise.scrollSpeed;

			this.OnDistanceChanged();
		}

		private void Update()
		{
			if (this.dynamicDistanceChanging)
				this.OnDistanceChanged();
		}
	}
}
