/*
 * Wraps one UI Image used as a character box background and edits it in place: sprite, tint, size
 * and corner anchoring. AlignAnchorAs maps a placement to a corner; for example, RightTop gives
 * (1,1) and LeftBottom gives (0,0). That corner becomes the anchor and pivot, with the position
 * zeroed, so the image sits flush in that corner. TextureSize returns zero when no sprite is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 캐릭터 박스 배경 Image 를 다루는 도우미: 스프라이트와 색, 크기, 모서리 기준 정렬.
    /// </summary>
    public class CharacterBoxBackgroundImage
    {
        public Image ImageComponent { get; private set; }

        public CharacterBoxBackgroundImage(Image image)
        {
            ImageComponent = image;
        }

        public void ChangeSpriteTo(Sprite sprite)
        {
            ImageComponent.sprite = sprite;
        }

        public void ChangeColorTo(Color color)
        {
            ImageComponent.color = color;
        }

        public void ResizeTo(Vector2 size)
        {
            ImageComponent.rectTransform.sizeDelta = size;
        }

        /// <summary> 배경의 기준점을 캐릭터 박스가 놓인 모서리에 맞춥니다. </summary>
        public void AlignAnchorAs(CharacterBoxPlacement placement)
        {
            // x is 1 for either right placement, and y is 1 for either top placement.
            var corner = new Vector2(
                placement == CharacterBoxPlacement.RightTop || placement == CharacterBoxPlacement.RightBottom ? 1f : 0f,
                placement == CharacterBoxPlacement.LeftTop || placement == CharacterBoxPlacement.RightTop ? 1f : 0f);

            var rectTransform = ImageComponent.rectTransform;
            rectTransform.anchorMin = corner;
            rectTransform.anchorMax = corner;
            rectTransform.pivot = corner;
            // Zeroing the position after moving the anchors and pivot puts the image exactly on
            // the corner.
            rectTransform.anchoredPosition = Vector2.zero;
        }

        public Vector2 TextureSize()
        {
            var sprite = ImageComponent.sprite;
            return sprite == null ? Vector2.zero : sprite.rect.size;
        }
    }
}
