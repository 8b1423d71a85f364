using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 스크립트/AI 로 캐릭터를 모집할 때 덧붙이는 설정 (기본 HP/공격력 덮어쓰기, 플래그, 빠른 모집 연출 등)
	/// </summary>
	public class RecruitOption
	{
		[JsonProperty]
		public int? Hp { get; set; }

		[JsonProperty]
		public int? BaseAtk { get; set; }

		[JsonProperty]
		public string Tag { get; set; }

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<CharacterFlag> FlagList { get; set; }

		[JsonProperty]
		public bool IsQuickRecruit { get; set; }

		[JsonProperty, JsonConverter(typeof(StringEnumConverter))]
		public WaveOrder WaveOrder { get; set; }
	}
}
