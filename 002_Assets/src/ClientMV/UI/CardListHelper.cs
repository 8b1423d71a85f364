using System;
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Data;

namespace ClientMV.UI
{
	/// <summary>
	/// 카드 목록 화면(도감, 덱 편집)이 함께 쓰는 도움 함수
	/// </summary>
	public static class CardListHelper
	{
		/// <summary> 정렬 버튼에 쓰는 정렬 기준의 이름 (Text/DeckEditor/SortType/*) </summary>
		public static string GetSortText(SortType sortType)
		{
			// Upradeable 의 키는 Upgradable 입니다 (CardSortHelper.GetSortText)
			return DB.LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/" + (sortType == SortType.Upradeable ? "Upgradable" : sortType.ToString()));
		}

		/// <summary> 정렬 기준(과 그다음 기준들)으로 카드 목록을 정렬합니다 (CardSortHelper) </summary>
		public static void SortCardList<T>(List<T> list, SortType sortType, Func<T, CardData> getCardData, bool useLevel)
		{
			ClientMV.DeckEditor.CardSortHelper.SortCardList(list, sortType, item => getCardData(item), useLevel);
		}

		/// <summary>
		/// 필터(FilterData)에 맞지 않는 카드를 목록에서 뺍니다. 각 값은 필터 창의 토글 하나가 한 비트입니다:
		/// 비용, 등급, 카드 종류, 능력 태그(AbilityTag 순서), 시즌(덱 에디터의 시즌 목록 순서), 보유 카드의 레벨(없는 카드는 1, 정렬과 같이).
		/// 이름은 실제 이름에 들어 있는 글자로 찾습니다.
		/// </summary>
		public static void FilterCardList<T>(ref List<T> list, FilterData filterData, Func<T, CardData> getCardData)
		{
			if (filterData == null || !filterData.UseFilter)
			{
				return;
			}

			List<string> seasonList = null;
			var seasonListQuery = new ClientMV.DeckEditor.DeckEditorSceneModule.GetSeasonList();
			if (seasonListQuery.Query())
			{
				seasonList = seasonListQuery.SeasonList;
			}

			var abilityTags = (AbilityTag[])Enum.GetValues(typeof(AbilityTag));
			var cardModule = Melvezo.GameSystem.FindModule<CardModule>();
			list = list.FindAll(item =>
			{
				CardData cardData = getCardData(item);
				if (!string.IsNullOrEmpty(filterData.CardName))
				{
					// TranslateText 는 번역이 없으면 빈 문자열을 줍니다
					string realName = DB.LocalizationDataRepository.TranslateText(cardData.realNameKey);
					if (string.IsNullOrEmpty(realName))
						realName = cardData.realName ?? cardData.name;
					if (realName.IndexOf(filterData.CardName, StringComparison.OrdinalIgnoreCase) < 0)
						return false;
				}
				if (!HasBit(filterData.Cost, cardData.cost))
					return false;
				if (!HasBit(filterData.Rarity, (int)cardData.rarity))
					return false;
				if (!HasBit(filterData.CardType, (int)cardData.cardType))
					return false;
				if (!HasBit(filterData.Ability, Array.IndexOf(abilityTags, cardData.AbilityTag ?? AbilityTag.None)))
					return false;
				if (seasonList != null && !HasBit(filterData.Season, seasonList.IndexOf(cardData.season)))
					return false;
				var card = cardModule.GetCard(cardData.name);
				if (!HasBit(filterData.Level, card == null ? 1 : card.level))
					return false;
				return true;
			});
		}

		// filter 의 index 번째 비트(필터 창의 토글 하나)가 켜져 있는지
		private static bool HasBit(int filter, int index)
		{
			if (filter == int.MaxValue)
			{
				return true;
			}
			return index >= 0 && index < 31 && (filter & (1 << index)) != 0;
		}
	}
}
