/*
 * Fills the all-out-attack cut-in for one character. The "character" sprite is loaded once and
 * goes into every entry of characterImages, each resized to the fixed old card height. The
 * depth-mesh image is filled only when isDepthMesh is true, and the "bg" sprite always replaces
 * the background. The three properties expose the serialized references read-only.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.UI;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public partial class AllOutAttackCharacterCutInSetter : MonoBehaviour
    {
        public UnityEngine.UI.Image BackgroundImage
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

        public void SetCharacterCutIn(string characterName, bool showFX, bool isDepthMesh)
        {
            var characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "character");

            foreach (var characterImage in characterImages)
            {
                characterImage.sprite = characterSprite;
                characterImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            }

            if (isDepthMesh)
            {
                depthMeshImage.SetCardImage(characterName, showFX, true);
            }
            backgroundImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "bg");
        }
    }
}
