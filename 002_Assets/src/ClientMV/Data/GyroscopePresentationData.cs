/*
 * Holds gyroscope tuning numbers for presentation, one float per setting, filled by Json.NET
 * through [JsonProperty] on private setters so callers can only read them. The first group covers
 * the general gyroscope response. The group starting at CharacterRatio, headed as detail-card
 * settings, repeats Max, HardMax and the return speeds under Detail-prefixed names for the detail
 * card view.
 */
using Newtonsoft.Json;

namespace ClientMV.Data
{
	public class GyroscopePresentationData
	{
		[LineHeader("자이로스코프 설정값")]
		[JsonProperty]
		public float Speed { get; private set; }

		[JsonProperty]
		public float Max { get; private set; }

		[JsonProperty]
		public float HardMax { get; private set; }

		[JsonProperty]
		public float Ratio { get; private set; }

		[JsonProperty]
		public float OverMaxReturnSpeed { get; private set; }

		[JsonProperty]
		public float ReturnSpeed { get; private set; }

		[JsonProperty]
		public float LRRatio { get; private set; }

		[JsonProperty]
		public float BackgroundRatio { get; private set; }

		[JsonProperty]
		public float OpponentOffsetRatio { get; private set; }

		[LineHeader("자이로스코프 디테일카드 설정값")]
		[JsonProperty]
		public float CharacterRatio { get; private set; }

		[JsonProperty]
		public float DetailBackgroundRatio { get; private set; }

		[JsonProperty]
		public float CharacterRotationRatio { get; private set; }

		[JsonProperty]
		public float DetailMax { get; private set; }

		[JsonProperty]
		public float DetailHardMax { get; private set; }

		[JsonProperty]
		public float DetailOverMaxReturnSpeed { get; private set; }

		[JsonProperty]
		public float DetailReturnSpeed { get; private set; }

		[JsonProperty]
		public float DetailXYRatio { get; private set; }
	}
}
