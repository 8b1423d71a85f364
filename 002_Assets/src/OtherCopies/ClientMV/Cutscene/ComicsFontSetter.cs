/*
 * On its first Start, if the object's TextTranslator is enabled, rewrites the sibling Text's
 * content and font for the current target language using the comic font rules. It then rescales
 * the font size relative to the English template.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 設定漫畫字型的 Component。
    /// 第一次 Start 時，會以目前的語系為目標修改文字的字型等資訊。
    /// </summary>
    public class ComicsFontSetter : MonoBehaviour
    {
        private void Start()
        {
            var text = gameObject.GetComponent<Text>();

            // TextTranslator 的 OnEnable 之前訂的，要自己保證在 TextTranslator 轉換完後進行。
            // 放在資料庫中的遊戲文案播劇情時會需要。
            if (gameObject.GetComponent<TextTranslator>().enabled)
            {
                var region = LocalizationDataRepository.TargetLanguage;
                // The string is fixed for the comic purpose and the target region before the font
                // itself is swapped below.
                FontManager.CheckDefaultFont(text).text = FontManager.Fix(text.text, FontPurpose.Comics, region);
                var defaultSetting = SpeechBubble.FontSetting.GetTemplate(Language.English);
                var targetSetting = SpeechBubble.FontSetting.GetTemplate(region);

                text.font = FontManager.FindFont(targetSetting.FontEnum, region);
                text.fontStyle = targetSetting.FontStyle;
                // The size scales by the ratio of the target template size to the English one. For
                // example, a 20-point text with target 36 and English 24 becomes 20*36/24 = 30,
                // and any fraction is truncated by the int cast.
                text.fontSize = (int)(text.fontSize * targetSetting.FontSize / defaultSetting.FontSize);
                text.lineSpacing = targetSetting.LineSpacing;
            }
        }
    }
}
