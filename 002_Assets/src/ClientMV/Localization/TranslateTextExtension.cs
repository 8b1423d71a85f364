using ClientMV.Data;

namespace ClientMV.Localization
{
    /// <summary>
    /// 문자열 키를 현재 언어로 번역합니다 (key.TranslateText()).
    /// </summary>
    public static class TranslateTextExtension
    {
        public static string TranslateText(this string key)
        {
            return DB.LocalizationDataRepository.TranslateText(key);
        }
    }
}
