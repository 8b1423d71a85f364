/*
 * Jitters the object's local position around the position it had when enabled. Offsets are drawn
 * from a Gaussian on each axis and scaled per axis. Without interpolation it lerps from the
 * current point to one new offset each period. With interpolation it draws ten offsets, runs a
 * monotone cubic through them over ten periods, and chains each new curve from the current point.
 */
namespace ClientMV.Presentation
{
	using System;
	using System.Linq;
	using UnityEngine;
	using Melvezo;
	using IxmeZa;

	[AddComponentMenu("Presentation/Wiggle Position")]
	public partial class WigglePosition : MonoBehaviour
	{
		/// <summary>
		/// Puts the object back at its origin and clears the path and timer, so the next Update
		/// builds a new path from the origin.
		/// </summary>
		private void Refresh()
		{
			this.transform.localPosition = this.org;
			this.nextDests.Clear();
			this.remainSeconds = 0;
			this.interpolation = null;
		}

		[UnityHandler]
		private void OnEnable()
		{
			this.random = new System.Random((int)(Time.unscaledTime * 1000 - Mathf.Floor(Time.unscaledTime * 1000)));
			this.cachedTransform = this.transform;
			this.org = this.transform.localPosition;
		}

		private Vector3 GetNextRandomPosition()
		{
			var randomTheta1 = (float)GaussianDistributesRandom.NextGaussian(this.random, 0, Math.Sqrt(0.2));
			var randomTheta2 = (float)GaussianDistributesRandom.NextGaussian(this.random, 0, Math.Sqrt(0.2));
			var randomTheta3 = (float)GaussianDistributesRandom.NextGaussian(this.random, 0, Math.Sqrt(0.2));

			var randomPosition = new Vector3();
			randomPosition.x = randomTheta1 * this.strenthX;
			randomPosition.y = randomTheta2 * this.strenthY;
			randomPosition.z = randomTheta3 * this.strenthZ;

			return randomPosition;
		}

		[UnityHandler]
		private void Update()
		{
			var divider = this.useInterpolation ? 10 : 1;

			// A frequency of 2 gives a 0.5 s period, or 5 s when interpolating over ten points.
			var duration = (1.0f / this.frequency) * divider;
			var limit = this.useInterpolation ? 0.1f : 0.0f;

			this.remainSeconds -= Time.deltaTime;
			var t = Mathf.Clamp((duration - this.remainSeconds) / duration, 0, 1f);

			// In interpolation mode the path is rebuilt when 10% of the time remains (t = 0.9).
			// The new path starts where the old one currently is, so the motion does not jump.
			if (this.remainSeconds <= duration * limit)
			{
				// On the first rebuild the path is empty, so it starts from the origin.
				var p = this.nextDests.Any() ? this.interpolation(t) : this.org;
				this.nextDests.Clear();
				this.nextDests.Add(p);
				for (int i = 0; i < divider; ++i)
					this.nextDests.Add(this.org + GetNextRandomPosition());

				this.interpolation = this.useInterpolation ?
					CubicInterpolation.Monotone(this.nextDests) :
					x => Vector3.Lerp(this.nextDests[0], this.nextDests[1], x);

				this.cachedTransform.localPosition = this.nextDests.First();
				this.remainSeconds = duration;
				return;
			}

			this.cachedTransform.localPosition = this.interpolation(t);
		}
	}
}
