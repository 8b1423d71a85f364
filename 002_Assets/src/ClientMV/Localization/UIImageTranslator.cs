/*
 * Swaps an Image's sprite by language, using the sprites array indexed by the Language value.
 * Awake applies the current language once. Start registers the component with GameSystem, so the
 * [Handler] OnChangeLanguage receives ChangeLanguageMessage and reapplies with that message's
 * language. OnDestroy unregisters it while GameSystem is still initialized.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;

namespace ClientMV.Localization
{
    [AddComponentMenu("Localization/UI Image Translator")]
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class UIImageTranslator : TranslatorBase
    {
        [SerializeField]
        Sprite[] sprites;
        Image image;

        public void ApplyTranslate(Language? forceLanguage = null)
        {
            var language = Language.English;
            if (DB.LocalizationDataRepository != null)
            {
                language = DB.LocalizationDataRepository.TargetLanguage;
            }
            var targetLanguage = forceLanguage == null ? language : forceLanguage.Value;

            // An array shorter than the language index leaves the sprite as it is; for example,
            // three entries cover language values 0 to 2 only.
            if (sprites != null && sprites.Length > (int)targetLanguage)
            {
                if (image == null)
                    image = GetComponent<Image>();
                image.sprite = sprites[(int)targetLanguage];
            }
        }

        void Awake()
        {
            image = GetComponent<Image>();
            ApplyTranslate();
        }

        void Start()
        {
            GameSystem.RegisterObject(this);
        }

        void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        [Handler]
        void OnChangeLanguage(ChangeLanguageMessage msg)
        {
            ApplyTranslate(msg.language);
        }

        /// <summary>
        /// Unity calls this when the component is added or reset in the editor; it fills one slot
        /// per language with the Image's current sprite.
        /// </summary>
        void Reset()
        {
            var defaultSprite = GetComponent<Image>().sprite;
            sprites = new Sprite[LanguageEx.Count];
            foreach (var lang in LanguageEx.Values)
            {
                sprites[(int)lang] = defaultSprite;
            }
        }
    }
}
