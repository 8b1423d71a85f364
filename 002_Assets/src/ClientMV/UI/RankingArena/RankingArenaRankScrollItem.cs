/*
 * Shows one ArenaScrollData row in a ranking list and opens the opponent deck detail popup when
 * the row is tapped. The click listener reads the data stored by SetData, so SetData has to run
 * before any click. The player's own row gets the "MyRankingItem" state and a disabled button, so
 * only other players' decks can be opened.
 */
using ClientMV.DeckEditor;
using ClientMV.Localization;
using static ClientMV.UI.Modal.ModalModule;
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Protocol;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.RankingArena
{
	using static ClientMV.Data.DB;
	public class RankingArenaRankScrollItem : ScrollItem
	{
		[SceneObject("./")] private Button button;
		[SceneObject("./")] private StateSelector_V3 selector;

		[SceneObject("./Text_RankNumber")] private Text rankText;

		[SceneObject("./TierIcon")] private StateSelector_V3 tierSelector;

		[SceneObject("./CARD_Leader")] private CardView cardLeader;
		[SceneObject("./Text_UserName")] private Text userNameText;

		[SceneObject("./Text_GuildName")] private Text guildNameText;

		[SceneObject("./Text_GuildLevel")] private Text guildLevelText;

		[SceneObject("./Text_UserScore")] private TextTranslator scoreText;

		[SceneObject("./TitleGroup")]
		private GameObject titleGroup;

		[SceneObject("./UserTitleText")]
		private Text userTitleText;

		private ArenaScrollData data;

		public int Rank { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			button.onClick.AddListener(() =>
			{
				new OpenOpponentDeckDetailViewPopup
				{
					UserName = data.UserName,
					UserLevel = data.UserLevel,
					DeckType = data.DeckType,
					DeckInfo = data.DeckInfo,
				}.Dispatch();

				SoundModule.PlayUISound(UISound.Click, button.gameObject);
			});
		}

		public override void SetData(IScrollItemData scrollData)
		{
			// Callers must pass an ArenaScrollData, because the cast gives null for any other type
			// and every later line reads from data.
			data = scrollData as ArenaScrollData;

			selector.Set(data.IsMyRank ? "MyRankingItem" : "Default");
			button.interactable = !data.IsMyRank;

			tierSelector.Set(data.Icon);

			Rank = data.Rank;
			rankText.CheckDefaultFont().text = data.Rank.ToString();

			userNameText.CheckDefaultFont().text = data.UserName;

			guildNameText.SetActive(!data.GuildName.IsNullOrEmpty());
			guildNameText.CheckDefaultFont().text = data.GuildName;
			// A guild level of 5 shows "LV. 5". With no guild level the text is empty, and the
			// name text is hidden when GuildName is null or empty.
			guildLevelText.CheckDefaultFont().text = data.GuildLevel.HasValue ? string.Format("LV. {0}", data.GuildLevel.Value) : string.Empty;

			// The score is stored as a format argument first, so that the translated template
			// built on the next line includes it.
			scoreText.SetStringFormatArgs(data.Score);
			scoreText.ApplyTranslate();

			// If the leader card is not found, the card view is not updated and keeps whatever it
			// showed before.
			var cardData = CardDataRepository.GetCardData(data.DeckInfo.LeaderCard);
			if (cardData != null)
			{
				cardLeader.Set(cardData, 1, 0);
			}

			if (data.Title == null)
			{
				titleGroup.SetActive(false);
			}
			else
			{
				// The title goes through TitleDataRepository to get a display key, and that key is
				// then localized.
				var titleData = TitleDataRepository.Get(data.Title);
				var titleText = LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);

				titleGroup.SetActive(true);
				userTitleText.CheckDefaultFont().text = titleText;
			}
		}
	}
}
