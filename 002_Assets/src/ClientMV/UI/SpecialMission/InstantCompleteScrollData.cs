/*
 * One result round: its zero-based position and the rewards it granted, consumed by
 * InstantCompleteScrollItem.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using ClientMV.Data;
    using EvtaRel.Data;

    public class InstantCompleteScrollData : IScrollItemData
	{
        public int Index;
        public List<MailRewardData> RewardDataList { get; set; }
	}
}
