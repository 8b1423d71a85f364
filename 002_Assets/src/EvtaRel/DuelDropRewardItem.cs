namespace EvtaRel
{
	// 대전 드롭 보상 하나 (DuelDropRewardRow.rewards 에 희귀도별 목록으로 담김)
	public class DuelDropRewardItem
	{
		public DuelDropType DropType;
		public int Gold;
		public int Exp;
	}
}
