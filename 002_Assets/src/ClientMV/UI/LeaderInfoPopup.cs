/*
 * Shows a popup describing a leader card next to a given screen position. Initialize fills the
 * name and description from translation keys, takes the description's placeholder values from the
 * leader repository, and sets the card view. It then places the popup and wires a background tap
 * to Hide. Show and Hide drive the popup animation, and when the hide animation completes, the
 * modal module is asked to destroy the instance.
 */
using ClientMV.UI.Modal;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class LeaderInfoPopup : BasePopup
    {
        /// <summary>
        /// Gap, in canvas units, kept between the popup and the canvas edges.
        /// </summary>
        [SerializeField] int margin = 30;
        /// <summary>
        /// Added to the requested y before clamping, which shifts the popup up from the given
        /// point.
        /// </summary>
        [SerializeField] int offsetY = 100;

        [Melvezo.SceneObject("./")]
        PopupUIAnimation popupUIAnimation;

        [Melvezo.SceneObject("./Popup")]
        GameObject popup;

        [Melvezo.SceneObject("./BackgroundHitBox")]
        BackgroundTrigger bg;

        [Melvezo.SceneObject("./InfoGroup/LeaderName")]
        Text leaderNameText;

        [Melvezo.SceneObject("./InfoGroup/LeaderDiscription")]
        Text leaderDescriptionText;

        [Melvezo.SceneObject("./Mask/CARD_Leader")]
        CardViewLayout cardView;


        /// <summary>
        /// The position is in screen pixels; GetAdjustedScreenPosition converts it to canvas space
        /// before it is applied.
        /// </summary>
        public void Initialize(Data.LeaderData leaderData, Vector3 position)
        {
            var cardData = Data.DB.CardDataRepository.GetCardData(leaderData.Name);

            var nameTranslateKey = cardData.currentAliasKey;
            var descriptionTranslateKey = leaderData.DescKey;
            var descriptionTranslateValue = Data.DB.LeaderDataRepository.GetLeaderTriggerValue(leaderData.Name).ToArray();
            TextTranslatorEx.SetTextTranslator(leaderNameText, nameTranslateKey);
            TextTranslatorEx.SetTextTranslator(leaderDescriptionText, descriptionTranslateKey, descriptionTranslateValue);
            cardView.Set(cardData);
            popup.GetComponent<RectTransform>().localPosition = GetAdjustedScreenPosition(position);
            bg.AddListener(Hide);
        }

        public void Show()
        {
            popupUIAnimation.Show();
        }

        public void Hide()
        {
            var seq = DOTween.Sequence();
            seq.Append(popupUIAnimation.Hide());
            // Destroys the modal only after the hide animation has finished.
            seq.OnComplete(() => new ModalModule.DestroyModalInstanceMessage()
            {
                Target = gameObject
            }.Dispatch());
            seq.Play();
        }

        /// <summary>
        /// Converts a screen position to canvas units, clamps it so the popup stays inside the
        /// margins, and returns it relative to the canvas centre. Example: on a 1080-wide canvas
        /// and a 2160-pixel screen, a tap at x 2100 maps to 1050. A 400-wide popup with pivot 0.5
        /// gives an extent of 200, so x is clamped to 850 and returned as 850 - 540 = 310.
        /// </summary>
        private Vector3 GetAdjustedScreenPosition(Vector3 position)
        {
            var popupRect = popup.GetComponent<RectTransform>();
            // Extent from the pivot to the lower-left corner, used as the distance to keep from
            // each edge.
            var popupSize = Vector3.Scale(popupRect.rect.size, popupRect.pivot);
            var canvasRect = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect;

            var scaling = canvasRect.width / Screen.width;
            var screenNormalizePosition = position * scaling;

            var min = margin + popupSize.x;
            var max = canvasRect.width - margin - popupSize.x;
            var px = Mathf.Clamp(screenNormalizePosition.x, min, max) - canvasRect.width * 0.5f;

            var minY = margin + popupSize.y;
            var maxY = canvasRect.height - margin - popupSize.y;
            var py = Mathf.Clamp(screenNormalizePosition.y + offsetY, minY, maxY) - canvasRect.height * 0.5f;

            return new Vector3(px, py);
        }
    }
}
