/*
 * Wraps a RewardSlot_V2 in a button that can pop in with an animation and, for new cards, must be
 * clicked to reveal. Hide makes it invisible and inert, and Show animates it back and re-enables
 * input at the end. SetNewCard arms the button with a callback that fires on the first click. The
 * CardName, TitleName and IsLeader properties read the type and name the slot recorded in its last
 * four-argument SetData.
 */
using static ClientMV.Data.DB;
using ClientMV.Sound;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class RewardSlotButton : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private Button button;

        [SceneObject("./RewardSlot_V2")]
        private RewardSlot_V2 rewardSlot;

        /// <summary>
        /// Same object as rewardSlot. This handler is kept off while hidden, and for a new card
        /// until the card has been opened.
        /// </summary>
        [SceneObject("./RewardSlot_V2")]
        private ShowRewardInfoPointerHandler pointerHandler;

        private Action<GameObject> onOpenCard;

        public string CardName
        {
            get
            {
                // Card and Leader both report the product name. Any other type, or a missing slot,
                // gives an empty string.
                if (this.rewardSlot != null)
                {
                    if (this.rewardSlot.ProductType == "Card")
                    {
                        return this.rewardSlot.ProductName;
                    }
                    if (this.rewardSlot.ProductType == "Leader")
                    {
                        return this.rewardSlot.ProductName;
                    }
                }

                return string.Empty;
            }
        }

        public string TitleName
        {
            get
            {
                if (this.rewardSlot != null)
                {
                    if (this.rewardSlot.ProductType == "Title")
                    {
                        return this.rewardSlot.ProductName;
                    }
                }

                return string.Empty;
            }
        }

        public bool IsLeader
        {
            get
            {
                if (this.rewardSlot != null)
                {
                    if (this.rewardSlot.ProductType == "Leader")
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // The callback gets this GameObject. The button then disables itself so the callback
            // fires once per SetNewCard, and the reward-info pointer handler is switched on.
            this.button.onClick.AddListener(() =>
            {
                this.onOpenCard?.Invoke(this.gameObject);
                this.button.interactable = false;
                this.pointerHandler.enabled = true;
            });
            this.button.interactable = false;
            this.isNewCard = false;
        }

        private Tween idleTween;
        private bool hasIdleTween;
        private bool isNewCard;
        public void SetNewCard(Action<GameObject> onOpenCard)
        {
            this.onOpenCard = onOpenCard;
            this.isNewCard = true;
            this.button.interactable = true;
            // The one-argument slot SetData only changes the visual state. The slot's ProductType
            // and ProductName stay as the last four-argument SetData left them.
            this.rewardSlot.SetData("NewCard");
        }

        public void SetData(string type)
        {
            this.rewardSlot.SetData(type);
        }

        public void SetData(string type, string name, int count, string image = null)
        {
            this.rewardSlot.SetData(type, name, count, image);
        }

        public void Hide()
        {
            // Creates the CanvasGroup on first use. Show relies on the same component to fade back
            // in.
            var canvasGroup = this.GetOrAddComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0;
            this.pointerHandler.enabled = false;
        }

        public void Show()
        {
            if (this.IsDestroyed())
            {
                return;
            }
            var sequence = DOTween.Sequence();

            // The slot starts at triple size and eases to normal over 0.3 s with OutBack
            // overshoot. The fade to full alpha runs alongside and finishes after 0.05 s.
            this.transform.localScale = new Vector3(3f, 3f, 1f);
            sequence.Append(this.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack));
            var canvasGroup = this.GetOrAddComponent<CanvasGroup>();
            sequence.Join(canvasGroup.DOFade(1, 0.05f));
            if (this.hasIdleTween)
            {
                sequence.AppendCallbackFix(this.SetIdleTween);
            }
            // Input comes back only after the scale tween completes. For a new card the pointer
            // handler stays off until the click handler enables it.
            sequence.AppendCallbackFix(() =>
            {
                canvasGroup.interactable = true;
                if (this.isNewCard == false)
                {
                    this.pointerHandler.enabled = true;
                }
            });

            // The sound plays when Show is called, not when the animation ends.
            SoundModule.PlaySoundGroup("Bf_Card_PutDown");
        }

        public void SetIdleTween()
        {
            var scale = PresentationDataRepository.Data.CardGetData.IdleTweenScale;
            var duration = PresentationDataRepository.Data.CardGetData.IdleTweenDuration;
            var loop = PresentationDataRepository.Data.CardGetData.IdleTweenLoopType;
            // SetLoops(-1) repeats the tween without end. Scale, duration and loop type come from
            // presentation data.
            this.idleTween = this.rewardSlot.transform.DOScale(scale, duration).SetLoops(-1, loop);
        }

        public void DestroyIdleTween()
        {
            // Kill(false) stops the loop without jumping to its end value. The slot then eases
            // back to scale one over 0.3 s.
            this.idleTween.Kill(false);
            this.rewardSlot.transform.DOScale(Vector3.one, 0.3f);
            SoundModule.PlaySoundGroup("UI_Card_Reward_Click_Impact");
        }
    }
}
