/*
 * A component that shows a localized string on a uGUI Text and swaps its font settings for each
 * language. A language can have its own TextData (size, spacing, style and font) in an array
 * indexed by the enum's integer value. A language without one falls back to the settings captured
 * from the Text in Awake. The component registers with GameSystem so that its Handler receives
 * ChangeLanguageMessage and reapplies the translation while enabled. OnEnable catches up on any
 * change missed while the component was disabled.
 */
namespace ClientMV.Localization {
    using Melvezo;
    using UnityEngine;
    using UnityEngine.Serialization;
    using UnityEngine.UI;

    [AddComponentMenu("Localization/Text Translator")]
    [DisallowMultipleComponent]
    public class TextTranslator : TextTranslatorBase {
        [SerializeField]
        string key;
        [SerializeField]
        Language language;

        /// <summary>
        /// Set by the first OnEnable. Later enables reapply only when the language has changed in
        /// the meantime.
        /// </summary>
        bool isAppliedOnEnable;

        /// <summary>
        /// Serialized per-language overrides. Entries may be null or empty, and older serialized
        /// data may be shorter than LanguageEx.Count, which CheckFontDataSize repairs.
        /// </summary>
        [SerializeField]
        TextData[] fontData = new TextData[LanguageEx.Count];
        /// <summary>
        /// Settings read from the Text itself, used when a language has no override. This field is
        /// not serialized.
        /// </summary>
        TextData defaultTextData;

        public string Key {
            get { return key; }
        }

        /// <summary>
        /// Captures the settings again when they are missing or empty, which covers access before
        /// Awake. Returns null when there is no Text component.
        /// </summary>
        public TextData DefaultTextData {
            get {
                if (defaultTextData == null || defaultTextData.IsEmpty()) {
                    defaultTextData = GetCurrentTextData();
                }
                return defaultTextData;
            }
        }

        TextData GetCurrentTextData() {
            // look for either Text (uGUI)
            Text uguiText = GetComponent<Text>();
            if (uguiText == null) {
                return null;
            }
            return new TextData(uguiText);
        }

        /// <summary>
        /// Uses the global TargetLanguage unless a language is forced.
        /// </summary>
        public TextData GetTextData(Language? forceLanguage = null) {
            var lang = forceLanguage == null ? TargetLanguage : forceLanguage.Value;
            CheckFontDataSize(lang);
            if (!ContainTextData(lang)) {
                return DefaultTextData;
            }
            return fontData[(int)lang];
        }

        public void SetTextData(Language language, TextData textData) {
            CheckFontDataSize(language);
            this.fontData[(int)language] = textData;
        }

        public void RemoveTextData(Language language) {
            CheckFontDataSize(language);
            fontData[(int)language] = null;
        }

        public bool ContainTextData(Language language) {
            CheckFontDataSize(language);
            if (fontData[(int)language] != null && !fontData[(int)language].IsEmpty()) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grows the array to LanguageEx.Count when the index would run past its end, copying the
        /// old entries across. Example: a 7-entry array asked for index 9 becomes a Count-long
        /// array that keeps entries 0 to 6.
        /// </summary>
        void CheckFontDataSize(Language language) {
            if (fontData.Length <= (int)language) {
                var newFontData = new TextData[LanguageEx.Count];
                for (int i = 0; i < fontData.Length; i++) {
                    if (i < newFontData.Length) {
                        newFontData[i] = fontData[i];
                    }
                }
                fontData = newFontData;
            }
        }

        public void ApplyTranslate(Language? forceLanguage = null) {
            TextData data = GetTextData(forceLanguage);
            ChangeToTranslated(key, data, forceLanguage);
        }

        /// <summary>
        /// Uses the Text's current settings instead of any stored override or default.
        /// </summary>
        public void ApplyTranslateWithOutFontData(Language? forceLanguage = null) {
            TextData fontData = GetCurrentTextData();
            ChangeToTranslated(key, fontData, forceLanguage);
        }

        #region Monobehaviour
        /// <summary>
        /// Captures the default settings here, before any translation changes the Text's font, and
        /// registers for message handling. GameSystem is initialized first if needed.
        /// </summary>
        void Awake() {
            if (!GameSystem.IsInitialized) {
                GameSystem.Initialize();
            }

            defaultTextData = GetCurrentTextData();
            GameSystem.RegisterObject(this);
        }

        void OnEnable() {
            // OnChangeLanguage ignores messages while the component is disabled, so this applies
            // any language switch made in the meantime.
            if (!isAppliedOnEnable || language != TargetLanguage) {
                isAppliedOnEnable = true;
                language = TargetLanguage;
                ApplyTranslate();
            }

            // Warns when more than one translator sits on the same object despite the attribute.
            var components = GetComponents<TextTranslator>();
            if (components.Length > 1) {
                Debug.LogWarning("TextTranslator is DisallowMultipleComponent : " + HierarchyName);
            }
        }

        void OnDestroy() {
            if (GameSystem.IsInitialized) {
                GameSystem.UnregisterObject(this);
            }
        }
        #endregion

        #region Message
        [Handler]
        void OnChangeLanguage(ChangeLanguageMessage msg) {
            // A disabled component skips the update, and OnEnable applies it later.
            if (enabled) {
                language = msg.language;
                ApplyTranslate();
            }
        }
        #endregion


        /// <summary>
        /// 스크립트로 LookupText 변경할떄 사용
        /// </summary>
        /// <param name="localizeKey"></param>
        /// <param name="args"></param>
        public void SetTextTranslator(string localizeKey, params object[] args) {
            // Replaces the key and the format arguments, then applies at once with the current
            // language's font settings.
            key = localizeKey;
            language = TargetLanguage;
            SetStringFormatArgs(args);

            TextData textData = GetTextData();
            ChangeToTranslated(localizeKey, textData);
        }

        public void SetTextTranslator(Text text, string localizeKey, params object[] args) {
            key = localizeKey;
            language = TargetLanguage;
            SetStringFormatArgs(args);

            TextData fontData = GetTextData();
            ChangeToTranslated(localizeKey, fontData);
        }
    }

    /// <summary>
    /// Serializable font settings. A fontSize of 0 marks size, spacing and style as unset, and
    /// IsEmpty needs both that and no font.
    /// </summary>
    [System.Serializable]
    public class TextData {
        public int fontSize;
        public float lineSpacing;
        public FontStyle fontStyle;
        public Font font;

        public TextData() { }

        public TextData(Text text) {
            fontSize = text.fontSize;
            lineSpacing = text.lineSpacing;
            fontStyle = text.fontStyle;
            font = text.font;
        }

        /// <summary>
        /// Applies only the parts that are set: size, spacing and style together when fontSize is
        /// non-zero, and the font when one is stored.
        /// </summary>
        public void SetText(Text text, Language language) {
            if (fontSize != 0) {
                text.fontSize = fontSize;
                text.lineSpacing = lineSpacing;
                text.fontStyle = fontStyle;
            }

            if (font != null) {
                var fontEnum = FontManager.FindFontEnum(font.name);
                if (fontEnum == FontEnum.Default) {   // 등록되지 않은 경우 언어에 따라 변경.
                    text.font = FontManager.FindFont(fontEnum, language);
                } else {                            // 등록된 경우 지정된 폰트로..
                    text.font = font;
                }
            }
        }

        public bool IsEmpty() {
            return fontSize == 0 && font == null;
        }

        public string GetFontName() {
            if (font != null)
                return font.name;
            return string.Empty;
        }
    }
}
