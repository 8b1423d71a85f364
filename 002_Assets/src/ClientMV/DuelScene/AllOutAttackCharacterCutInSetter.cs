/*
 * Fills the all-out-attack cut-in for one character. The same "character" sprite goes into every
 * character image, each resized to a fixed height. The depth mesh image is filled when requested,
 * and the background takes the card's "bg" sprite. Read-only properties expose the background,
 * depth mesh and base rect references to other code.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.AssetBundle;
using IxmeZa;
using Melvezo;
using ClientMV.UI;
using ClientMV.Data;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class AllOutAttackCharacterCutInSetter : MonoBehaviour
    {
        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private RectTransform baseRect;

        /// <summary>
        /// Every image in this array receives the same sprite; an empty array simply skips that
        /// step.
        /// </summary>
        [SerializeField]
        private Image[] characterImages;


        [SerializeField]
        private DepthMeshCardDetailImage depthMeshImage;

        public Image BackgroundImage
        {
            get
            {
                return backgroundImage;
            }
        }

        public DepthMeshCardDetailImage DepthMeshImage
        {
            get
            {
                return depthMeshImage;
            }
        }

        public RectTransform BaseRectTransform
        {
            get
            {
                return baseRect;
            }
        }

        /// <summary> 깊이 맵(Depth Mesh) 컷인: FX 를 보이며 깊이 메시 이미지도 채운다 </summary>
        public void SetCharacterCutIn(string characterName)
        {
            SetCharacterCutIn(characterName, true, true);
        }

        /// <summary>
        /// showFX reaches only the depth mesh image, so it has no effect when isDepthMesh is false.
        /// </summary>
        public void SetCharacterCutIn(string characterName, bool showFX, bool isDepthMesh)
        {
            // The sprite is loaded once and shared by all character images.
            Sprite characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "character");

            foreach(var characterImage in characterImages)
            {
                characterImage.sprite = characterSprite;
                characterImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            }

            if(isDepthMesh)
            {
                depthMeshImage.SetCardImage(characterName, showFX, true);
            }

            backgroundImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "bg");
        }
    }
}
