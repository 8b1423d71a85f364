/*
 * Fits each swapped-in portrait as a background behind its siblings. On enable it moves itself to
 * the first sibling, so it renders under the others, and it ignores requests for the image already
 * shown. Sizing compares the screen's aspect ratio with the texture's. It then fills the parent's
 * width or height and scales the other side to keep the texture ratio.
 */
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class SwappableBackgroundPortrait : SwappablePortrait
    {
        private void OnEnable()
        {
            // Runs the shared setup first, which recreates both image children, and only then sets
            // these options.
            base.OnEnable();

            isIgnoreSameImage = true;
            gameObject.transform.SetAsFirstSibling();
        }

        protected override void ReposeCurrentImage()
        {
            FitCurrentImageToScreen();
        }

        private void FitCurrentImageToScreen()
        {
            if (ShouldBeFitToWidth())
            {
                FitCurrentImageToParentWidth();
            }
            else
            {
                FitCurrentImageToParentHeight();
            }
        }

        private bool ShouldBeFitToWidth()
        {
            // Example: a 1920 by 1080 screen (about 1.78) against a square texture (1.0) fits to
            // width, so a parent 1920 wide gives a 1920 by 1920 image.
            return ScreenAspectRatio() >= currentPortraitImage.TextureAspectRatio;
        }

        private float ScreenAspectRatio()
        {
            return (float)Screen.width / (float)Screen.height;
        }

        private void FitCurrentImageToParentHeight()
        {
            var sizeDelta = currentPortraitImage.Size;

            sizeDelta.y = ParentHeight();
            sizeDelta.x = sizeDelta.y * currentPortraitImage.TextureAspectRatio;

            currentPortraitImage.Size = sizeDelta;
        }

        private void FitCurrentImageToParentWidth()
        {
            var sizeDelta = currentPortraitImage.Size;

            sizeDelta.x = ParentWidth();
            sizeDelta.y = sizeDelta.x / currentPortraitImage.TextureAspectRatio;

            currentPortraitImage.Size = sizeDelta;
        }

        private float ParentHeight()
        {
            return ParentRectTransform().rect.height;
        }

        private float ParentWidth()
        {
            return ParentRectTransform().rect.width;
        }

        private RectTransform ParentRectTransform()
        {
            // Requires the parent to have a RectTransform. The ratio test uses the screen, but the
            // sizes use the parent's rect.
            return gameObject.transform.parent.GetComponent<RectTransform>();
        }
    }
}
