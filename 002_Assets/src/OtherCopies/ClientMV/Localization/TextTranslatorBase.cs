/*
 * Shared base for text translators. Each TextAccessor wraps a UI Text or a TextMesh behind setter
 * and getter delegates, so code can read and write the text and the font the same way for either
 * component. The text property builds a new accessor on each access. ChangeToTranslated looks the
 * key up in LocalizationDataRepository, sets the font for the target language, rejects
 * translations with placeholders beyond the available arguments, fills in stringFormatArgs and
 * writes the result through the accessor after FontManager.Fix. SetStringFormatArgs stores the
 * arguments as strings for that formatting step.
 */
using Melvezo;
using ClientMV.Data;
using static ClientMV.Data.DB;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Localization
{
    [AddComponentMenu("")]
    public abstract partial class TextTranslatorBase : TranslatorBase
    {
        static Color ERROR_COLOR = new Color(1f, 0f, 1f);

        protected TextTranslatorBase()
        {
            // Starting with an empty array keeps stringFormatArgs.Length usable before any
            // arguments are set.
            stringFormatArgs = new string[0];
        }

        public static ITextAccessor CreateAccessor(UnityEngine.UI.Text text)
        {
            // UI Text writes go through FontManager.CheckDefaultFont; TextMesh writes below set
            // the text directly.
            return new TextAccessor<UnityEngine.UI.Text>(
                text,
                (c, v) => FontManager.CheckDefaultFont(c).text = v,
                (c) => c.text,
                (c, v) => c.font = v,
                (c) => c.font);
        }
        public static ITextAccessor CreateAccessor(UnityEngine.TextMesh textMesh)
        {
            return new TextAccessor<UnityEngine.TextMesh>(
                textMesh,
                (c, v) => c.text = v,
                (c) => c.text,
                (c, v) => c.font = v,
                (c) => c.font);
        }
        /// <summary>
        /// A UI Text is preferred over a TextMesh; the method returns null when the object has
        /// neither.
        /// </summary>
        public static ITextAccessor CreateAccessor(UnityEngine.GameObject gobj)
        {
            var text = gobj.GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                return CreateAccessor(text);
            }
            var textMesh = gobj.GetComponent<UnityEngine.TextMesh>();
            if (textMesh != null)
            {
                return CreateAccessor(textMesh);
            }
            return null;
        }
        public ITextAccessor CreateAccessor()
        {
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                return CreateAccessor(text);
            }
            var textMesh = GetComponent<UnityEngine.TextMesh>();
            if (textMesh != null)
            {
                return CreateAccessor(textMesh);
            }
            return null;
        }

        /// <summary>
        /// Returns null, and a write does nothing, when the component has neither a Text nor a
        /// TextMesh.
        /// </summary>
        public string text
        {
            get
            {
                var accessor = CreateAccessor();
                if (accessor == null) { return null; }
                return accessor.Value;
            }
            set
            {
                var accessor = CreateAccessor();
                if (accessor == null) { return; }
                accessor.Value = value;
            }
        }

        public Language TargetLanguage
        {
            get
            {
                // Falls back to English when there is no repository.
                if (LocalizationDataRepository == null) { return Language.English; }
                return LocalizationDataRepository.TargetLanguage;
            }
        }

        public void SetStringFormatArgs(params object[] args)
        {
            // Null args clear the list; Convert.ToString turns a null element into an empty
            // string.
            if (args == null)
            {
                stringFormatArgs = new string[0];
                return;
            }
            stringFormatArgs = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                stringFormatArgs[i] = Convert.ToString(args[i]);
            }
        }

        public string MakeLocalizationKey()
        {
            // Builds "Text/<HierarchyName>/<hash>", with the current text's hash as 8 uppercase
            // hex digits; for example a hash of 255 gives "000000FF".
            return string.Format("Text/{0}/{1}", HierarchyName, text.GetHashCode().ToString("X08"));
        }

        protected void ChangeToTranslated(string key, TextData textData, Language? forceLanguage = null)
        {
            var lang = LocalizationDataRepository;

            // 현재 태그된 UI를 찾아서 있으면 업데이트 한다.
            var accessor = CreateAccessor(gameObject);

            // An empty key clears the text instead of translating.
            if (key.IsNullOrEmpty())
            {
                accessor.Value = "";
                return;
            }

            // A key with no English entry is skipped entirely, leaving the text and font as they
            // are.
            if (LocalizationDataRepository.TranslateText(key, Language.English) == null)
            {
                return;
            }
            Language targetLocalize = forceLanguage ?? TargetLanguage;
            string translatedText = LocalizationDataRepository.TranslateText(key, targetLocalize);

            Text textComponent = GetComponent<Text>();

            // The template font is resolved once from the stored data's font name and reused for
            // FindFont and for Fix.
            FontEnum templateFont = FontManager.FindFontEnum(textData.font.name);

            if (textComponent != null)
            {
                // With localizationFontSetting on, the full per-language TextData is applied;
                // otherwise only the font is swapped.
                if (localizationFontSetting == true)
                {
                    textData.SetText(textComponent, targetLocalize);
                }
                else
                {
                    textComponent.font = FontManager.FindFont(templateFont, targetLocalize);
                }
            }

            var currentArgCount = stringFormatArgs.Length;

            // 로컬라이징 파일에 온 단어와 키가 유효하지 않은 경우 true를 반환함
            if (IsInvalidTextForTranslate(key, translatedText, currentArgCount))
            {
                return;
            }

            // If formatting throws, the error and the raw text are logged, and the unformatted
            // text is still written below.
            if (stringFormatArgs != null && currentArgCount > 0)
            {
                try
                {
                    translatedText = string.Format(
                        KoreanFormatter.CurrentInfo,
                        translatedText,
                        stringFormatArgs);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Debug.LogWarning(translatedText);
                }
            }

            accessor.Value = FontManager.Fix(translatedText, templateFont, targetLocalize);
        }

        private bool IsInvalidTextForTranslate(string key, string translated, int argsCount)
        {
            // translated가 일기도 에러가 나므로 검토해본다.

            var matches = Regex.Matches(translated, "\\{[" + (argsCount + 1) + "-9]\\}");

            if (matches.Count > 0)
            {
                Debug.LogWarningFormat("translated에서 stringFormatArgs의 불가능한 인덱스에 접근합니다. key:{0}, tranlsated:{1}, args:{2}",
                    key, translated, argsCount);
                return true;
            }

            return false;
        }

        public partial class TextAccessor<T> : ITextAccessor where T : Component
        {
            /// <summary>
            /// The component and the four delegates are stored as given and called on every Value
            /// or Font access.
            /// </summary>
            public TextAccessor(
                T component,
                Action<T, string> valueSetter,
                Func<T, string> valueGetter,
                Action<T, Font> fontSetter,
                Func<T, Font> fontGetter)
            {
                this.component = component;
                this.valueSetter = valueSetter;
                this.valueGetter = valueGetter;
                this.fontSetter = fontSetter;
                this.fontGetter = fontGetter;
            }
            public Component Target
            {
                get { return component; }
            }
            public string Value
            {
                set
                {
                    // Null or empty values are written as "" so the setter delegate never receives
                    // null.
                    if (value.IsNullOrEmpty())
                    {
                        valueSetter(component, "");
                        return;
                    }
                    valueSetter(component, value);
                }
                get
                {
                    return valueGetter(component);
                }
            }
            public Font Font
            {
                set
                {
                    fontSetter(component, value);
                }
                get
                {
                    return fontGetter(component);
                }
            }
        }
    }
}
