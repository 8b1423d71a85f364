/*
 * Loads a character image under this RectTransform and fades it through a CanvasGroup. Initialize
 * must run first: it builds the image container from the RectTransform, then the setter from the
 * container's CharacterLayer. SetCharacterImage runs Initialize on first use, records the name and
 * fx flag, and has the setter load them.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    [RequireComponent(typeof(RectTransform))]
    public partial class CharacterImageGenerater : MonoBehaviour
    {
        /// <summary>
        /// Reads and writes canvasGroup, which exists only after Initialize, so call Initialize or
        /// SetCharacterImage before using Alpha.
        /// </summary>
        public float Alpha
        {
            get { return canvasGroup.alpha; }
            set { canvasGroup.alpha = value; }
        }

        public RectTransform RectTransform
        {
            get
            {
                return rectTransform;
            }
        }

        public void Initialize()
        {
            rectTransform = GetComponent<RectTransform>();

            characterImageContainer = new CharacterImageContainer(rectTransform);

            canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            // The CanvasGroup is made non-interactive and ignores raycasts, so the image never
            // catches input meant for elements behind it.
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;

            characterImageSetter = new CharacterImageSetter(characterImageContainer.CharacterLayer);
            isInitialized = true;
        }

        public void SetCharacterImage(string characterName, bool showFxImage)
        {
            if (!isInitialized)
            {
                Initialize();
            }
            this.characterName = characterName;
            this.showFxImage = showFxImage;

            characterImageSetter.Load(characterName, showFxImage);
        }
    }
}
