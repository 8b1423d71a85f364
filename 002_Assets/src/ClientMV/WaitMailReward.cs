/*
 * Tutorial step that dispatches WaitMailRewardCall at once when parsed, without using Delay.
 */
namespace ClientMV
{
	public class WaitMailReward : TutorialActivityBase
	{
		public WaitMailReward()
		{
			Type = TutorialElementType.WaitMailReward;
		}

		public override void Parse()
		{
			new TutorialModule.WaitMailRewardCall().Dispatch();
		}
	}
}
