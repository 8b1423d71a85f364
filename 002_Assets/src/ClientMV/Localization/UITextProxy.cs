/*
 * A UI Text whose text setter first lets the textChanging handler replace the incoming string. The
 * string is then stored after FontManager.Fix with the FontEnum that matches the current font's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Localization
{
    [AddComponentMenu("Localization/UI Text Proxy")]
    [DisallowMultipleComponent]
    public class UITextProxy : Text
    {
        public delegate string StringChanging(string newText);
        event StringChanging textChanging;
        public StringChanging TextChanging { get { return textChanging; } }

        public override string text
        {
            get
            {
                return base.text;
            }
            set
            {
                // With several handlers subscribed, only the last handler's return value is used.
                if (textChanging != null)
                    value = textChanging(value);
                base.text = FontManager.Fix(value, FontManager.FindFontEnum(font.name));
            }
        }
    }
}
