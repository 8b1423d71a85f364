using EvtaRel;
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace ClientMV.StageFactory
{
	/// <summary>
	/// 스테이지 시작 때 전장에 미리 나와 있는 캐릭터 (MissionInstructionData.CharactorData 의 한 항목).
	/// </summary>
	public class MissionCharacterData
	{
		[JsonProperty]
		public PlayerNo playerNo;

		[JsonProperty]
		public string Name { get; set; }

		[JsonProperty]
		public SlotEnum Slot { get; set; }
	}
}
