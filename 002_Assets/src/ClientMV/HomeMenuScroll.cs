/*
 * Tutorial step that dispatches ScrollHomeMenuCall at once with the Target string, ignoring Delay.
 */
using Newtonsoft.Json;

namespace ClientMV
{
	public class HomeMenuScroll : TutorialActivityBase
	{
		[JsonProperty]
		public string Target;

		public HomeMenuScroll()
		{
			Type = TutorialElementType.HomeMenuScroll;
		}

		public override void Parse()
		{
			new TutorialModule.ScrollHomeMenuCall { Target = Target }.Dispatch();
		}
	}
}
