/*
 * An inspector button dispatches a test goal-cleared message named Test, with the entered comment
 * and a main-menu move.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Melvezo;
using ClientMV.Localization;

namespace ClientMV.UI.Modal
{
    public class AlertGoalPopupTest : MVUIPartBehaviour
	{
		public string Comment;
		public MVStateModule.State Move;

		[Button]
		void ClearGoal()
		{
			var msg = new AlertGoalModule.ClearGoal();
			msg.Name = "Test";
			msg.Comment = Comment;
			msg.Move = MVStateModule.State.MainMenu;
			msg.Dispatch();
		}
	}
}
