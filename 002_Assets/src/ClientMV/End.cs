/*
 * Tutorial step type End; its Parse performs no action.
 */
namespace ClientMV
{
	public class End : TutorialActivityBase
	{
		public End()
		{
			Type = TutorialElementType.End;
		}

		public override void Parse()
		{
		}
	}
}
