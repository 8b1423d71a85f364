/*
 * Static helpers shared by tutorial steps and prerequisite checks. ParseHighlightTarget turns a
 * special highlight target into GameObject hierarchy paths by dispatching UI messages and running
 * queries against the deck editor, leader list, stage select and shop screens. ParseStringColor
 * wraps parenthesized and bracketed text in rich-text color tags. The other public methods answer
 * prerequisite questions about cleared stages or tutorials, a player pref value, owned cards,
 * money, level and deck contents by asking game modules. Queries share one pattern: fill in the
 * query object, call Query(), and read its result only when that returns true.
 */
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.UI.DeckEditor;
using static ClientMV.UI.DeckEditor.BinderContainer;
using static ClientMV.UI.DeckEditor.CardAddToDeckPopup;
using static ClientMV.UI.DeckEditor.DeckContainer;
using static ClientMV.UI.DeckEditor.DeckEditorMessage;
using ClientMV.UI.Shop;
using System;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using ClientMV.Worldmap;

namespace ClientMV
{
	static class TutorialHelper
	{
		/// <summary>
		/// Both out paths start empty, and any case that finds nothing leaves them empty. It
		/// returns false only for SelectFirstDeck when deck index 0 is already current, and for
		/// LatestCampaignStageSelect while the tutorial module is auto-starting. Every other case
		/// returns true, even when its lookup fails. ClickAnywhere and DailyQuestSelect produce no
		/// path.
		/// </summary>
		public static bool ParseHighlightTarget(
			Highlight.SpecialTargets specialTarget,
			string target,
			string specialValue,
			out string targetPath,
			out string secondTargetPath)
		{
			targetPath = string.Empty;
			secondTargetPath = string.Empty;

			switch(specialTarget)
			{
			case Highlight.SpecialTargets.ClickAnywhere:
				// 별다른 리프레젠테이션 없이 여기서 멈춤
				break;
			case Highlight.SpecialTargets.FindCardInDeckEditor:
			{
				// 바인더 아이템을 서칭해서 해당 바인더로 넘어감
				new GoToBinderItem { FindCardName = target }.Dispatch();

				// Binder에 있는 카드 슬롯을 찾아서 GameObject 경로를 얻음
				var findCard = new GetBinderCardSlot { CardName = target };
				if(findCard.Query())
				{
					// Appends the Card child to the found slot's full hierarchy name.
					targetPath = findCard.BinderCardSlot.transform.GetFullName() + "/Card";
				}
				// 없으면 찾지 않음
				break;
			}
			case Highlight.SpecialTargets.FindCardInDeckList:
			{
				// 덱 리스트에 있는 카드 슬롯을 찾아서 정보를 얻음
				var findCard = new GetDeckListCardSlot { CardName = target };
				if(findCard.Query())
				{
					// The popup path comes from the slot index: 0 gives DeckCardSelectSlot and 3
					// gives DeckCardSelectSlot (3). The deck list slot's own path becomes the
					// second target.
					string suffix = findCard.DeckCardSlot.SlotIndex == 0 ?
						string.Empty : " (" + findCard.DeckCardSlot.SlotIndex + ")";
					targetPath = "CardAddToDeckPopup/Frame/DeckSlotList/DeckCardSelectSlot" + suffix;
					secondTargetPath = findCard.DeckCardSlot.transform.GetFullName();

					// 찾은 카드는 더 이상 빛나지 않게
					new StopGlowCall { Index = findCard.DeckCardSlot.SlotIndex }.Dispatch();
				}
				else
				{
					// With no matching card, both whole lists are highlighted instead.
					targetPath = "CardAddToDeckPopup/Frame/DeckSlotList";
					secondTargetPath = "DeckContainer/DeckCardList";
				}
				break;
			}
			case Highlight.SpecialTargets.FindLeaderInLeaderList:
			{
				// 리더 슬롯을 찾아서 정보를 얻음
				var findLeader = new GetLeaderListLeaderSlot { LeaderName = target };
				if(findLeader.Query())
				{
					// The leader's Index is used as the child name under Content, so Index 2 gives
					// .../Content/2.
					targetPath = "LeaderSelectPopup/Frame/ScrollRect/Viewport/Content/" +
								 findLeader.Index;
				}
				// 없으면 찾지 않음
				break;
			}
			case Highlight.SpecialTargets.SpecialMissionStageSelect:
			{
				// Target must hold a decimal stage number, and int.Parse throws on anything else.
				// The page switch is dispatched before the stage lookup, so the lookup comes after
				// the page has moved to that stage.
				int actualStageNumber = int.Parse(target);

				// 해당 스테이지로 넘어감 (애니메이션 없이)
				new SpecialMissionMessage.ChangePage
				{
					StageNumber = actualStageNumber,
					IsImmediate = true,
				}.Dispatch();

				// 해당 스테이지 객체를 찾아서 경로 리턴
				var findStage = new SpecialMissionMessage.FindStageObjectQuery { StageNumber = actualStageNumber };
				if (findStage.Query())
				{
					targetPath = findStage.FoundGameObject.transform.GetFullName();
				}
				else
				{
					Debug.LogError("데이터가 이상합니다: " + target + " 를 확인해주세요");
				}
				break;
			}
			case Highlight.SpecialTargets.CampaignStageSelect:
			{
				// Target is a campaign timeline number, and StoryModeConverter maps it to the
				// stage number used by the world map query. Unlike the special mission case, no
				// page change is dispatched first.
				int timelineNumber = int.Parse(target);
				int actualStageNumber = StoryModeConverter.GetStageModeIndex(
					StoryModeConverter.StageMode.Campaign, timelineNumber);

				// 해당 스테이지 객체를 찾아서 경로 리턴
				var findStage =
					new ClientMV.Worldmap.WorldmapMainModule.FindStageObjectQuery
					{
						StageNumber = actualStageNumber
					};

				if(findStage.Query())
				{
					targetPath = findStage.FoundGameObject.transform.GetFullName();
				}
				else
				{
					Debug.LogError("데이터가 이상합니다: " + target + " 를 확인해주세요");
				}
				break;
			}
			case Highlight.SpecialTargets.DailyQuestSelect:
				// 의미 없는 특수 타겟
				break;
			case Highlight.SpecialTargets.SelectFirstDeck:
				// When deck index 0 is already current, nothing is highlighted and false is
				// returned; otherwise Target is used unchanged as the path.
				if(GameSystem.FindModule<DeckModule>().CurrentDeckIndex == 0)
				{
					return false;
				}
				targetPath = target;
				break;
			case Highlight.SpecialTargets.LatestCampaignStageSelect:
			{
				var tutorialModule = GameSystem.FindModule<TutorialModule>();
				if(tutorialModule.IsAutoStarting)
				{
					return false;
				}
				var campaignStage = DB.CampaignStageDataManager;
				// Progress is loaded before asking for the succeeding stage ID, so the ID follows
				// the loaded campaign progress.
				campaignStage.LoadProgress();
				int stageNumber = campaignStage.GetSucceedingStageID();
				var findStageQuery = new ClientMV.Worldmap.WorldmapMainModule
					.FindStageObjectQuery
				{
					StageNumber = stageNumber
				};
				// 해당 스테이지 객체를 찾아서 경로 리턴
				if(findStageQuery.Query())
				{
					targetPath = findStageQuery.FoundGameObject.transform.GetFullName();
				}
				else
				{
					Debug.LogError("데이터가 이상합니다: " + targetPath + " 를 확인해주세요");
				}
				break;
			}
			case Highlight.SpecialTargets.FindShopItem:
			{
				var findShopItem = new ShopUI.FindShopItemPathByName()
				{
					Name = target
				};
				// The shop query supplies the full path itself, and when no item matches Name the
				// path stays empty.
				if(findShopItem.Query())
				{
					targetPath = findShopItem.Path;
				}
				break;
			}
			default:
				throw new ArgumentOutOfRangeException("specialTarget", specialTarget, null);
			}
			return true;
		}

		/// <summary>
		/// Colors card names written as (name) with CARD_COLOR and button names written as [name]
		/// with BUTTON_COLOR, dropping the brackets. For example, "Use (Sword) then [OK]" splits on
		/// '(' into "Use " and "Sword) then [OK]". The second piece holds ')', so it becomes
		/// "&lt;color=...&gt;Sword&lt;/color&gt; then [OK]", and the '[' pass then wraps OK the
		/// same way. Every '(' is removed by the split even when no ')' follows, and every ')' in a
		/// piece becomes a closing tag. Null or empty text is returned unchanged.
		/// </summary>
		public static string ParseStringColor(string text)
		{
			if(string.IsNullOrEmpty(text))
				return text;

			// 카드 이름 칠하기
			string colorCoded1 = string.Empty;
			string[] words1 = text.Split('(');
			foreach(string word in words1)
			{
				if(word.Contains(")"))
				{
					colorCoded1 += "<color=" + TutorialConstants.CARD_COLOR + ">";
					colorCoded1 += word.Replace(")", "</color>");
				}
				else
				{
					colorCoded1 += word;
				}
			}

			// 버튼 이름 칠하기
			string colorCoded2 = string.Empty;
			string[] words2 = colorCoded1.Split('[');
			foreach(string word in words2)
			{
				if(word.Contains("]"))
				{
					colorCoded2 += "<color=" + TutorialConstants.BUTTON_COLOR + ">";
					colorCoded2 += word.Replace("]", "</color>");
				}
				else
				{
					colorCoded2 += word;
				}
			}

			return colorCoded2;
		}

		/// <summary>
		/// A stage counts as cleared when its number is at or below LastID, the highest finished
		/// Normal campaign stage. With LastID 5, stage 5 is cleared and stage 6 is not. Cleared and
		/// NotCleared each return true when they match that state. If the query fails, or cleared
		/// has any other value, the result is false.
		/// </summary>
		public static bool CampaignCleared(Prerequisite.Cleared cleared, int stageNumber)
		{
			var queryCampaignCleared = new StoryHistoryModule.GetMaxFinishedQuery(
				DuelType.CampaignStage,
				StageDifficulty.Normal);

			if(queryCampaignCleared.Query())
			{
				bool isStageCleared = (stageNumber <= queryCampaignCleared.LastID);

				if(cleared == Prerequisite.Cleared.Cleared && isStageCleared)
					return true;
				if(cleared == Prerequisite.Cleared.NotCleared && !isStageCleared)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the same comparison against finished Normal Blitz PVE stages. When the query fails,
		/// nothing counts as cleared: NotCleared returns true and Cleared returns false.
		/// </summary>
		public static bool BlitzCleared(Prerequisite.Cleared cleared, int stageNumber)
		{
			var queryCampaignCleared = new StoryHistoryModule.GetMaxFinishedQuery(
				DuelType.BlitzPVE,
				StageDifficulty.Normal);

			if(queryCampaignCleared.Query())
			{
				bool isStageCleared = (stageNumber <= queryCampaignCleared.LastID);

				if(cleared == Prerequisite.Cleared.Cleared && isStageCleared)
					return true;
				if(cleared == Prerequisite.Cleared.NotCleared && !isStageCleared)
					return true;
			}
			else
			{
				if(cleared == Prerequisite.Cleared.Cleared)
					return false;
				if(cleared == Prerequisite.Cleared.NotCleared)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Keys are split on both commas and spaces with empty entries removed, so "a, b" gives a
		/// and b. Results are OR-ed: Cleared is true if any key is cleared, and NotCleared is true
		/// if any key is not. An empty key list returns false, and a null string throws at Split.
		/// </summary>
		public static bool TutorialCleared(Prerequisite.Cleared cleared, string tutorialKeys)
		{
			bool rtn = false;
			foreach(string tutorialKey in tutorialKeys.Split(", ".ToCharArray(),
				StringSplitOptions.RemoveEmptyEntries))
			{
				bool isTutorialCleared =
					DB.TutorialDataRepository.Cleared(tutorialKey);

				if(cleared == Prerequisite.Cleared.Cleared)
					rtn |= isTutorialCleared;
				if(cleared == Prerequisite.Cleared.NotCleared)
					rtn |= !isTutorialCleared;
			}
			return rtn;
		}

		/// <summary>
		/// True only when the prefs module exists, reports ready, and the stored string for key
		/// equals value exactly; otherwise false.
		/// </summary>
		public static bool CheckPlayerPrefs(string key, string value)
		{
			var playerPrefs = GameSystem.FindModule<PlayerPrefsModule>();
			if(playerPrefs != null && playerPrefs.PlayerPrefsReady())
			{
				string outValue = playerPrefs.GetString(key);
				if(outValue == value)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Card checks ownership by name. Gem, Gold and Level parse what as an int, which throws on
		/// non-numeric text. Any other target throws ArgumentOutOfRangeException.
		/// </summary>
		public static bool PlayerHas(
			Prerequisite.Has has, Prerequisite.HasTarget target, string what)
		{
			switch(target)
			{
			case Prerequisite.HasTarget.Card:
				return CheckCard(has, what);
			case Prerequisite.HasTarget.Gem:
				return CheckMoney(has, MoneyType.Gem.RawValue, int.Parse(what));
			case Prerequisite.HasTarget.Gold:
				return CheckMoney(has, MoneyType.Gold.RawValue, int.Parse(what));
			case Prerequisite.HasTarget.Level:
				return CheckLevel(has, int.Parse(what));
			default:
				throw new ArgumentOutOfRangeException("target", target, null);
			}
		}

		/// <summary>
		/// Tests the card name against the currently selected deck.
		/// </summary>
		public static bool DeckHas(Prerequisite.Has has, string what)
		{
			return CheckDeck(has, what);
		}

		/// <summary>
		/// Tests the card name against the deck from GetBlitzDeckInfo.
		/// </summary>
		public static bool BlitzDeckHas(Prerequisite.Has has, string what)
		{
			return CheckBlitzDeck(has, what);
		}

		/// <summary>
		/// A non-null result from GetCard counts as owning the card. Any Has value other than Has
		/// or DoesNotHave returns false.
		/// </summary>
		private static bool CheckCard(Prerequisite.Has has, string cardName)
		{
			var cardModule = GameSystem.FindModule<CardModule>();
			var cardInfo = cardModule.GetCard(cardName);

			if(has == Prerequisite.Has.Has && cardInfo != null)
			{
				return true;
			}
			if(has == Prerequisite.Has.DoesNotHave && cardInfo == null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Matches cardName against the current deck's card names with exact string equality, so
		/// the number of copies does not matter.
		/// </summary>
		private static bool CheckDeck(Prerequisite.Has has, string cardName)
		{
			var deckModule = GameSystem.FindModule<DeckModule>();
			var deckInfo = deckModule.CurrentDeckInfo;
			var deckCardInfo = deckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList();

			if(has == Prerequisite.Has.Has && deckCardInfo.Contains(cardName))
			{
				return true;
			}
			if(has == Prerequisite.Has.DoesNotHave && !deckCardInfo.Contains(cardName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same test as CheckDeck, run on the Blitz deck instead of the current deck.
		/// </summary>
		private static bool CheckBlitzDeck(Prerequisite.Has has, string cardName)
		{
			var deckModule = GameSystem.FindModule<DeckModule>();
			var deckInfo = deckModule.GetBlitzDeckInfo();
			var deckCardInfo = deckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList();

			if(has == Prerequisite.Has.Has && deckCardInfo.Contains(cardName))
			{
				return true;
			}
			if(has == Prerequisite.Has.DoesNotHave && !deckCardInfo.Contains(cardName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Has means the balance is at least value, and DoesNotHave means it is below. With value
		/// 100 and a balance of 100, Has is true and DoesNotHave is false. A failed money query
		/// makes both false.
		/// </summary>
		private static bool CheckMoney(
			Prerequisite.Has has, string moneyType, int value)
		{
			var findMoney = new MoneyModule.GetMoneyQuery(moneyType);
			if(findMoney.Query())
			{
				if(has == Prerequisite.Has.Has && value <= findMoney.Money)
				{
					return true;
				}
				if(has == Prerequisite.Has.DoesNotHave && value > findMoney.Money)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With no level module, both answers are false. Has tests Level &gt;= level, and every
		/// other value falls to the else branch and tests Level &lt; level. At player level 10 with
		/// level 10, Has is true and DoesNotHave is false.
		/// </summary>
		private static bool CheckLevel(Prerequisite.Has has, int level)
		{
			var userLevelData = GameSystem.FindModule<UserLevelDataModule>();
			if(userLevelData == null)
			{
				return false;
			}

			if(has == Prerequisite.Has.Has)
			{
				return userLevelData.Level >= level;
			}
			else
			{
				return userLevelData.Level < level;
			}
		}
	}
}
