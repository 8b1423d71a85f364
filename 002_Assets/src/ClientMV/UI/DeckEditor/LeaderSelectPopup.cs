/*
 * Opens a popup that lists leaders to choose from. Initialize copies the current leader name into
 * LeaderScrollItem's static field before filling the scroll list, so each row can mark itself, and
 * then opens the popup. A background tap or the cancel button closes it with a cancel sound. A row
 * click closes it through that row's OnSelect callback.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.DeckEditor;
using ClientMV.Data;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
	public class LeaderSelectPopup : BasePopup
	{
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;

		[SceneObject("./ScrollRect")]
		private MVScrollRect scrollRect;

		[SceneObject("./CancelButton")]
		private Button cancelButton;

		private string currentLeaderName;

		protected override void Awake()
		{
			base.Awake();

			bgTrigger.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel);
				Close();
			});

			cancelButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel);
				Close();
			});
		}

		public void Initialize(DeckType deckType, string currentLeaderName, List<ClientMV.Data.LeaderData> leaderDataList)
		{
			this.currentLeaderName = currentLeaderName; 
			LeaderScrollItem.currentLeaderName = currentLeaderName;

			//Scroll UI
			scrollRect.SetData(
				leaderDataList.Select(data =>
				{
					LeaderScrollItemData scrollData = new LeaderScrollItemData();
					scrollData.DeckType = deckType;
					scrollData.LeaderData = data;
					scrollData.OnSelect = () =>
					{
						Close();
					};
					return scrollData;
				}).ToList(),
				leaderDataList.FindIndex(leaderData => leaderData.Name == this.currentLeaderName)
			);

			Open();
		}
	}
}
