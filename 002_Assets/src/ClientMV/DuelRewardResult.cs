using System.Collections.Generic;
using ClientMV.UI;

namespace ClientMV
{
	/// <summary>
	/// 대전이 끝나고 받는 보상(RewardModule 이 만들고 결과 화면이 보여줍니다). 보상 묶음마다 메일 보상 목록이 하나씩입니다.
	/// </summary>
	public class DuelRewardResult
	{
		public List<IEnumerable<MailRewardData>> Rewards = new List<IEnumerable<MailRewardData>>();
		public List<IEnumerable<MailRewardData>> DropRewards = new List<IEnumerable<MailRewardData>>();
	}
}
