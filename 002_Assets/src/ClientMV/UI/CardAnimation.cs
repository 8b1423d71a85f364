/*
 * Builds DOTween sequences that flip or pop the assigned cardView by scaling it. A flip squashes
 * the card flat, runs a callback that changes the visible face at the midpoint, then scales it
 * back to one, so the face swap happens while nothing is visible. The sequences are returned
 * unplayed so that callers can combine them. The Odin buttons play each one for testing in the
 * inspector. cardView must be assigned before any getter is called.
 */
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.UI
{
    public class CardAnimation : MVUIPartBehaviour
    {
        public CardView cardView;

        [SerializeField]
        [LabelText("Duration")]
        float duration = 0.22f;

        [SerializeField]
        [LabelText("Y Scale")]
        float yScale = 1.3f;

        [SerializeField]
        [LabelText("Open Ease")]
        Ease openEase = Ease.InExpo;
        [SerializeField]
        [LabelText("Reverse Ease")]
        Ease reverseEase = Ease.OutSine;

        public Sequence GetFlipFrontsideSequence(bool isImmediatley = false)
        {
            // Each flip is split into two halves: 0.22 * 0.5 = 0.11 s per half. With isImmediatley
            // each half is 0.0000011 s, so the flip ends almost at once but the midpoint callback
            // still runs.
            var halfDuration = duration * 0.5f * (isImmediatley ? 0.00001f : 1f);
            var sequence = DOTween.Sequence();
            // Vector3.up * yScale is (0, 1.3, 0). Width collapses to zero while the height
            // stretches, which hides the card edge-on.
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, halfDuration).SetEase(openEase));
            // Runs between the two halves, so the front face appears only while the card is flat.
            sequence.AppendCallbackFix (() => { cardView.SetActive(true); cardView.IsBackSide = false; });
            sequence.Append(cardView.transform.DOScale(Vector3.one, halfDuration).SetEase(reverseEase));

            return sequence;
        }
        public Sequence GetFlipBacksideSequence(bool isImmediatley = false)
        {
            var halfDuration = duration * 0.5f * (isImmediatley ? 0.00001f : 1f);
            var sequence = DOTween.Sequence();
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, halfDuration).SetEase(openEase));
            sequence.AppendCallbackFix(() => { cardView.SetActive(true); cardView.IsBackSide = true; });
            sequence.Append(cardView.transform.DOScale(Vector3.one, halfDuration).SetEase(reverseEase));

            return sequence;
        }

        public Sequence GetFlipEmptySequence(bool isImmediatley = false)
        {
            var halfDuration = duration * 0.5f * (isImmediatley ? 0.00001f : 1f);

            var sequence = DOTween.Sequence();
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, halfDuration).SetEase(openEase));
            // Deactivates the view at the midpoint, so the second half scales back an object that
            // is already hidden.
            sequence.AppendCallbackFix(() => { cardView.SetActive(false); });
            sequence.Append(cardView.transform.DOScale(Vector3.one, halfDuration).SetEase(reverseEase));

            return sequence;
        }

        public Sequence GetScaleUpSequence()
        {
            var sequence = DOTween.Sequence();
            // OnStart applies the 0.7 starting scale when the sequence first plays, not when it is
            // built. The OutBack ease then overshoots slightly past 1 before it settles.
            sequence.OnStart(() => { cardView.transform.localScale = Vector3.one * 0.7f; });
            sequence.Append(cardView.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
            return sequence;
        }
        public Sequence GetScaleDownSequence()
        {
            var sequence = DOTween.Sequence();
            // Starts oversized at 1.7 and shrinks to 1 over 0.25 s.
            sequence.OnStart(() => { cardView.transform.localScale = Vector3.one * 1.7f; });
            sequence.Append(cardView.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic));
            return sequence;
        }

        [ButtonAttribute]
        void FilpFrontSide()
        {
            GetFlipFrontsideSequence().Play();
        }
        [ButtonAttribute]
        void FilpBackSide()
        {
            GetFlipBacksideSequence().Play();
        }
        [ButtonAttribute]
        void FilpEmpty()
        {
            GetFlipEmptySequence().Play();
        }
        [ButtonAttribute]
        void ScaleUp()
        {
            GetScaleUpSequence().Play();
        }
        [ButtonAttribute]
        void ScaleDown()
        {
            GetScaleDownSequence().Play();
        }
    }
}
