/*
 * Reward-box opening popup. Init resets the visuals and picks a timeline director by rarity;
 * tapping the box or the button plays that timeline. The FinishedTimeline handler pauses the
 * director, and Update, seeing it paused, lays out numReward card slots with tweens and then
 * slides in the confirm button, which hides the popup. Tweens are registered in ActiveTweenPool
 * under hash codes so that InitView can kill them on reset.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Melvezo;
using IxmeZa;

namespace ClientMV.UI
{
    internal class RandomBoxPopup : MVUIPartBehaviour
    {
        /// <summary>
        /// Only Uncommon has its own director and status; the other three rarities share the
        /// single-box setup.
        /// </summary>
        public enum RandomBoxRarity { Single, Common, Uncommon, Rare }

        [TitleAttribute("Rewards")]
        [SerializeField]
        private RandomBoxRarity rarity;

        [TitleAttribute("CardList")]
        [SerializeField]
        private GameObject rewardsSlotPrefab;

        /// <summary>
        /// Card count drives the layout: up to 4 cards form one row, more form two.
        /// </summary>
        [SerializeField]
        private int numReward = 7;

        [SerializeField]
        private int colDistance = 136;

        [SerializeField]
        private int rowDistance = 235;

        [TitleAttribute("Tween")]
        [SerializeField]
        private float tweenDuration = 0.45f;

        [SerializeField]
        private float tweenDelay = 0.1f;

        [SerializeField]
        private Ease tweenEase = Ease.OutBack;

        [SerializeField]
        private float startScale = 0.7f;

        [SceneObject("./ConfirmButton")]
        private Button confirmButton;
        [SceneObject("./RewardsCardListContainer")]
        private Transform cardListContainer;
        [SceneObject("./Button")]
        private Button button;
        [SceneObject("./RewardsBox/HitBox")]
        private Button hitBox;
        [SceneObject("./RewardsBox")]        
        private StatusSelector boxStatusSelector;
        [SceneObject("./RewardsBox/Single")]
        private PlayableDirector director_single;
        [SceneObject("./RewardsBox/Uncommon")]
        private PlayableDirector director_uncommon;
        
        /// <summary>
        /// Set by OpenBox and cleared by Update once the director pauses, so ShowCards runs once
        /// per opening.
        /// </summary>
        private bool isPlayedDirector = false;
        private float confirmButtonDefaultY;
        private PlayableDirector currentDirector;

        protected override void Awake()
        {
            base.Awake();

            // Captured before any tween moves the button, so it is the target the button slides
            // back to.
            confirmButtonDefaultY = confirmButton.transform.localPosition.y;

            Init();
            Show();
        }

        [UnityHandler]
        private void Update()
        {
            // Pausing happens in the FinishedTimeline handler; this check turns that pause into
            // the card reveal on the next frame.
            if (isPlayedDirector == true && currentDirector.state == PlayState.Paused)
            {
                isPlayedDirector = false;
                ShowCards();
            }
        }

        [Handler("FinishedTimeline")]
        private void Handler(OnGraphStartMessage msg)
        {
            // Pausing rather than stopping the director leaves it in the Paused state that Update
            // looks for.
            currentDirector.Pause();
        }

        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        public void Init()
        {
            Debug.Log("### Init");

            InitView();
            InitEvent();

            // Init leaves the popup inactive; Show must be called to display it.
            this.SetActive(false);
        }
        
        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        public void Show()
        {
            Debug.Log("### Show");
            
            this.SetActive(true);
        }

        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        public void Hide()
        {
            Debug.Log("### Hide");
            
            this.SetActive(false);
        }
        
        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        private void InitView()
        {
            // Kills the sequence and button tween that ShowCards registered under these hash
            // codes, so a reset does not keep animating cleared cards.
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);
            ActiveTweenPool.Instance.Kill(confirmButton.GetHashCode(), false);

            isPlayedDirector = false;
            hitBox.interactable = true;
            cardListContainer.ClearChildren();
            confirmButton.SetActive(false);
            
            director_single.Stop();
            director_single.gameObject.SetActive(false);

            director_uncommon.Stop();
            director_uncommon.gameObject.SetActive(false);

            // Selects the status and director for the box animation; the chosen director is the
            // only one left active.
            switch (rarity)
            {
                case RandomBoxRarity.Single:
                    boxStatusSelector.Set("InitSingle");
                    currentDirector = director_single;
                    currentDirector.gameObject.SetActive(true);
                    break;
                case RandomBoxRarity.Common:
                    boxStatusSelector.Set("InitSingle");
                    currentDirector = director_single;
                    currentDirector.gameObject.SetActive(true);
                    break;
                case RandomBoxRarity.Uncommon:
                    boxStatusSelector.Set("InitUncommon");
                    currentDirector = director_uncommon;
                    currentDirector.gameObject.SetActive(true);
                    break;
                case RandomBoxRarity.Rare:
                    boxStatusSelector.Set("InitSingle");
                    currentDirector = director_single;
                    currentDirector.gameObject.SetActive(true);
                    break;
            }
        }

        private void InitEvent()
        {
            confirmButton.onClick.AddListener(() => Hide());
            hitBox.onClick.AddListener(() => OpenBox());
            button.onClick.AddListener(() => OpenBox());
        }

        private void OpenBox()
        {
            Debug.Log("### Open");

            // Both the hit box and the button call OpenBox, so this guard stops a second tap from
            // replaying the timeline.
            if (hitBox.interactable == false)
            {
                return;
            }

            hitBox.interactable = false;
            isPlayedDirector = true;
            currentDirector.Play();
        }

        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        private void ShowCards()
        {
            Debug.Log("### ShowCards");
            
            // Example with 7 cards: rows 2, cols 4, colStartY 117.5, rowStartX 3 × 136 × −0.5 =
            // −204, so the first row sits at x −204, −68, 68, 204.
            var rows = numReward <= 4 ? 1 : 2;
            var cols = Mathf.CeilToInt((float)numReward / (float)rows);

            var colStartY = numReward <= 4 ? 0 : rowDistance * 0.5f;
            var rowStartX = (cols - 1) * colDistance * -0.5f;

            var sequence = DOTween.Sequence();

            for (int i = 0; i < numReward; i++)
            {
                var posX = i % cols * colDistance + rowStartX;
                var posY = i < cols ? colStartY : colStartY - rowDistance;

                // From index cols − 1 onward, rowStartX is re-centred for the remaining cards;
                // with 7 cards it becomes −136, giving the second row x −136, 0, 136. Index 3
                // still uses the old value because posX was computed first.
                if (i + 1 >= cols)
                {
                    // next row
                    rowStartX = (numReward - cols - 1) * colDistance * -0.5f;
                }

                // Each card starts at (0, −364) at startScale; Join makes all cards scale to 1
                // after tweenDelay and move to their slots at the same time.
                var cardObj = Instantiate(rewardsSlotPrefab, cardListContainer);
                cardObj.transform.localScale = new Vector3(startScale, startScale, 1f);
                cardObj.transform.localPosition = new Vector3(0, -364);

                sequence
                    .Join(cardObj.transform.DOScale(Vector3.one, tweenDuration).SetDelay(tweenDelay))
                    .Join(cardObj.transform.DOLocalMove(new Vector3(posX, posY), tweenDuration).SetEase(tweenEase))
                    ;
            }

            // After all card tweens plus 0.3 s, the confirm button appears at y −350 and eases up
            // to its original y.
            sequence.AppendDelayedCallback(0.3f, ()=> {
                confirmButton.SetActive(true);
                confirmButton.transform.localPosition = new Vector3(0, -350);

                Tweener tweener = confirmButton.transform.DOLocalMoveY(confirmButtonDefaultY, 0.5f).SetEase(Ease.OutBack);
                ActiveTweenPool.Instance.Add(confirmButton.GetHashCode(), tweener);
            });

            sequence.Play();
            // Registered so that InitView can kill it.
            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);
        }
    }
}
