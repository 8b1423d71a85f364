/*
 * Wraps one UI Image so a portrait can be sized, mirrored, placed and faded through plain
 * properties. Most properties read and write the Image or its RectTransform directly, while
 * Position and Offset are kept in fields and summed into the local position whenever either
 * changes. Fading runs on an UpdatingTweenerFloat that only advances when the owner calls Update
 * once per frame: FadeIn or FadeOut arms it, and Update copies its value into the alpha until the
 * tweener stops.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class PortraitImage
    {
        private Image imageComponent;
        /// <summary>
        /// Drives the fade. Its value is only written to the image while IsTweening is set.
        /// </summary>
        private UpdatingTweenerFloat alphaTweener = new UpdatingTweenerFloat();
        private Vector2 position;
        private Vector2 offset;

        public PortraitImage(Image imageComponent)
        {
            this.imageComponent = imageComponent;
        }

        public string CardAssetBundleName { get; set; }

        public Sprite Sprite { get { return imageComponent.sprite; } set { imageComponent.sprite = value; } }

        public float TextureAspectRatio
        {
            get
            {
                // Falls back to 1 (square) when no texture is available, so there is no division
                // by a missing height. For example, a 2048 by 1024 texture gives 2.
                if (imageComponent.mainTexture == null)
                {
                    return 1;
                }

                return (float)imageComponent.mainTexture.width / (float)imageComponent.mainTexture.height;
            }
        }

        public Material Material { get { return imageComponent.material; } set { imageComponent.material = value; } }

        public Vector2 Size { get { return imageComponent.rectTransform.sizeDelta; } set { imageComponent.rectTransform.sizeDelta = value; } }
        /// <summary>
        /// Reads the sprite's rect, so a sprite must be assigned before anything that uses this.
        /// </summary>
        private Vector2 TextureSize { get { return imageComponent.sprite.rect.size; } }

        /// <summary>
        /// Position and Offset are combined: setting either one rewrites localPosition as position
        /// + offset.
        /// </summary>
        public Vector2 Position { get { return position; } set { position = value;  ReposeImageRectTransform(); } }
        public Vector2 Offset { get { return offset; } set { offset = value; ReposeImageRectTransform(); } }
        public float Alpha { get { return imageComponent.color.a; } set { imageComponent.color = imageComponent.color.OverrideAlpha(value); } }

        public Quaternion Rotation { get { return imageComponent.rectTransform.localRotation; } set { imageComponent.rectTransform.localRotation = value; } }
        public Vector3 Scale { get { return imageComponent.rectTransform.localScale; } set { imageComponent.rectTransform.localScale = value; } }

        /// <summary>
        /// Stays true while paused, because only Update clears it, and only once the tweener
        /// reports it is done.
        /// </summary>
        public bool IsTweening { get; private set; }

        public void Update()
        {
            if (IsTweening)
            {
                alphaTweener.Update();
                Alpha = alphaTweener.Value;

                // Checked after the value is copied, so the last frame's alpha is applied before
                // the flag is cleared.
                if (alphaTweener.Tweener.IsTweening == false)
                {
                    IsTweening = false;                    
                }
            }
        }

        /// <summary>
        /// Writes alpha straight into the color without touching the tweener, so a running fade
        /// overwrites it on its next Update.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            Color temp = imageComponent.color;
            temp.a = alpha;
            imageComponent.color = temp;
        }

        /// <summary>
        /// size is a per-axis factor on the sprite's pixel size, and a negative factor mirrors that
        /// axis. Both scale signs are reset first, so a mirror from an earlier call does not carry
        /// over. For example, a 512 by 1024 sprite with size (-0.5, 0.5) gets a negative X scale
        /// and Size (256, 512).
        /// </summary>
        public void ResizeWith(Vector2 offset, Vector2 size)
        {
            SetXScaleToPositive();
            SetYScaleToPositive();

            if (size.x < 0)
            {
                size.x = size.x * -1.0f;
                SetXScaleToNegative();
            }

            if (size.y < 0)
            {
                size.y = size.y * -1.0f;
                SetYScaleToNegative();
            }

            Size = Vector2.Scale(TextureSize, size);
            Offset = offset;
        }

        /// <summary>
        /// Only the sign of a scale component changes here; its magnitude is kept.
        /// </summary>
        private void SetXScaleToPositive()
        {
            SetScaleX(Mathf.Abs(Scale.x));
        }

        private void SetXScaleToNegative()
        {
            SetScaleX(-Mathf.Abs(Scale.x));
        }

        private void SetYScaleToPositive()
        {
            SetScaleY(Mathf.Abs(Scale.y));
        }

        private void SetYScaleToNegative()
        {
            SetScaleY(-Mathf.Abs(Scale.y));
        }

        private void SetScaleX(float value)
        {
            var temp = Scale;
            temp.x = value;
            Scale = temp;
        }

        private void SetScaleY(float value)
        {
            var temp = Scale;
            temp.y = value;
            Scale = temp;
        }

        private void ReposeImageRectTransform()
        { 
            imageComponent.rectTransform.localPosition = position + offset;
        }

        /// <summary>
        /// Always restarts from 0, whatever the current alpha is. The new value is applied on the
        /// next Update.
        /// </summary>
        public void FadeIn(float duration)
        {
            alphaTweener.Start(0.0f, 1.0f, duration);
            IsTweening = true;
        }

        public void FadeOut(float duration)
        {
            alphaTweener.Start(1.0f, 0.0f, duration);
            IsTweening = true;
        }

        /// <summary>
        /// Pausing freezes the tweener's progress, so Update keeps reapplying the same alpha.
        /// </summary>
        public void PauseTween()
        {
            alphaTweener.Tweener.Pause();
        }

        public void ResumeTween()
        {
            alphaTweener.Tweener.Resume();
        }
    }
}
