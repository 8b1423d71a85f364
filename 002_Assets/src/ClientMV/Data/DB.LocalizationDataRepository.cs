using ClientMV.Localization;

namespace ClientMV.Data
{
	public static partial class DB
	{
		public static LocalizationDataRepository LocalizationDataRepository { get; private set; }

		static partial void CreateLocalizationDataRepository()
		{
			LocalizationDataRepository = new LocalizationDataRepository();
			// 고른 언어(SelectLanguagePopup, 테스트 메뉴가 PlayerPrefs "TargetLanguage" 에 저장)를 다시 씁니다.
			LocalizationDataRepository.TargetLanguage = (Language)UnityEngine.PlayerPrefs.GetInt("TargetLanguage", (int)Language.English);
		}
	}
}
