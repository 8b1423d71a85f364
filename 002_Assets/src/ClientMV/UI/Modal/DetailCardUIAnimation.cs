/*
 * Plays a card's fly-in and fly-out animations as DOTween sequences. Awake or SetCard record the
 * card's resting local position. Show converts a world point into the card's parent space, tilts
 * and shrinks the card there, then eases it to the resting pose. Hide reuses the start point
 * stored by Show, so it returns the card to the spot of the last Show. Both methods call Kill on
 * ActiveTweenPool with this component's hash code before building a sequence, then Add the new
 * sequence under the same key.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.UI.Modal
{
    public class DetailCardUIAnimation : UIBehaviour
    {
        [SerializeField]
        Transform card;

        const float SHOW_DURATION = 0.35f;
        const float HIDE_DURATION = 0.2f;
        const float START_SCALE = 0.3f;
        const float RATIO_X = 0.09f;
        const float RATIO_Y = 0.05f;
        const float RATIO_Z = 0.012f;
        /// <summary>
        /// Resting local position with z forced to 0; Show moves the card here and both tilts are
        /// measured from it.
        /// </summary>
        Vector3 defaultPosition;
        /// <summary>
        /// Show's entry point in the parent's local space with z forced to 0; Hide moves the card
        /// back here.
        /// </summary>
        Vector3 startPosition;

        protected override void Awake()
        {
            base.Awake();

            // The card may be unassigned in the inspector; SetCard supplies it later and records
            // the resting position then.
            if (card != null)
            {
                UpdateDefaultPosition();
            }
        }

        public Tween Show(Vector3 position = default(Vector3))
        {
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);

            // The position arrives in world space and is converted so it shares a space with
            // defaultPosition; the default argument is the world origin.
            startPosition = card.parent.InverseTransformPoint(position);
            startPosition.z = 0.0f;

            Vector3 direction = startPosition - defaultPosition;
            // Tilt grows with the offset, e.g. direction (100, -200): X = -200*0.09 = -18, Y =
            // 100*0.05 = 5, Z = 100*0.012*200*0.012 + 5 = 7.88; a zero or negative x takes -5
            // instead of +5.
            float medianX = direction.y * RATIO_X;
            float medianY = direction.x * RATIO_Y;
            float medianZ = direction.x * RATIO_Z * -direction.y * RATIO_Z + 5f * (direction.x > 0.0f ? 1.0f : -1.0f);
            float magnitude = Mathf.Abs(Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y));
            // Speed is 500 units per second, capped at SHOW_DURATION: an offset of 100 gives 0.2
            // s, while 223.6 gives 0.447 and is capped to 0.35.
            float duration = Mathf.Min(magnitude / 500f, SHOW_DURATION);

            // The starting pose is written first, so the card is already at the entry point when
            // the sequence's OnStart activates it.
            card.gameObject.SetActive(true);
            card.localRotation = Quaternion.Euler(medianX, medianY, medianZ);
            card.localPosition = startPosition;
            card.localScale = new Vector3(START_SCALE, START_SCALE, 1.0f);

            //취소할때 disable
            card.gameObject.SetActive(false);

            var sequence = DOTween.Sequence();
            sequence.OnStart(() =>
                {
                    card.gameObject.SetActive(true);
                });

            sequence.Join(card.DOLocalRotate(Vector3.zero, duration, RotateMode.Fast).SetEase(Ease.OutBack));
            sequence.Join(card.DOLocalMove(defaultPosition, duration, false).SetEase(Ease.OutBack));
            // Scale settles at 90% of the duration, slightly before the move and rotation finish.
            sequence.Join(card.DOScale(Vector3.one, duration * 0.9f).SetEase(Ease.OutBack));
            sequence.OnComplete(() =>
            {
                card.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            });
            
            sequence.Play();

            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);
            
            return sequence;
        }

        public Tween Hide()
        {
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);

            float medianX = RATIO_X;
            float medianY = RATIO_Y;
            float medianZ = RATIO_Z;

            Vector3 direction = startPosition - defaultPosition;
            float angleX = direction.y * medianX;
            float angleY = direction.x * medianY;
            // The X and Y tilts match Show's, while Z keeps only the product term without the ±5
            // side offset.
            float angleZ = direction.x * medianZ * -direction.y * medianZ;

            var sequence = DOTween.Sequence();

            sequence.Join(card.DOLocalRotateQuaternion(Quaternion.Euler(angleX, angleY, angleZ), HIDE_DURATION).SetEase(Ease.InCubic));
            sequence.Join(card.DOLocalMove(startPosition, HIDE_DURATION, false).SetEase(Ease.InCubic));
            sequence.Join(card.DOScale(new Vector3(START_SCALE, START_SCALE, 1.0f), HIDE_DURATION).SetEase(Ease.InCubic));
            sequence.OnComplete(() =>
            {
                // The card stays visible for the whole shrink and is deactivated only on
                // completion.
                card.gameObject.SetActive(false);
            });

            sequence.Play();

            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);

            return sequence;
        }

        /// <summary>
        /// The target's current local position becomes the resting pose, so call this while the
        /// card sits where Show should land.
        /// </summary>
        public void SetCard(Transform target)
        {
            card = target;
            UpdateDefaultPosition();
        }

        public void UpdateDefaultPosition()
        {
            defaultPosition = card.localPosition;
            defaultPosition.z = 0.0f;
        }
    }
}
