/*
 * Sets a tab button's label and divider line. A label with a non-empty translation is bound
 * through the text translator as a key; otherwise it is shown as written. The child "Line" is
 * hidden when isHideLine is true.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.Tab
{
    public class TabToggle : MVUIPartBehaviour
    {
        public void Set(string label, bool isHideLine = false)
        {
            var text = this.transform.FindChildByName<Text>("Text");
            var translated = Data.DB.LocalizationDataRepository.TranslateText(label);
            if (translated.Length > 0)
            {
                TextTranslatorEx.SetTextTranslator(text, label, new object[0]);
            }
            else
            {
                FontManager.CheckDefaultFont(text).text = label;
            }

            var line = this.transform.FindChildByName<Image>("Line");
            line.SetActive(!isHideLine);
        }
    }
}
