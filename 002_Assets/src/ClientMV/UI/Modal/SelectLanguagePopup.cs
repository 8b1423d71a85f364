/*
 * Language picker with one radio toggle per language allowed by the LanguageList config value;
 * turning a toggle on switches the game's target language. Awake builds the allowed set, hides
 * toggles outside it and wires the rest to ChangeLanguage. Initialize then turns on the toggle for
 * the current language and opens the popup. When the LanguageChangeNow config is on, a choice
 * takes effect at once. Otherwise a confirmation dialogue either saves the choice and restarts, or
 * moves the toggle back to the current language. A saved choice goes into PlayerPrefs and is sent
 * to ToyModule as its locale.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Modal
{
    using static ClientMV.Data.DB;
    public class SelectLanguagePopup : BasePopup
    {
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./Radio_KO")] private Toggle radio_KO;
        [SceneObject("./Radio_EN")] private Toggle radio_EN;
        [SceneObject("./Radio_ES")] private Toggle radio_ES;
        [SceneObject("./Radio_JP")] private Toggle radio_JP;
        [SceneObject("./Radio_CH1")] private Toggle radio_SM;
        [SceneObject("./Radio_CH2")] private Toggle radio_TR;
        [SceneObject("./Radio_DE")] private Toggle radio_DE;
        [SceneObject("./Radio_FR")] private Toggle radio_FR;
        [SceneObject("./Radio_TH")] private Toggle radio_TH;
        [SceneObject("./Radio_PO")] private Toggle radio_PO;

        private bool muteSound;
        /// <summary>
        /// Languages allowed by config. It is filled in Awake before any toggle is set up, because
        /// SetLanguageToggle reads it.
        /// </summary>
        private HashSet<Language> languageHashSet = new HashSet<Language>();

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);

            InitializeLanguageList();

            SetLanguageToggle(radio_KO, Language.Korean);
            SetLanguageToggle(radio_EN, Language.English);
            SetLanguageToggle(radio_ES, Language.Spanish);
            SetLanguageToggle(radio_JP, Language.Japanese);
            SetLanguageToggle(radio_SM, Language.Simplified_Chinese);
            SetLanguageToggle(radio_TR, Language.Traditional_Chinese);
            SetLanguageToggle(radio_DE, Language.German);
            SetLanguageToggle(radio_FR, Language.French);
            SetLanguageToggle(radio_TH, Language.Thai);
            SetLanguageToggle(radio_PO, Language.Portuguese);
        }

        /// <summary>
        /// Toggles outside the allowed set are hidden and get no listener. Only a change to on
        /// calls ChangeLanguage, so turning a toggle off does nothing.
        /// </summary>
        private void SetLanguageToggle(Toggle toggle, Language language)
        {
            if (languageHashSet.Contains(language))
            {
                toggle.SetActive(true);
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        ChangeLanguage(language);
                    }
                });
            }
            else
            {
                toggle.SetActive(false);
            }
        }

        public void Initialize()
        {
            // Setting isOn raises onValueChanged when the value changes. For the current language,
            // ChangeLanguage then plays its sound and returns early.
            ChangeToggle(LocalizationDataRepository.TargetLanguage);
            Open();
        }

        private void InitializeLanguageList()
        {
            languageHashSet.Clear();
            if (GameSystem.Config.Contain("LanguageList"))
            {
                // Entries may be separated by commas, spaces or both, and empty pieces are
                // dropped, so "Korean, English" gives the two entries Korean and English. Each
                // entry is parsed ignoring case, and an entry that does not parse is skipped.
                var array = GameSystem.Config.Get("LanguageList")
                    .Split(new char[] {',', ' '}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var word in array)
                {
                    if (typeof(Language).IsParsable(word, true))
                    {
                        languageHashSet.Add((Language) typeof(Language).Parse(word, true));
                    }
                }
            }

            // If the key is absent or no entry parsed, the set falls back to every language in
            // LanguageEx.Values instead of staying empty.
            if (languageHashSet.Count <= 0)
            {
                foreach (Language language in LanguageEx.Values)
                {
                    languageHashSet.Add(language);
                }
            }
        }

        private void ChangeLanguage(Language selectLanguage)
        {
            if (!muteSound)
            {
                SoundModule.PlayUISound(UISound.CheckboxUp);
            }

            // Picking the language already in use stops here. This is what makes the cancel path
            // and Initialize end without a change.
            if (LocalizationDataRepository.TargetLanguage == selectLanguage)
            {
                return;
            }

            // 변경에 레스타트가 필요 없는 경우
            if (GameSystem.IsConfigOn("LanguageChangeNow"))
            {
                LocalizationDataRepository.TargetLanguage = selectLanguage;
                SaveLanguage(selectLanguage);
            }
            else
            {
                // The dialogue text key includes the enum name, for example
                // Text/Description/ChangeLanguage/German for German.
                string locale = $"Text/Description/ChangeLanguage/{selectLanguage.ToString()}";
                var openDialogueMessage = new ModalModule.OpenDialogueMessage
                {
                    Description = LocalizationDataRepository.TranslateText(locale),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                    OnConfirmAction = () =>
                    {
                        // The choice is stored before the restart is requested.
                        SaveLanguage(selectLanguage);

                        IxmeZa.RestartManager.Restart();

                        LocalizationDataRepository.TargetLanguage = selectLanguage;
                    },
                    OnCancelAction = () => { ChangeToggle(LocalizationDataRepository.TargetLanguage); },
                };
                openDialogueMessage.Dispatch();
            }
        }

        private void SaveLanguage(Language language)
        {
            // The language is stored as its enum integer value, so reordering Language would
            // change what saved values mean.
            PlayerPrefs.SetInt("TargetLanguage", (int) language);
            PlayerPrefs.Save();
            Melvezo.ToyModule.SetToyLocale tLocaleMessage = new Melvezo.ToyModule.SetToyLocale();
            tLocaleMessage.language = language;
            tLocaleMessage.Dispatch();
        }

        private void ChangeToggle(Language language)
        {
            switch (language)
            {
                case Language.Korean:
                    radio_KO.isOn = true;
                    break;
                case Language.English:
                    radio_EN.isOn = true;
                    break;
                case Language.Spanish:
                    radio_ES.isOn = true;
                    break;
                case Language.Japanese:
                    radio_JP.isOn = true;
                    break;
                case Language.Simplified_Chinese:
                    radio_SM.isOn = true;
                    break;
                case Language.Traditional_Chinese:
                    radio_TR.isOn = true;
                    break;
                case Language.German:
                    radio_DE.isOn = true;
                    break;
                case Language.French:
                    radio_FR.isOn = true;
                    break;
                case Language.Thai:
                    radio_TH.isOn = true;
                    break;
                case Language.Portuguese:
                    radio_PO.isOn = true;
                    break;
                // Languages without a toggle here fall back to showing English as selected.
                default:
                    radio_EN.isOn = true;
                    break;
            }
        }
    }
}
