/*
 * Moves the opponent's hand object off screen and back, and lays its card children out in a fan.
 * Hide and show slide the hand by a fixed relative amount, and isHide keeps repeated messages from
 * moving it twice. The fan layout places each child by its order under the hand, using the gap,
 * angle, scale and timing set on the OpponentPlayerHand component. Card objects are looked up by
 * their name, which is the card ID.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using SELRINOR.UI;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 상대 손패 모듈: 상대 손패(씬의 OpponentPlayerHand 아래의 카드 오브젝트들)를 화면 밖으로 치우고/되돌리고, 부채꼴로 다시 늘어놓는다.
    /// 손패 카드 오브젝트의 이름은 카드 ID 다.
    /// </summary>
    public class OpponentPlayerHandModule : Module
    {
        public class HideHandMessage : PresentationMessageBase
        {
        }

        public class ShowHandMessage : PresentationMessageBase
        {
        }

        public class RearrangeHandMessage : PresentationMessageBase
        {
        }

        /// <summary>
        /// Both fields are bound to the same scene object: one for its Transform, one for its
        /// layout settings.
        /// </summary>
        [SceneObject("Root/OpponentPlayerHandLayer/OpponentPlayerHand")]
        private Transform transform = null;
        [SceneObject("Root/OpponentPlayerHandLayer/OpponentPlayerHand")]
        private OpponentPlayerHand opponentPlayerHand = null;

        private bool isHide = false;

        /// <summary>
        /// 0 when the hand object is missing, so the layout loop does nothing.
        /// </summary>
        private int HandCount { get { return transform == null ? 0 : transform.childCount; } }

        public bool IsHide()
        {
            return isHide;
        }

        /// <summary>
        /// 상대 손패에서 cardID 카드의 오브젝트, 없으면 null.
        /// </summary>
        public GameObject GetCardObject(int cardID)
        {
            if (transform == null)
            {
                return null;
            }

            var card = transform.Find(cardID.ToString());
            return card == null ? null : card.gameObject;
        }

        /// <summary>
        /// 손패에서 나가는 카드 연출의 기준점: 상대 손패의 가운데.
        /// </summary>
        public Transform GetCardPivot()
        {
            return transform;
        }

        [Handler]
        void OnHandle(HideHandMessage msg)
        {
            if (isHide || transform == null)
                return;

            // The flag is set before the tween starts, so a second hide during the move is
            // ignored.
            isHide = true;

            // 상대 손패는 화면 위쪽에 있으므로 위로 치운다.
            transform.DOLocalMoveY(500, PresentationTimingConstants.HudAppearDuration)
                .SetRelative()
                .SetEase(Ease.OutBack);
        }

        [Handler]
        void OnHandle(ShowHandMessage msg)
        {
            if (!isHide || transform == null)
                return;

            isHide = false;

            // Undoes the hide move exactly because both moves are relative by the same 500.
            transform.DOLocalMoveY(-500, PresentationTimingConstants.HudAppearDuration)
                .SetRelative()
                .SetEase(Ease.OutBack);
        }

        [Handler]
        void OnHandle(RearrangeHandMessage msg)
        {
            RearrangeHandCards();
        }

        private void RearrangeHandCards()
        {
            if (transform == null || opponentPlayerHand == null)
            {
                return;
            }

            var count = HandCount;
            for (var i = 0; i < count; ++i)
            {
                // Offsets are centered on zero: 3 cards give −1, 0, 1, and 4 cards give −1.5,
                // −0.5, 0.5, 1.5.
                var offset = i - (count - 1) * 0.5f;
                var card = transform.GetChild(i);
                card.DOLocalMove(opponentPlayerHand.CenterPosition + new Vector3(offset * opponentPlayerHand.CardGap, 0f, 0f), opponentPlayerHand.NoLibraryDuration)
                    .SetEase(opponentPlayerHand.NoLibraryEase);
                // The rotation is negated so cards left of center tilt one way and cards right of
                // center tilt the other.
                card.DOLocalRotate(new Vector3(0f, 0f, -offset * opponentPlayerHand.CardAngle), opponentPlayerHand.NoLibraryDuration);
                // Scale is set at once, not tweened.
                card.localScale = Vector3.one * opponentPlayerHand.CardScale;
            }
        }
    }
}
