/*
 * Tuning values for a scale-and-move timeline: a target scale, then an advance phase and a return
 * phase. Each phase has an effect prefab path, a DOTween Ease, and a start delay and end point
 * given as fractions between 0 and 1. ScaleStep and DistanceStep set step sizes, and their
 * FloatRange lower bound is 0.01 rather than 0.
 */
using DG.Tweening;
using IxmeZa;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace ClientMV.Data
{
	public class AntManHenryPymOnlyData
	{
		public AntManHenryPymOnlyData()
		{
		}

        #region Field
		[CustomLabel("크기 목표")]
		[FloatRange(0.1f, 2.0f)]
		[JsonProperty]
		public float TargetScale{ get; private set; }

		[CustomLabel("전진효과 이펙트")]
		[JsonProperty]
		[ResourcePath(typeof(GameObject), ".prefab")]
		public string AdvanceEffect{ get; private set; }

		/// <summary>
		/// StringEnumConverter writes this Ease to JSON as its member name, not its integer value;
		/// the same applies to ReturnScaleEase.
		/// </summary>
		[CustomLabel("전진효과 Ease")]
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public Ease AdvanceScaleEase{ get; private set; }

		[CustomLabel("전진효과 시작지연%")]
		[FloatRange(0f, 1f)]
		[JsonProperty]
		public float AdvanceDelayRatio{ get; private set; }

		[CustomLabel("전진효과 종료%")]
		[FloatRange(0f, 1f)]
		[JsonProperty]
		public float AdvanceEndRatio{ get; private set; }

		[CustomLabel("전진효과 이펙트")]
		[JsonProperty]
		[ResourcePath(typeof(GameObject), ".prefab")]
		public string ReturnEffect{ get; private set; }

		[CustomLabel("후퇴효과 Ease")]
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public Ease ReturnScaleEase{ get; private set; }

		[CustomLabel("후퇴효과 시작지연%")]
		[FloatRange(0f, 1f)]
		[JsonProperty]
		public float ReturnDelayRatio{ get; private set; }

		[CustomLabel("후퇴효과 종료%")]
		[FloatRange(0f, 1f)]
		[JsonProperty]
		public float ReturnEndRatio{ get; private set; }

		[CustomLabel("흔적 크기 간격")]
		[FloatRange(0.01f, 1f)]
		[JsonProperty]
		public float ScaleStep{ get; private set; }

		[CustomLabel("흔적 이동거리 간격")]
		[FloatRange(0.01f, 1f)]
		[JsonProperty]
		public float DistanceStep{ get; private set; }
        #endregion
    }
}
