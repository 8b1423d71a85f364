/*
 * Rewrites the Text or TextMesh on this GameObject with the localized string for a key.
 * ChangeToTranslated looks the key up in Data.DB.LocalizationDataRepository, first in English as a
 * fallback and then in the target language. It then adjusts a UI Text's font for that language,
 * fills {n} placeholders from stringFormatArgs and writes the result through an ITextAccessor.
 * Accessors hide which of the two component types is present. The TextTranslatorEx extensions
 * store per-language font data on a TextTranslator and switch localizationFontSetting on, so
 * ChangeToTranslated applies that stored data instead of a plain font swap.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Localization
{
    [AddComponentMenu("")]
    public abstract class TextTranslatorBase : TranslatorBase
    {
        /// <summary>
        /// When true, ChangeToTranslated applies the whole per-language TextData to a UI Text. When
        /// false, it only sets the font FontManager finds for the same FontEnum in the target
        /// language.
        /// </summary>
        [SerializeField]
        public bool localizationFontSetting = false;

        [SerializeField]
        private string[] stringFormatArgs = new string[0];

        protected static readonly Color ERROR_COLOR = new Color(1f, 0f, 1f);

        /// <summary>
        /// The Text setter passes the component through FontManager.CheckDefaultFont and writes to
        /// the Text that call returns, while the TextMesh accessor below writes directly.
        /// </summary>
        public static ITextAccessor CreateAccessor(Text text) => new TextAccessor<Text>(text,
            (c, v) => { FontManager.CheckDefaultFont(c).text = v; },
            c => c.text,
            (c, v) => { c.font = v; },
            c => c.font);

        public static ITextAccessor CreateAccessor(TextMesh textMesh) => new TextAccessor<TextMesh>(textMesh,
            (c, v) => { c.text = v; },
            c => c.text,
            (c, v) => { c.font = v; },
            c => c.font);

        /// <summary>
        /// Text is chosen when a GameObject carries both components, and null comes back when it
        /// has neither.
        /// </summary>
        public static ITextAccessor CreateAccessor(GameObject gobj)
        {
            var text = gobj.GetComponent<Text>();
            if (text != null)
                return CreateAccessor(text);

            var textMesh = gobj.GetComponent<TextMesh>();
            if (textMesh != null)
                return CreateAccessor(textMesh);

            return null;
        }

        /// <summary>
        /// Does the same lookup on this translator's own GameObject and builds a new accessor on
        /// every call, including each read or write of text.
        /// </summary>
        public ITextAccessor CreateAccessor()
        {
            var text = GetComponent<Text>();
            if (text != null)
                return CreateAccessor(text);

            var textMesh = GetComponent<TextMesh>();
            if (textMesh != null)
                return CreateAccessor(textMesh);

            return null;
        }

        public string text
        {
            get
            {
                var accessor = CreateAccessor();
                return accessor == null ? null : accessor.Value;
            }
            set
            {
                var accessor = CreateAccessor();
                if (accessor == null)
                    return;
                accessor.Value = value;
            }
        }

        public Language TargetLanguage
        {
            get
            {
                return Data.DB.LocalizationDataRepository == null ? Language.English : Data.DB.LocalizationDataRepository.TargetLanguage;
            }
        }

        /// <summary>
        /// Each argument is stored as its Convert.ToString form in the current culture, so a null
        /// element becomes an empty string, and a null array clears the list. The values only reach
        /// the text on the next ChangeToTranslated.
        /// </summary>
        public void SetStringFormatArgs(params object[] args)
        {
            if (args == null)
            {
                stringFormatArgs = new string[0];
            }
            else
            {
                stringFormatArgs = new string[args.Length];
                for (var i = 0; i < args.Length; ++i)
                {
                    stringFormatArgs[i] = Convert.ToString(args[i]);
                }
            }
        }

        /// <summary>
        /// The hash is the current text's GetHashCode as eight zero-padded uppercase hex digits.
        /// For example, 6699 (0x1A2B) gives "00001A2B", and -1 gives "FFFFFFFF".
        /// </summary>
        public string MakeLocalizationKey()
        {
            return string.Format("Text/{0}/{1}", HierarchyName, text.GetHashCode().ToString("X08"));
        }

        /// <summary>
        /// Order matters here. An empty key blanks the component before any lookup, and a missing
        /// English entry returns without touching text or font. The font change happens before the
        /// placeholder check, so a rejected translation keeps the old text under the new font.
        /// </summary>
        protected void ChangeToTranslated(string key, TextData textData, Language? forceLanguage = null)
        {
            if (Data.DB.LocalizationDataRepository == null)
            {
                Melvezo.GameSystem.Logger.LogError(LogChannel.General, string.Format("LocalizationDataRepository is null => key:{0}", key));
            }

            var accessor = TextTranslatorBase.CreateAccessor(gameObject);
            if (key.IsNullOrEmpty())
            {
                accessor.Value = string.Empty;
                return;
            }

            // The English entry doubles as the fallback for an empty target-language entry.
            // Without it, the method stops and leaves the component as it was.
            var fallbackTranslated = Data.DB.LocalizationDataRepository.TranslateText(key, Language.English);
            if (fallbackTranslated == null)
            {
                Melvezo.GameSystem.Logger.LogError(LogChannel.General, string.Format("fallbackTranslated is null => key:{0}", key));
                return;
            }

            var targetLanguage = forceLanguage == null ? TargetLanguage : forceLanguage.Value;
            var translated = Data.DB.LocalizationDataRepository.TranslateText(key, targetLanguage);
            if (translated.IsNullOrEmpty())
            {
                Melvezo.GameSystem.Logger.LogError(LogChannel.General, string.Format("translated is null => key:{0}", key));
                translated = fallbackTranslated;
            }

            var text = GetComponent<UnityEngine.UI.Text>();
            // The FontEnum comes from the font recorded in textData, not from the component's
            // current font, and it is reused for FontManager.Fix at the end.
            var previousFontName = textData.font.name;
            var fontEnum = FontManager.FindFontEnum(previousFontName);
            if (text != null)
            {
                if (localizationFontSetting)
                {
                    textData.SetText(text, targetLanguage);
                }
                else
                {
                    text.font = FontManager.FindFont(fontEnum, targetLanguage);
                }
            }

            var argsLength = stringFormatArgs.Length;
            if (IsInvalidTextForTranslate(key, translated, argsLength))
                return;

            // Without args, braces in the translation are written as they are. If string.Format
            // throws, the exception and the unformatted string are logged, and that unformatted
            // string is written.
            if (stringFormatArgs != null && argsLength > 0)
            {
                try
                {
                    translated = string.Format(KoreanFormatter.CurrentInfo, translated, stringFormatArgs);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Debug.LogWarning(translated);
                }
            }

            accessor.Value = FontManager.Fix(translated, fontEnum, targetLanguage);
        }

        /// <summary>
        /// The pattern's character class runs from argsCount+1 to 9. With argsCount 2 it becomes
        /// \{[3-9]\}, so "{2}" passes and "{3}" is rejected; only single-digit placeholders closed
        /// right after the digit can match.
        /// </summary>
        bool IsInvalidTextForTranslate(string key, string translated, int argsCount)
        {
            var matches = System.Text.RegularExpressions.Regex.Matches(translated, @"\{[" + (argsCount + 1) + @"-9]\}");
            if (matches.Count > 0)
            {
                Debug.LogWarningFormat("translated에서 stringFormatArgs의 불가능한 인덱스에 접근합니다. key:{0}, tranlsated:{1}, args:{2}", key, translated, argsCount);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adapts any component to ITextAccessor through the five delegates given at construction,
        /// each called with the stored component.
        /// </summary>
        public class TextAccessor<T> : ITextAccessor where T : Component
        {
            readonly T component;
            readonly Action<T, string> valueSetter;
            readonly Func<T, string> valueGetter;
            readonly Action<T, Font> fontSetter;
            readonly Func<T, Font> fontGetter;

            public TextAccessor(T component, Action<T, string> valueSetter, Func<T, string> valueGetter, Action<T, Font> fontSetter, Func<T, Font> fontGetter)
            {
                this.component = component;
                this.valueSetter = valueSetter;
                this.valueGetter = valueGetter;
                this.fontSetter = fontSetter;
                this.fontGetter = fontGetter;
            }

            public Component Target { get { return component; } }

            public string Value
            {
                get
                {
                    return valueGetter(component);
                }
                // Null is turned into an empty string before it reaches the component setter.
                set
                {
                    if (value.IsNullOrEmpty())
                        valueSetter(component, string.Empty);
                    else
                        valueSetter(component, value);
                }
            }

            public Font Font
            {
                get
                {
                    return fontGetter(component);
                }
                set
                {
                    fontSetter(component, value);
                }
            }
        }

        public interface ITextAccessor
        {
            string Value { get; set; }
            Font Font { get; set; }
        }
    }
}

public static class TextTranslatorEx
{
    /// <summary>
    /// GetOrAddComponent makes sure a TextTranslator exists before the key and args are handed to
    /// it.
    /// </summary>
    public static void SetTextTranslator(this UnityEngine.UI.Text text, string localizeKey, params object[] args)
    {
        if (text == null)
            return;

        var translator = text.GetOrAddComponent<ClientMV.Localization.TextTranslator>();
        if (translator == null)
            return;
        translator.SetTextTranslator(text, localizeKey, args);
    }

    /// <summary>
    /// Reuses the stored entry for the language, or snapshots the Text's current settings into a
    /// new TextData. It replaces only the font and stores the entry back. Setting
    /// localizationFontSetting makes ChangeToTranslated apply this entry whole.
    /// </summary>
    public static void SetTextData(this UnityEngine.UI.Text text, ClientMV.Localization.Language language, ClientMV.Localization.FontEnum fontEnum)
    {
        var translator = text.GetOrAddComponent<ClientMV.Localization.TextTranslator>();
        if (translator == null)
            return;
        ClientMV.Localization.TextData data;
        if (translator.ContainTextData(language))
        {
            data = translator.GetTextData(language);
        }
        else
        {
            data = new ClientMV.Localization.TextData(text);
        }
        data.font = ClientMV.Localization.FontManager.FindFont(fontEnum, language);
        translator.SetTextData(language, data);
        translator.localizationFontSetting = true;
    }

    /// <summary>
    /// Applies the values directly to the Text, but only when language is the repository's current
    /// target. Any other language returns without a change, and nothing is stored.
    /// </summary>
    public static void SetText(this UnityEngine.UI.Text text, ClientMV.Localization.Language language, ClientMV.Localization.FontEnum fontEnum, FontStyle fontStyle, int fontSize, float lineSpacing)
    {
        if (language != ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage)
            return;

        text.font = ClientMV.Localization.FontManager.FindFont(fontEnum, language);
        text.fontStyle = fontStyle;
        text.fontSize = fontSize;
        text.lineSpacing = lineSpacing;
    }

    // 다른 판의 모양: 글꼴에 더해 글꼴 모양(setFontStyle 일 때)과 글자 크기(null 이면 그대로)도 정합니다
    public static void SetTextData(this UnityEngine.UI.Text text, ClientMV.Localization.Language language, ClientMV.Localization.FontEnum fontEnum, bool setFontStyle, FontStyle fontStyle, int? fontSize)
    {
        // Running the font-only overload first creates an entry for the language if needed, so the
        // read below normally finds one. That entry is then adjusted and stored again.
        text.SetTextData(language, fontEnum);
        var translator = text.GetComponent<ClientMV.Localization.TextTranslator>();
        if (translator == null || !translator.ContainTextData(language))
            return;
        var data = translator.GetTextData(language);
        if (setFontStyle)
            data.fontStyle = fontStyle;
        if (fontSize.HasValue)
            data.fontSize = fontSize.Value;
        translator.SetTextData(language, data);
    }
}
