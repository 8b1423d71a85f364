/*
 * When the sibling TextTranslator is enabled, Start rewrites the Text's string through FontManager
 * for comics in the target language. It then applies that language's speech-bubble template: font,
 * style, line spacing, and a size scaled against the English template.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using ClientMV.Localization;

namespace ClientMV.Cutscene
{
    [RequireComponent(typeof(TextTranslator))]
    public class ComicsFontSetter : MonoBehaviour
    {
        private void Start()
        {
            Text text = gameObject.GetComponent<Text>();
            TextTranslator textTranslator = gameObject.GetComponent<TextTranslator>();

            if (textTranslator.enabled)
            {
                var lang = DB.LocalizationDataRepository.TargetLanguage;
                FontManager.CheckDefaultFont(text).text = FontManager.Fix(text.text, FontPurpose.Comics, lang);

                var textSetting = SpeechBubble.FontSetting.GetTemplate(Language.English);
                var def = SpeechBubble.FontSetting.GetTemplate(lang);

                text.font = FontManager.FindFont(def.FontEnum, lang);
                text.fontStyle = def.FontStyle;

                // Example: size 30 with a target template size of 24 and an English size of 20
                // becomes 30 * 24 / 20 = 36.
                text.fontSize = text.fontSize * def.FontSize / textSetting.FontSize;
                text.lineSpacing = def.LineSpacing;
            }
        }
    }
}
