/*
 * Shows a leader card in detail view with its name, a description and a glow image. OnInitialize
 * binds the character, background and glow children, and Set runs CardViewLayout.Set for sprites
 * and view data before filling both texts. FxRoot and FxPrefab are never bound here, so AddFx
 * returns -1 for each Fx in the view data.
 */
using UnityEngine;
using UnityEngine.UI;

using Melvezo;
using ClientMV.Data;
using ClientMV.AssetBundle;
using ClientMV.Localization;


using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// 대장카드 레이아웃
	/// </summary>
	public class CardViewLeaderDetailLayout : CardViewLayout
	{
		[Melvezo.SceneObject("./NameText")]
		private Text characterNameText;

		[Melvezo.SceneObject("./DescriptionText")]
		private Text descriptionText;
		
		public override CardViewType ViewType
		{
			get { return CardViewType.Leader; }
		}

		protected override void OnInitialize()
		{
			SceneObject<Image>("Character", out this.CharacterImage);
			SceneObject<ResizableImage>("Character", out this.CharacterResize);
			SceneObject<Image>("Background", out this.BackgroundImage);
			SceneObject<ResizableImage>("Background", out this.BackgroundResize);
			SceneObject<Image>("Glow", out this.GlowImage);
		}

		public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
		{
			base.Set(data, level, 0);

			var leaderData = LeaderDataRepository.Find(data.name);
			SetTranslate(characterNameText, data.currentAliasKey);

			// The description stays disabled while it is rewritten and is enabled again at the
			// end.
			descriptionText.enabled = false;

			if (LocalizationDataRepository.Contains(leaderData.DescKey))
			{
				var triggerFormatValue = LeaderDataRepository.GetLeaderTriggerValue(data.name).ToArray();
				SetTranslate(descriptionText, leaderData.DescKey, triggerFormatValue);

				if (!TriggerDataRepository.IsImplemented(data.name))
				{
					descriptionText.text += " (미구현)";
				}
			}
			else
			{
				// Without a localized entry, the text is cleared and the translator is given an
				// empty key.
				FontManager.CheckDefaultFont(descriptionText).text = string.Empty;
				SetTranslate(descriptionText, string.Empty, null);
			}

			descriptionText.enabled = true;
		}
	}
}
