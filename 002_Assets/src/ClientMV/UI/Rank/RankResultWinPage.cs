/*
 * Fills the win screen of a ranked duel with the title, play time and both player names. It then
 * hands the same data to a RankStateContainer, which shows the rank text and animates the score
 * gauge.
 */
using EvtaRel;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Rank
{
	public class RankResultWinPage : MVUIPartBehaviour
	{
		#region Field

		[TitleAttribute("Duel", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text titleText;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text playTimeText;
		[TitleAttribute("My Player", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text myPlayerNameText;
		[TitleAttribute("Opponent Player", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text opponentPlayerNameText;
		[TitleAttribute("Rank", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		RankStateContainer rankStateContainer;

		[TitleAttribute("Button", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		public Button goToMenuButton;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		public Button nextDuelButton;

		#endregion

		public void Init(RankResultUIData uiData)
		{
			titleText.text = uiData.TitleText;
			// Same unpadded minutes:seconds format as the lose page.
			playTimeText.text = string.Format("PLAY TIME {0}:{1}", uiData.PlayTime.Minutes, uiData.PlayTime.Seconds);
			myPlayerNameText.text = uiData.MyName;
			opponentPlayerNameText.text = uiData.OpponentName;
			// Passing true selects the win or streak wording. Init must come before PlayGauge,
			// which reads the uiData and isWin stored here.
			rankStateContainer.Init(uiData, true);
			rankStateContainer.PlayGauge();
		}
	}
}
