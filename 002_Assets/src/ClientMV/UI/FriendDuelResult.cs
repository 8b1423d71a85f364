/*
 * Result panel for a friend duel. It is hidden on Awake, and Init shows both player names, the
 * play time as minutes:seconds and a sentence saying who won or lost. Its button switches the
 * state to the main menu.
 */
using UnityEngine;
using Melvezo;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClientMV.Localization;

namespace ClientMV.UI
{
	public class FriendDuelResult : UIBehaviour
	{
		[SceneObject("./MyPlayerName/PlayerName")]
		Text myName;

		[SceneObject("./OtherPlayerName/PlayerName")]
		Text otherName;

		[SceneObject("./PlayTime/Text")]
		Text playTime;

		[SceneObject("./ResultDescrition")]
		Text description;

		[SceneObject("./GotoMainMenuButton")]
		Button gotoMainMenu;

		protected override void Awake()
		{
			base.Awake();

			gotoMainMenu.onClick.AddListener(() =>
			{
				new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
			});

			gameObject.SetActive(false);
		}

		public void Init(bool win, string myName, string otherName, float playTime)
		{
			gameObject.SetActive(true);

			this.myName.CheckDefaultFont().text = myName;
			this.otherName.CheckDefaultFont().text = otherName;
			// The play time is cut to whole seconds, so 125.7 gives "PLAY TIME 02:05".
			this.playTime.CheckDefaultFont().text = string.Format("PLAY TIME {0:00}:{1:00}", (int)playTime / 60, (int)playTime % 60);

			var winOrLose = win ? "won" : "lose";

			description.CheckDefaultFont().text = string.Format("{0} {1} the match against {2}", myName, winOrLose, otherName);
		}
	}
}
