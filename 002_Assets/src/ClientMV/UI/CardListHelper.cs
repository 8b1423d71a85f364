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
			return DB.LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/" + sortType);
		}

		/// <summary> 정렬 기준(과 그다음 기준들)으로 카드 목록을 정렬합니다 (CardSortHelper) </summary>
		public static void SortCardList<T>(List<T> list, SortType sortType, Func<T, CardData> getCardData, bool useLevel)
		{
			ClientMV.DeckEditor.CardSortHelper.SortCardList(list, sortType, item => getCardData(item), useLevel);
		}

		/// <summary>
		/// 필터(FilterData)에 맞는 카드만 남깁니다. 각 항목은 필터 창의 토글 비트(1 << 값)이고, 카드 데이터가 가진 이름, 비용, 등급, 카드 종류로 거릅니다
		/// (레벨은 유저 카드의 것이라 카드 데이터에 없습니다).
		/// </summary>
		public static void FilterCardList<T>(ref List<T> list, FilterData filterData, Func<T, CardData> getCardData)
		{
			list = list.FindAll(item =>
			{
				var cardData = getCardData(item);
				if (string.IsNullOrEmpty(filterData.CardName) == false
					&& cardData.name.IndexOf(filterData.CardName, StringComparison.OrdinalIgnoreCase) < 0
					&& (cardData.currentAlias ?? string.Empty).IndexOf(filterData.CardName, StringComparison.OrdinalIgnoreCase) < 0)
					return false;
				return HasBit(filterData.Cost, cardData.cost)
					&& HasBit(filterData.Rarity, (int)cardData.rarity)
					&& HasBit(filterData.CardType, (int)cardData.cardType);
			});
		}

		static bool HasBit(int filter, int value)
		{
			return value < 0 || value > 30 || (filter & (1 << value)) != 0;
		}
	}
}
