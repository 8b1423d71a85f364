/*
 * Tutorial step that creates a duel at once from the AI practice tutorial ID in
 * JoinBattleLineModule; Delay is not used.
 */
using ClientMV.DuelScene;
using IxmeZa;

namespace ClientMV
{
	public class StartAIPracticeTutorial : TutorialActivityBase
	{
		public StartAIPracticeTutorial()
		{
			Type = TutorialElementType.StartAIPracticeTutorial;
		}

		public override void Parse()
		{
			DuelFactory.CreateDuel(JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID);
		}
	}
}
