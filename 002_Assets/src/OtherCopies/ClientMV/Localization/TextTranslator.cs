/*
 * Localizes a UI Text by key, with optional per-language text data held in fontData and indexed by
 * the Language value. When a language has no stored entry or an empty one, DefaultTextData is
 * used, which is captured from the Text component itself. ApplyTranslate picks the data for the
 * target or forced language and passes it with the key to the base class's ChangeToTranslated.
 * Awake registers the component with GameSystem so that the ChangeLanguageMessage handler can
 * reach it, and OnDestroy unregisters it. OnEnable applies the translation once, on the first
 * enable.
 */
using Melvezo;
using Melvezo.Core;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Localization
{
    [AddComponentMenu("Localization/Text Translator")]
    [DisallowMultipleComponent]
    public partial class TextTranslator : TextTranslatorBase
    {
        public string Key { get { return key; } }

        public TextData DefaultTextData
        {
            get
            {
                // The default is captured again whenever it is missing or empty; it stays null
                // when there is no Text component.
                if (defaultTextData == null || defaultTextData.IsEmpty())
                {
                    defaultTextData = GetCurrentTextData();
                }
                return defaultTextData;
            }
        }

        public TextTranslator()
        {
            // One slot per language, indexed by the Language value.
            fontData = new TextData[LanguageEx.Count];
        }

        private TextData GetCurrentTextData()
        {
            Text textComponent = GetComponent<Text>();
            if (textComponent == null)
            {
                return null;
            }

            return new TextData(textComponent);
        }

        public TextData GetTextData(Language? forceLanguage = null)
        {
            // A forced language overrides the repository's target language.
            Language language = forceLanguage ?? TargetLanguage;
            CheckFontDataSize(language);

            if (!ContainTextData(language))
            {
                return DefaultTextData;
            }

            return fontData[(int)language];
        }

        public void SetTextData(Language language, TextData textData)
        {
            CheckFontDataSize(language);
            fontData[(int)language] = textData;
        }

        public void RemoveTextData(Language language)
        {
            CheckFontDataSize(language);
            fontData[(int)language] = null;
        }

        public bool ContainTextData(Language language)
        {
            CheckFontDataSize(language);

            if (fontData[(int)language] != null && !fontData[(int)language].IsEmpty())
                return true;

            return false;
        }

        /// <summary>    
        /// 인덱스가 벗어나지않도록 크기를 맟춘다
        /// </summary>   
        private void CheckFontDataSize(Language language)
        {
            // The array grows to LanguageEx.Count and keeps existing entries: with old length 2,
            // language 3 and Count 5, the new array has 5 slots and entries 0 and 1 are copied.
            // The later index only fits when the language is below LanguageEx.Count.
            if (fontData.Length <= (int)language)
            {
                TextData[] newData = new TextData[LanguageEx.Count];
                for (int i = 0; i < fontData.Length; ++i)
                {
                    if (i < newData.Length)
                    {
                        newData[i] = fontData[i];
                    }
                }
                fontData = newData;
            }
        }

        public void ApplyTranslate(Language? forceLanguage = null)
        {
            TextData data = GetTextData(forceLanguage);
            ChangeToTranslated(key, data, forceLanguage);
        }

        public void ApplyTranslateWithOutFontData(Language? forceLanguage = null)
        {
            // Uses the live state of the Text component instead of the stored per-language data.
            TextData data = GetCurrentTextData();
            ChangeToTranslated(key, data, forceLanguage);
        }

        /****************************************************************/
        #region 개별 처리
        private void Awake()
        {
            // GameSystem is initialized on demand so that RegisterObject below has a system to
            // register with.
            if (!GameSystem.IsInitialized)
            {
                GameSystem.Initialize();
            }
            defaultTextData = GetCurrentTextData();
            GameSystem.RegisterObject(this);
        }

        private void OnEnable()
        {
            // 메시지 핸들러를 쓰고 있으니 거의 불필요한 코드입니다.
            // 혹시 모르니 안전하게 코드는 남겨둡니다.
            if (!isAppliedOnEnable)
            {
                isAppliedOnEnable = true;
                ApplyTranslate();
            }

            // Logs a warning with the hierarchy name when more than one TextTranslator sits on the
            // object.
            if (GetComponents<TextTranslator>().Length > 1)
            {
                Debug.LogWarning("TextTranslator is DisallowMultipleComponent : " + HierarchyName);
            }
        }

        private void OnDestroy()
        {
            // Unregisters only while GameSystem is still initialized.
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        [Handler]
        private void OnChangeLanguage(ChangeLanguageMessage msg)
        {
            // A disabled component ignores the message and keeps its old language. Because
            // isAppliedOnEnable is already set, enabling it again does not reapply the
            // translation.
            if (enabled)
            {
                language = msg.language;
                ApplyTranslate();
            }
        }

        #endregion

        /// <summary>
        /// Sets the key, the language and the format arguments, then applies the translation
        /// immediately.
        /// </summary>
        public void SetTextTranslator(string localizeKey, params object[] args)
        {
            key = localizeKey;
            language = TargetLanguage;
            SetStringFormatArgs(args);
            TextData data = GetTextData();
            ChangeToTranslated(localizeKey, data);
        }

        public void SetTextTranslator(Text text, string localizeKey, params object[] args)
        {
            key = localizeKey;
            language = TargetLanguage;
            SetStringFormatArgs(args);
            TextData data = GetTextData();
            ChangeToTranslated(localizeKey, data);
        }
    }
}
