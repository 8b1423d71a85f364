/*
 * Tutorial step that blocks input, highlights a UI object and shows a translated message with it.
 * Parse takes the target's hierarchy path either straight from Target or, for most special
 * targets, from TutorialHelper.ParseHighlightTarget at run time. It then queues a HighlightCall
 * and a MessageCall with the same Delay. The message also waits an extra FocusMoveDuration beyond
 * that Delay. Its text comes from the Localizable key, which GetLocalizableTexts also returns.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.UI.DeckEditor;
using static ClientMV.UI.DeckEditor.BinderContainer;
using static ClientMV.UI.DeckEditor.CardAddToDeckPopup;
using static ClientMV.UI.DeckEditor.DeckContainer;
using static ClientMV.UI.DeckEditor.DeckEditorMessage;
using ClientMV.UI.Shop;
using ClientMV.Worldmap;
using static ClientMV.Worldmap.WorldmapMainModule;
using EvtaRel;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
	public class Highlight : TutorialActivityBase, ILocalizable
	{
		public enum SpecialTargets
		{
			ClickAnywhere,
			FindCardInDeckEditor,
			FindCardInDeckList,
			FindLeaderInLeaderList,
			SpecialMissionStageSelect,
			CampaignStageSelect,
			DailyQuestSelect,
			SelectFirstDeck,
			LatestCampaignStageSelect,
			FindShopItem,
		}

		[JsonIgnore]
		public GameObject TargetObject;

		[JsonProperty]
		public bool IsSpecialTarget;

		[JsonProperty]
		public SpecialTargets SpecialTarget;

		[JsonProperty]
		public string Target;

		[JsonProperty]
		public string SpecialValue;

		[JsonProperty]
		public string Msg;

		[JsonProperty]
		public float PositionY;

		[JsonProperty]
		public LocalizableText Localizable = new LocalizableText(
			TutorialConstants.TUTORIAL_PREFIX,
			TutorialConstants.DEFAULT_LANGUAGE);

		private float highlightDuration;

		public Highlight()
		{
			Type = TutorialElementType.Highlight;
		}

		public override void Parse()
		{
			// Input is blocked at once, before the delayed highlight and message calls are
			// dispatched.
			new TutorialModule.InputBlockCall { IsBlock = true }.Dispatch();
			highlightDuration = CutsceneDataRepository.PresentationData.FocusMoveDuration;

			// Only ClickAnywhere and DailyQuestSelect set this, and it becomes IsWaitInputBlock on
			// the highlight call.
			bool waitInputBlock = false;
			string targetPath = Target;
			string secondTargetPath = string.Empty;
			if(IsSpecialTarget)
			{
				switch(SpecialTarget)
				{
				case SpecialTargets.ClickAnywhere:
					waitInputBlock = true;
					break;
				case SpecialTargets.DailyQuestSelect:
					waitInputBlock = true;
					break;
				case SpecialTargets.FindCardInDeckEditor:
				case SpecialTargets.FindCardInDeckList:
				case SpecialTargets.FindLeaderInLeaderList:
				case SpecialTargets.SpecialMissionStageSelect:
				case SpecialTargets.CampaignStageSelect:
				case SpecialTargets.SelectFirstDeck:
				case SpecialTargets.LatestCampaignStageSelect:
				case SpecialTargets.FindShopItem:
					// The helper overwrites both paths, starting each at empty, so if it returns
					// false or finds nothing the highlight gets an empty Target.
					TutorialHelper.ParseHighlightTarget(
						SpecialTarget, Target, SpecialValue,
						out targetPath, out secondTargetPath);
					break;
				default:
					// An enum value outside the listed cases throws here.
					throw new System.ArgumentOutOfRangeException();
				}
			}

			new TutorialModule.HighlightCall
			{
				Target = targetPath,
				AdditionalTarget = secondTargetPath,
				IsWait = true,
				IsWaitInputBlock = waitInputBlock,
			}.DelayedDispatch(Delay);

			string message = LocalizationDataRepository.TranslateText(Localizable.LocalizeKey);
			new TutorialModule.MessageCall
			{
				Text = message,
				PositionY = PositionY,
				AdditionalDelay = highlightDuration,
			}.DelayedDispatch(Delay);
		}

		/// <summary>
		/// Returns a new single-entry list holding Localizable on every call.
		/// </summary>
		public List<LocalizableText> GetLocalizableTexts()
		{
			var localizableTexts = new List<LocalizableText>();
			localizableTexts.Add(Localizable);
			return localizableTexts;
		}
	}
}
