namespace ClientMV.Presentation
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// WigglePosition 의 인스펙터 항목(축별 세기, 초당 흔들림 수, 보간 여부)과 흔들림 상태
	/// </summary>
	public partial class WigglePosition
	{
		[SerializeField]
		private float strenthX = 1f;
		[SerializeField]
		private float strenthY = 1f;
		/// <summary>
		/// Z defaults to 0, so the wiggle stays in the XY plane unless set in the inspector.
		/// </summary>
		[SerializeField]
		private float strenthZ = 0f;
		[SerializeField]
		private float frequency = 1f;
		[SerializeField]
		private bool useInterpolation = true;

		private System.Random random;
		private Transform cachedTransform;
		private Vector3 org;
		private readonly List<Vector3> nextDests = new List<Vector3>();
		private float remainSeconds;
		private Func<float, Vector3> interpolation;
	}
}
