/*
 * Shrinks a card's tween targets on press and restores them on release. On click it either hands
 * the card to a caller-supplied callback or dispatches a detail-popup message from the card's
 * position. Press and click are ignored while the card shows its back side or the handler is not
 * interactable. Each press or release builds a new joined sequence and passes it to
 * ActiveTweenPool, keyed by this component's hash code.
 */
using System;
using System.Collections.Generic;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace ClientMV.UI
{
    [RequireComponent(typeof(CardView))]
    public class ShowDetailCardPointerHandler : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField, BoxGroup("tween target")]
        private List<Transform> tweenTargets;

        [SerializeField, BoxGroup("down", true)]
        private float downDuration = 0.2f;

        [SerializeField, BoxGroup("down")]
        private float downScale = 0.9f;

        [SerializeField, BoxGroup("down")]
        private Ease downEase = Ease.OutCubic;

        [SerializeField, BoxGroup("up", true)]
        private float upDuration = 0.2f;

        [SerializeField, BoxGroup("up")]
        private float upScale = 1f;

        [SerializeField, BoxGroup("up")]
        private Ease upEase = Ease.OutCubic;

        /// <summary>
        /// When set, a click passes the card here and plays the click sound instead of opening the
        /// detail popup.
        /// </summary>
        public Action<CardView> OnClick { get; set; }

        [SerializeField]
        private bool interactable = true;
        
        private CardView cardView;

        protected override void Awake()
        {
            base.Awake();
            cardView = GetComponent<CardView>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Enabling resets this to true, so the serialized value only counts until the first
            // OnEnable. Disabling sets it false, so pointer events are dropped.
            interactable = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            interactable = false;
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!interactable)
                return;

            if(cardView.IsBackSide)
                return;
            // Join starts every target's scale tween at the same time. Z stays 1, so only x and y
            // shrink: with the defaults, a 100-unit-wide card becomes 90 units wide over 0.2
            // seconds.
            var seq = DOTween.Sequence();
            foreach (var t in tweenTargets)
            {
                seq.Join(t.DOScale(new Vector3(downScale, downScale, 1), downDuration).SetEase(downEase));
            }
            seq.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), seq);
        }

        /// <summary>
        /// Unlike press and click, release does not check IsBackSide, so the targets go back to
        /// upScale even if the card turned while held.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!interactable)
                return;
            
            var seq = DOTween.Sequence();
            foreach (var t in tweenTargets)
            {
                seq.Join(t.DOScale(new Vector3(upScale, upScale, 1), upDuration).SetEase(upEase));
            }
            seq.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), seq);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable)
                return;

            if(cardView.IsBackSide)
                return;

            if (OnClick != null)
            {
                OnClick(cardView);
                SoundModule.PlayUISound(UISound.Click, gameObject);
            }
            else
            {
                OpenPopup();
            }
            
        }

        [Button(ButtonSizes.Large)]
        private void OpenPopup()
        {
            // The message carries the card's info and its world position as the start point. This
            // method can also be run from the inspector button.
            new ModalModule.OpenDetailCardPopup()
            {
                CardInfo = cardView.GetCardInfo(),
                StartPosition = transform.position,
            }.Dispatch();
            SoundModule.PlayUISound(UISound.Click, gameObject);
        }

    }
}
