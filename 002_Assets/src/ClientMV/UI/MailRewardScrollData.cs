/*
 * One scroll row's rewards; MailRewardPopup fills each with at most three.
 */
using System.Collections.Generic;

namespace ClientMV.UI
{
	public class MailRewardScrollData : IScrollItemData
	{
		public List<MailRewardData> RewardDataList = new List<MailRewardData>(3);
	}
}
