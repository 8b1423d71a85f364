/*
 * One reward slot that shows a plain typed reward, a card, a leader, shard powder or an item. The
 * status selector is set to the reward type's name, and rewardType records the current mode. Card
 * and leader slots can start face down, with their button clickable only then; a click hides the
 * glow and passes the slot's GameObject to the optional callback. Hide makes the slot transparent
 * and non-interactive. Show scales and fades it back in, then restores interaction. When
 * SetToShard(true) ran before Show, Show also starts a looping idle scale on the ShardPowder
 * child, and DestroyIdleTween stops it.
 */
using System;
using ClientMV.Localization;
using ClientMV.Sound;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class RewardSlot : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StatusSelector selector;

        [SceneObject("./Card")]
        private Button cardButton;

        [SceneObject("./Leader")]
        private Button leaderButton;

        [SceneObject("./ShardPowder")]
        private Button shardButton;

        [SceneObject("./Card/CARD_Compact_RT")]
        private CardView cardView;

        [SceneObject("./Leader/CARD_Leader_Compact")]
        private CardView leaderView;

        [SceneObject("./CardGlow")]
        private GameObject cardGlow;

        [SceneObject("./ItemIcon")]
        private Image itemIcon;

        [SceneObject("./Item/TitleText")]
        private Text itemNameText;

        [SceneObject("./ValueText")]
        private Text valueText;

        [SceneObject("./ShardPowder")]
        private Transform shardPowder;

        /// <summary>
        /// Exposes the ShardPowder transform, which is also the target of shardButton.
        /// </summary>
        public Transform ShardPower => shardPowder;

        public String CardName { get; private set; }

        public bool IsLeader { get; private set; }

        public RewardType RewardType => rewardType;

        /// <summary>
        /// Callback passed to SetCardData or SetLeader; it receives this slot's GameObject when a
        /// card, leader or shard button is clicked.
        /// </summary>
        private Action<GameObject> onOpenCard;

        /// <summary>
        /// Looping tween started by SetIdleTween and killed by DestroyIdleTween.
        /// </summary>
        private Tween idleTween;
        /// <summary>
        /// Set by SetToShard and read by Show to decide whether to start the idle tween.
        /// </summary>
        private bool hasIdleTween = false;
        private RewardType rewardType;

        protected override void Awake()
        {
            base.Awake();

            shardButton.onClick.AddListener(OnOpenCard);
            cardButton.onClick.AddListener(OnOpenCard);
            leaderButton.onClick.AddListener(OnOpenCard);
            cardGlow.SetActive(false);
        }

        public void SetData(string rewardType, int count)
        {
            // Enum.Parse throws when the string is not a RewardType name, and the match is
            // case-sensitive.
            this.rewardType = (RewardType)Enum.Parse(typeof(RewardType), rewardType);
            // In this method rewardType is the string parameter, not the field, so the selector
            // and the object name use the text exactly as passed.
            selector.Set(rewardType.ToString());
            FontManager.CheckDefaultFont(valueText).text = count.ToString();
            gameObject.name = $"RewardsSlot {rewardType}";
        }

        public void SetCardData(CardData cardData, int level, int count, bool isBack = false, Action<GameObject> onOpenCard = null)
        {
            CardName = cardData.name;
            IsLeader = false;
            rewardType = RewardType.Card;
            selector.Set(RewardType.Card.ToString());
            this.onOpenCard = onOpenCard;
            cardView.Set(cardData, level, 0);
            cardView.IsBackSide = isBack;
            // The card button is clickable only while the back side is shown.
            cardButton.interactable = isBack;
            FontManager.CheckDefaultFont(valueText).text = count.ToString();
            gameObject.name = $"RewardsSlot Card";
        }

        public void SetLeader(CardData cardData, int count, bool isBack = false, Action<GameObject> onOpenCard = null)
        {
            CardName = cardData.name;
            IsLeader = true;
            rewardType = RewardType.Leader;
            selector.Set(RewardType.Leader.ToString());
            this.onOpenCard = onOpenCard;
            // Leaders are always shown at level 1.
            leaderView.Set(cardData, 1, 0);
            leaderView.IsBackSide = isBack;
            leaderButton.interactable = isBack;
            // Leader slots show no count.
            FontManager.CheckDefaultFont(valueText).text = string.Empty;
            gameObject.name = $"RewardsSlot Card";
        }

        public void SetToShard(bool active)
        {
            if (active)
            {
                rewardType = RewardType.ShardPowder;
                selector.Set(RewardType.ShardPowder.ToString());
            }
            else
            {
                // Turning shard mode off restores Leader or Card according to IsLeader, which
                // SetCardData and SetLeader set.
                rewardType = IsLeader ? RewardType.Leader : RewardType.Card;
                selector.Set(rewardType.ToString());
            }
            // In shard mode only the shard button reacts; outside it only the card and leader
            // buttons do.
            hasIdleTween = active;
            cardButton.interactable = !active;
            leaderButton.interactable = !active;
            shardButton.interactable = active;
        }

        public void SetItem(string productType, string productName, int count, string imagePath)
        {
            rewardType = RewardType.Item;
            SetStatus(RewardType.Item);
            var itemName = string.Empty;
            // Only the RandomBox and Deck product types get a translated name; any other type
            // leaves the name empty.
            if (productType == "RandomBox")
            {
                var randomBox = RandomBoxDataRepository.GetRandomBoxData(productName);
                itemName = LocalizationDataRepository.TranslateText(randomBox.DisplayNameKey);
            }
            else if (productType == "Deck")
            {
                var deck = InitialDeckDataRepository.Get(productName);
                itemName = LocalizationDataRepository.TranslateText(deck.DisplayNameKey);
            }

            itemIcon.sprite = BundleResources.Load<Sprite>(imagePath);
            FontManager.CheckDefaultFont(itemNameText).text = itemName;
            FontManager.CheckDefaultFont(valueText).text = count.ToString();
        }

        public void SetStatus(RewardType type)
        {
            selector.Set(type.ToString());
        }

        private void OnOpenCard()
        {
            cardGlow.SetActive(false);
            onOpenCard?.Invoke(this.gameObject);
        }

        public void Hide()
        {
            // The same CanvasGroup is later faded back in by Show.
            var canvasGroup = this.GetOrAddComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0.0f;
        }

        public void Show()
        {
            // Returns early so no tween targets a destroyed object.
            if (this.IsDestroyed())
            {
                return;
            }

            var seq = DOTween.Sequence();
            // The slot starts at three times its size and shrinks to normal over 0.3 seconds with
            // an overshoot. The join makes the 0.05 second fade run at the same time.
            transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
            seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack));

            var canvasGroup = this.GetOrAddComponent<CanvasGroup>();
            seq.Join(canvasGroup.DOFade(1.0f, 0.05f));

            if (hasIdleTween)
            {
                // The idle tween starts only after the scale-in has finished.
                seq.AppendCallbackFix(SetIdleTween);
            }

            // Interaction comes back only at the end of the sequence, so the slot cannot be
            // clicked mid-animation.
            seq.AppendCallbackFix(() =>
            {
                canvasGroup.interactable = true;
            });

            // The sound plays when Show is called, not when the sequence ends.
            SoundModule.PlaySoundGroup("Bf_Card_PutDown");
        }

        /// <summary>
        /// Loop settings come from presentation data. SetLoops(-1) repeats the scale forever until
        /// the tween is killed.
        /// </summary>
        public void SetIdleTween()
        {
            var tweenScale = PresentationDataRepository.Data.CardGetData.IdleTweenScale;
            var tweenDuration = PresentationDataRepository.Data.CardGetData.IdleTweenDuration;
            var tweenLoopType = PresentationDataRepository.Data.CardGetData.IdleTweenLoopType;
            idleTween = transform.FindChildByName("ShardPowder").DOScale(tweenScale, tweenDuration).SetLoops(-1, tweenLoopType);
        }        

        /// <summary>
        /// Kills the idle loop and returns ShardPowder to normal scale over 0.3 seconds.
        /// </summary>
        public void DestroyIdleTween()
        {
            idleTween.Kill();
            transform.FindChildByName("ShardPowder").DOScale(Vector3.one, 0.3f);

            SoundModule.PlaySoundGroup("UI_Card_Reward_Click_Impact");
        }

        /// <summary>
        /// Shorthand for a front-facing card at level 1 with no click callback.
        /// </summary>
        public void SetCardData(CardData cardData, int count)
        {
            SetCardData(cardData, 1, count);
        }
    }
}
