/*
 * Tutorial step that dispatches EnableAttendanceCheckCall at once when parsed, without using
 * Delay.
 */
namespace ClientMV
{
	public class EnableAttendanceCheck : TutorialActivityBase
	{
		public EnableAttendanceCheck()
		{
			Type = TutorialElementType.EnableAttendanceCheck;
		}

		public override void Parse()
		{
			new TutorialModule.EnableAttendanceCheckCall().Dispatch();
		}
	}
}
