namespace ClientMV
{
    using ClientMV.AssetBundle;
    using EvtaRel.Data;
    using Melvezo;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// StartScene Loading에서 카드 초상화를 나타내는 class.
    /// </summary>
    public class StartSceneLoadingPresentationPortrait : MonoBehaviour
    {
        /// <summary>
        /// 초상화를 불러올 White list를 사용할 것인지의 여부.
        /// </summary>
        public bool UseWhiteList;

        /// <summary>
        /// 초상화를 불러올 White list.
        /// </summary>
        public string[] WhiteList;

        /// <summary>
        /// 초상화 이미지의 Scale factor.
        /// </summary>
        public float Scale = 1f;

        /// <summary>
        /// The original position
        /// </summary>
        private Vector2 originalPos;

        /// <summary>
        /// 초상화를 표시하는 UnityEngine Component 컨테이너.
        /// </summary>
        private Image portraitImage;

        /// <summary>
        /// Gets or sets the name of the bundle.
        /// </summary>
        /// <value>
        /// The name of the bundle.
        /// </value>
        public string BundleName { get; set; }

        /// <summary>
        /// The image to crossfade
        /// </summary>
        private Image prevImage;

        /// <summary>
        /// Called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // The starting local position is the reference that every view-data offset is
            // subtracted from.
            originalPos = transform.localPosition;
            portraitImage = this.GetOrAddComponent<Image>();
            // The portrait starts transparent, so nothing shows until the first swap fades it in.
            SetImageAlpha(0f);

            // This hidden child holds the outgoing sprite during a crossfade. SetParent with false
            // keeps its local layout.
            GameObject obj = new GameObject("PrevImage", typeof(CanvasRenderer), typeof(Image));
            obj.transform.SetParent(gameObject.transform, false);
            obj.SetActive(false);
            prevImage = obj.GetComponent<Image>();
            SetPrevImageAlpha(0);
        }

        /// <summary>
        /// Swaps the portrait.
        /// </summary>
        /// <param name="newImage">The new image.</param>
        /// <param name="fadeDuration">Duration of the fade.</param>
        public void SwapPortrait(Sprite newImage, float fadeDuration)
        {
            // The duration is split between fading out and fading in, so the total matches the
            // request. For example, 0.2s becomes 0.1s out plus 0.1s in.
            fadeDuration *= 0.5f;
            portraitImage.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                SetImage(newImage);
                portraitImage.DOFade(1f, fadeDuration);
            });
        }

        /// <summary>
        /// 교차 페이드를 갖는 Portrait swap 함수
        /// </summary>
        /// <param name="newImage">The new image.</param>
        /// <param name="fadeDuration">The fade duration.</param>
        public void SwapPortraitCrossFade(Sprite newImage, float fadeDuration)
        {
            prevImage.gameObject.SetActive(true);
            // The outgoing sprite, size and position are copied before SetImage replaces them.
            prevImage.sprite = portraitImage.sprite;
            prevImage.rectTransform.sizeDelta = portraitImage.rectTransform.sizeDelta;
            prevImage.rectTransform.position = portraitImage.rectTransform.position;
            SetImage(newImage);
            // The new image rises from 0 while the previous one falls over the same duration.
            SetImageAlpha(0f);
            portraitImage.DOFade(1f, fadeDuration);
            prevImage.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                prevImage.SetActive(false);
                // The previous image returns to opaque once hidden, so the next crossfade starts
                // from full alpha.
                SetPrevImageAlpha(1);
            });
        }

        /// <summary>
        /// CardViewData를 추가 인수로 받는 버전의 Portrait Swap 함수
        /// </summary>
        /// <param name="newImage">The new image.</param>
        /// <param name="fadeDuration">The fade duration.</param>
        /// <param name="viewDataContainer">The view data container.</param>
        /// <param name="useFacePosition">if set to <c>true</c> [use face position].</param>
        public void SwapPortraitWithViewData(Sprite newImage, float fadeDuration, CardViewDataContainer viewDataContainer, bool useFacePosition = false)
        {
            fadeDuration *= 0.5f;
            portraitImage.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                portraitImage.sprite = newImage;
                SetImage(newImage, viewDataContainer, useFacePosition);
                portraitImage.DOFade(1f, fadeDuration);
            });
        }

        /// <summary>
        /// CardViewData를 추가 인수로 받는 버전의 crossfade Portrait Swap 함수
        /// </summary>
        /// <param name="newImage">The new image.</param>
        /// <param name="fadeDuration">The fade duration.</param>
        /// <param name="viewDataContainer">The view data container.</param>
        /// <param name="useFacePosition">if set to <c>true</c> [use face position].</param>
        public void SwapPortraitWithViewDataCrossFade(Sprite newImage, float fadeDuration, CardViewDataContainer viewDataContainer, bool useFacePosition = false)
        {
            prevImage.gameObject.SetActive(true);
            prevImage.sprite = portraitImage.sprite;
            prevImage.rectTransform.sizeDelta = portraitImage.rectTransform.sizeDelta;
            // The old position is captured before SetImage, because SetImage may move the
            // portrait. Without this, the previous image would jump to the new spot.
            var oldPosition = portraitImage.rectTransform.position;
            SetImage(newImage, viewDataContainer, useFacePosition);
            SetImageAlpha(0f);
            prevImage.rectTransform.position = oldPosition;
            portraitImage.DOFade(1f, fadeDuration);
            prevImage.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                prevImage.SetActive(false);
                SetPrevImageAlpha(1);
            });
        }

        /// <summary>
        /// Sets the image.
        /// </summary>
        /// <param name="newImage">The new image.</param>
        /// <param name="viewDataContainer">The view data container.</param>
        /// <param name="useFacePosition">if set to <c>true</c> [use face position].</param>
        private void SetImage(Sprite newImage, CardViewDataContainer viewDataContainer = null, bool useFacePosition = false)
        {
            portraitImage.sprite = newImage;
            // With no container only the sprite changes, and size and position stay as they were.
            if (viewDataContainer != null)
            {
                CardViewData viewData = null;
                if (viewDataContainer.CardViewDataSet != null)
                {
                    // The "Illust" entry scales each axis. For example, a 400x600 sprite with
                    // CharacterScale (0.5, 0.5) and Scale 1 gets a sizeDelta of 200x300.
                    if (viewDataContainer.CardViewDataSet.TryGetValue("Illust", out viewData))
                    {
                        portraitImage.rectTransform.sizeDelta = Scale * new Vector2(newImage.rect.size.x * viewData.CharacterScale.X,
                            newImage.rect.size.y * viewData.CharacterScale.Y);
                        // CharacterOffset positions the image only when face positioning is off.
                        // Otherwise the Face entry below decides.
                        if (!useFacePosition)
                        {
                            portraitImage.transform.localPosition = originalPos - viewData.CharacterOffset.ToVector2();
                        }
                    }
                    else
                    {
                        // Without "Illust" the sprite's native size is used, times Scale. A null
                        // CardViewDataSet leaves the size unchanged.
                        portraitImage.rectTransform.sizeDelta = newImage.rect.size * Scale;
                    }
                }

                if (viewDataContainer.Face != null)
                {
                    // Face positioning applies only when Face is present. If it is missing, the
                    // position stays where it was.
                    if (useFacePosition)
                    {
                        portraitImage.transform.localPosition = originalPos - viewDataContainer.Face.FacePosition.ToVector2();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the alpha value of the portrait.
        /// </summary>
        /// <param name="alpha">The alpha value.</param>
        private void SetImageAlpha(float alpha)
        {
            // The color is always white, so only alpha varies.
            portraitImage.color = new Color(1f, 1f, 1f, alpha);
        }

        /// <summary>
        /// Sets the alpha value of the prevImage.
        /// </summary>
        /// <param name="alpha">The alpha value.</param>
        private void SetPrevImageAlpha(float alpha)
        {
            prevImage.color = new Color(1f, 1f, 1f, alpha);
        }
    }
}
