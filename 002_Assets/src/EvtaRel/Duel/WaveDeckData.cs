using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 웨이브에서 적이 차례로 모집하는 카드 한 장
	/// </summary>
	public class WaveDeckData
	{
		[JsonProperty]
		public string Name { get; set; }

		[JsonProperty]
		public int Level { get; set; }

		/// <summary>
		/// 모집 예고 턴 수
		/// </summary>
		[JsonProperty]
		public int Notice { get; set; }

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<SlotEnum> SlotList { get; set; }

		[JsonProperty]
		public RecruitOption Option { get; set; }
	}
}
