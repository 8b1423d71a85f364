/*
 * A serializable set of page-curl settings with default values: easing and duration, a backface
 * colour with its toggle, a shadow gradient, mesh density per edge, and cone, scroll, skew and
 * perspective biases.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene {
	[System.Serializable]
	public class ComicsPageProperties
	{
		public Ease PageCurlEaseType = Ease.Linear;
		public float PageCurlDuration = 1;
		public bool UseCustomPageBackfaceColor = true;
		public Color PageCurlBackfaceColor = new Color(0.5f,0.5f,0.5f,1f);
		public Gradient PageCurlShadowGradient = new Gradient();
		public int VertexPerEdge = 10;
		public bool IsPerspective = true;
		/// <summary>
		/// The default of π/3 radians is 60 degrees.
		/// </summary>
		public float CurlAngle = Mathf.PI / 3;
		public float ConeApexStart = 0;
		public float ConeApexEnd = 100;
		public float ScrollBias = 0;
		public float SkewBias = 0.28f;
		public float PerspectiveBias = 3f;
		public float ScrollBurst = 1f;
	}
}
