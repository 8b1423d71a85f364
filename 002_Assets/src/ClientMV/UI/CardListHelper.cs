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
	}
}
