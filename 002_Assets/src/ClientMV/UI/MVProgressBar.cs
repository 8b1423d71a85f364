/*
 * Draws a progress value in the range 0 to 1 on a list of images. Stretchable images are resized
 * along x from a left pivot, and filled images get the value as their fill amount. Setting Value
 * or MaxWidth redraws every image at once.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace ClientMV.UI
{
    public class MVProgressBar : UIBehaviour
    {
        [SerializeField] private float maxWidth;
        [SerializeField] private List<Image> progressImageList = new List<Image>();
        /// <summary>
        /// The Value setter keeps this between 0 and 1, but a number entered in the inspector is
        /// not clamped until the next time Value is set.
        /// </summary>
        [SerializeField] private float value_ = 1;
        /// <summary>
        /// Added to the scaled width. For example, Value 0.5, maxWidth 200 and padding 3 give a
        /// width of 103.
        /// </summary>
        [SerializeField] private float padding = 3;

        public float Value
        {
            get => value_;
            set
            {
                value_ = value;
                value_ = Mathf.Min(value_, 1);
                value_ = Mathf.Max(value_, 0);
                UpdateProgress();
            }
        }

        public float MaxWidth
        {
            get => maxWidth;
            set
            {
                maxWidth = value;
                UpdateProgress();
            }
        }


        private void UpdateProgress()
        {
            foreach (var image in progressImageList)
            {
                if (image == null)
                {
                    continue;
                }

                switch (image.type)
                {
                    case Image.Type.Simple:
                    case Image.Type.Sliced:
                    case Image.Type.Tiled:
                        // A pivot x of 0 keeps the left edge fixed, so only the right edge moves
                        // as the width changes.
                        image.rectTransform.pivot = image.rectTransform.pivot.OverrideX(0);
                        if (Value > 0)
                        {
                            // Left plus right sprite border. A sliced image never gets narrower
                            // than its two end pieces, even when that is wider than maxWidth,
                            // because this floor is applied after the maxWidth cap.
                            var imageMinWidth = image.sprite.border.x + image.sprite.border.z;
                            var width = Value * maxWidth + padding;
                            width = Mathf.Min(width, maxWidth);
                            width = Mathf.Max(width, imageMinWidth);
                            image.rectTransform.sizeDelta = image.rectTransform.sizeDelta.OverrideX(width);

                        }
                        else
                        {
                            // A value of 0 hides the bar completely, without the border floor.
                            image.rectTransform.sizeDelta = image.rectTransform.sizeDelta.OverrideX(0);
                        }
                        break;
                    case Image.Type.Filled:
                        image.fillAmount = Value;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
