/*
 * Tutorial step that sets input blocking to IsBlock and then dispatches ProgressCall straight
 * away, without using Delay.
 */
using Newtonsoft.Json;

namespace ClientMV
{
	public class SetInputBlock : TutorialActivityBase
	{
		[JsonProperty]
		public bool IsBlock;

		public SetInputBlock()
		{
			Type = TutorialElementType.SetInputBlock;
		}

		public override void Parse()
		{
			new TutorialModule.InputBlockCall { IsBlock = IsBlock }.Dispatch();

			new TutorialModule.ProgressCall().Dispatch();
		}
	}
}
