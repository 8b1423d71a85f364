using ClientMV.Data;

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
	}
}
