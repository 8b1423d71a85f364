/*
 * Presentation timings and motion values for the leader on the battlefield, grouped under idle and
 * hit headers and read from JSON into private-setter properties.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
	public class LeaderBattlefieldPresentationData
	{
		[LineHeader("리더 IDLE")]
		[JsonProperty]
		public float LeaderIdleDuration { get; private set; }

		[JsonProperty]
		public float LeaderIdleScale { get; private set; }

		[JsonProperty]
		public float LeaderIdleStartOffset { get; private set; }

		[LineHeader("리더 피격")]
		[JsonProperty]
		public float LeaderHitDuration { get; private set; }

		/// <summary>
		/// StringEnumConverter means the data file names a DOTween Ease member as text, such as
		/// "OutQuad", instead of its numeric value.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public Ease LeaderHitMoveEase { get; private set; }

		[JsonProperty]
		public float LeaderHitMoveY { get; private set; }

		[JsonProperty]
		public float LeaderHitShakeStrength { get; private set; }

		[JsonProperty]
		public int LeaderHitShakeVibrato { get; private set; }

		[JsonProperty]
		public float LeaderSetHPDuration { get; private set; }
	}
}
