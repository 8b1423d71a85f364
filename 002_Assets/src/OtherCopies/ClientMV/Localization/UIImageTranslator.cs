/*
 * Swaps an Image's sprite by language, taking it from the sprites array indexed by the Language
 * value. Awake applies the repository's target language. Start registers with GameSystem so that
 * the ChangeLanguageMessage handler can apply the message's language, and OnDestroy unregisters.
 * Reset fills every language slot with the Image's current sprite.
 */
using Melvezo;
using Melvezo.Core;
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Localization
{
    [AddComponentMenu("Localization/UI Image Translator")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    public partial class UIImageTranslator : TranslatorBase
    {
        #region Method
        public void ApplyTranslate(Language? forceLanguage = null)
        {
            // English is used when there is no repository.
            Language targetLanguage = Language.English;
            if (LocalizationDataRepository != null)
            {
                targetLanguage = LocalizationDataRepository.TargetLanguage;
            }
            Language targetLocalize = forceLanguage ?? targetLanguage;
            // When the array is too short, the sprite is left unchanged; for example, with 2
            // sprites and a language value of 3 nothing happens.
            if (sprites != null && sprites.Length > (int)targetLocalize)
            {
                if (image == null)
                {
                    image = GetComponent<Image>();
                }
                image.sprite = sprites[(int)targetLocalize];
            }
        }
        #endregion

        #region 개별 처리
        private void Awake()
        {
            image = GetComponent<Image>();
            ApplyTranslate();
        }

        private void Start()
        {
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        /// <summary>
        /// Every language slot starts with the Image's current sprite, so languages without their
        /// own sprite keep it.
        /// </summary>
        private void Reset()
        {
            Sprite sprte = GetComponent<Image>().sprite;
            sprites = new Sprite[LanguageEx.Count];

            foreach (Language lang in LanguageEx.Values)
            {
                sprites[(int)lang] = sprte;
            }
        }

        [Handler]
        private void OnChangeLanguage(ChangeLanguageMessage msg)
        {
            // The message's language is applied even when the component is disabled.
            ApplyTranslate(msg.language);
        }
        #endregion
    }
}
