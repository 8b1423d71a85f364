/*
 * Places a card illustration using offset, scale, rotation and mirror data looked up by the card's
 * asset bundle name. On enable, both images get the inspector material, or a material loaded from
 * bundle resources when none is set. Repositioning first normalizes the texture to a 1024-pixel
 * height, then applies the card's own scale and the component's Scale.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class SwappableIllustPortrait : SwappablePortrait
    {
        [LabelText("개별 오프셋")]
        public CardOffsetSetter CardOffsetSetter;

        [LabelText("이미지에 적용되는 머티리얼")]
        public Material ImageMaterial;
        private readonly string defaultPortraitImageMaterialPath = "Materials/UI_ScreenedDownwardFade";

        /// <summary>
        /// Reference height: textures of other heights are scaled so they display at the size a
        /// 1024-high texture would.
        /// </summary>
        private Vector2 baseTextureSize = new Vector2(1024.0f, 1024.0f);

        private void OnEnable()
        {
            base.OnEnable();

            if (ImageMaterial != null)
            {
                currentPortraitImage.Material = ImageMaterial;
                prevPortraitImage.Material = ImageMaterial;
            }
            else
            {
                Material defaultMaterial;

                // If loading throws, both images keep the material they were created with. A null
                // result has the same effect.
                try
                {
                    defaultMaterial = IxmeZa.BundleResources.Load<Material>(defaultPortraitImageMaterialPath);
                }
                catch
                {
                    return;
                }           

                if (defaultMaterial != null)
                {
                    currentPortraitImage.Material = defaultMaterial;
                    prevPortraitImage.Material = defaultMaterial;
                }
            }
        }

        protected override void ReposeCurrentImage()
        {
            float textureScale = 1.0f;
            if (currentPortraitImage.Sprite != null)
            {
                // Example: a 2048-high texture gives 0.5, so with a card scale of 1.2 and Scale 1
                // the factor is 0.6, and the displayed height is 2048 × 0.6 = 1228.8.
                textureScale = baseTextureSize.y / currentPortraitImage.Sprite.texture.height;
            }

            var offsetTransform = CardOffsetSetter.GetOffsetDataByCardAssetBundleName(currentPortraitImage.CardAssetBundleName).Transform;
            // The stored offset is negated and scaled. For example, (10, 20) with Scale 2 becomes
            // (-20, -40).
            Vector2 offset = offsetTransform.Offset * Scale * -1.0f;
            float imagePortraitScale = offsetTransform.Scale * Scale * textureScale;
            // The stored angle is negated before the Z rotation is built.
            Quaternion imagePortraitRotation = Quaternion.Euler(0.0f, 0.0f, -offsetTransform.Rotation);

            // A reversed card gets a negative X factor, which ResizeWith turns into a mirrored X
            // scale.
            Vector2 imageScale = new Vector2(offsetTransform.Reverse ? -imagePortraitScale : imagePortraitScale, imagePortraitScale);

            currentPortraitImage.Rotation = imagePortraitRotation;
            currentPortraitImage.ResizeWith(offset, imageScale);
        }
    }
}
