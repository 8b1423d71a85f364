/*
 * Runs the local player's hand of cards in a duel scene. It creates, pools and lays out card
 * views, animates draws from the library and returns back to it, and turns pointer input into
 * previews, reordering and replace marks. A finite-state machine handles input: its handlers react
 * to events on the "CardSprite" and "DetailCard" channels and move from default to pushed, then to
 * the detail preview or to dragging, and back to default. handCardElements holds the hand order
 * that CalculatePosition lays out. The view pool is keyed by card name and usage; Preload fills it
 * after OnRegistered has created its root. Each draw animation raises a counted input lock that is
 * released as the draws finish.
 */
using ClientMV.Cutscene;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI;
using static ClientMV.UI.Modal.ModalModule;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using static ClientMV.DuelScene.Leader;
using SELRINOR.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;



namespace ClientMV.DuelScene
{
    /// <summary>
    /// Registered as a Module, it gets collaborators through [Injection], scene objects through
    /// [SceneObject] paths and duel messages through [Handler] methods. OnRegistered must run
    /// before Preload, which needs poolRoot. Initialize must run before any drag, which needs the
    /// ready effect.
    /// </summary>
    public class MyPlayerHandModule : Module
    {
        [Injection]
        private DetailCardModule detailCardModule = null;
        [Injection]
        private BattlefieldModule battlefield = null;

        /// <summary>
        /// Asks for one card to leave the hand. IsDiscard chooses the animated return to the
        /// library over immediate removal. The discard-all handler sets IsMultiple when it sends
        /// more than one call.
        /// </summary>
        public class RemoveCardCall : MessageBase
        {
            public int CardID;
            public bool IsDiscard;
            public bool IsMultiple;
        }

        public class HideHandMessage : PresentationMessageBase
        {
        }

        public class ShowHandMessage : PresentationMessageBase
        {
        }
        
        public class RearrangeCardCall : MessageBase
        {
        }

        public class BlockAnotherActionMessage : PresentationMessageBase
        {
        }

        public class PlayDisappearCardMessage : PresentationMessageBase
        {
        }

        /// <summary>
        /// States of the input machine. A press moves HandCardDefault to HandCardPushed, a click
        /// opens the detail preview (DetailDefault), and a drag from the preview passes
        /// DetailDragReady and then DetailDrag. A drag from the hand goes straight to HandCardDrag,
        /// and all paths end back in HandCardDefault.
        /// </summary>
        public enum HandCardEventState
        {
            HandCardDefault,
            HandCardPushed,
            HandCardDrag,
            DetailDefault,
            DetailDragReady,
            DetailDrag
        }

        /// <summary>
        /// Each card can have three views: Hand is the small in-hand view, Detail the large face,
        /// and Dummy a back-side copy that follows the card during a draw. Their numeric values
        /// index the initPosCard, initRotCard and initScaleCard arrays.
        /// </summary>
        public enum CardUsage
        {
            Hand,
            Dummy,
            Detail
        }

        private const string cardHandRTPrefab = "Prefabs/UI/Card/CARD_Hand_RT";
        private const string cardHandPrefab = "Prefabs/UI/Card/CARD_Hand";
        private const string cardDetailPrefab = "Prefabs/UI/Card/CARD_Detail";

        public Transform Layer { get { return myPlayerHandLayer; } }

        /// <summary>
        /// Counts only cards in handCardElements, so a card taken out for removal or for its return
        /// to the library no longer counts, even while its object is still on screen.
        /// </summary>
        public int HandCount { get { return handCardElements.Count; } }

        private PlayerNo playerNo = default(PlayerNo);

        /// <summary>
        /// Seconds into the current glow half-cycle, wrapped by Update to stay below
        /// PlayerHand.GlowTime. UpdateDisable uses it to start new glows in step with those already
        /// running.
        /// </summary>
        private float currentGlowTime = 0f;
        /// <summary>
        /// Flips each time the glow timer wraps, telling UpdateDisable which half of the glow cycle
        /// is running.
        /// </summary>
        private bool backCycle = false;

        /// <summary>
        /// While true, presses on hand cards are ignored. It is set from InputLock messages and
        /// held while any draw animation runs.
        /// </summary>
        private bool inputLock = false;

        /// <summary>
        /// Replacing and swapping are turned off separately: the first stops cards being flipped
        /// for replacement, the second stops reordering by drag.
        /// </summary>
        private bool isCardReplaceDisabled = false;
        private bool isCardSwapDisabled = false;

        private bool isCampaign = false;
        /// <summary>
        /// Number of draw animations in progress. The input lock is taken when this rises from zero
        /// and released only when it falls back to zero.
        /// </summary>
        private int onDrawingCardCount = 0;

        [SceneObject("Root/MyPlayerHandLayer")]
        private Transform myPlayerHandLayer = null;
        [SceneObject("Root/MyPlayerHandLayer/RemoveRoot")]
        private Transform removeRoot = null;
        /// <summary>
        /// This field and the next bind the same MyPlayerHand object, one as its Transform and one
        /// as its inspector component.
        /// </summary>
        [SceneObject("Root/MyPlayerHandLayer/MyPlayerHand")]
        private Transform transform = null;
        [SceneObject("Root/MyPlayerHandLayer/MyPlayerHand")]
        private MyPlayerHandInspector myPlayerHandInspector = null;
        [SceneObject("Root/MyPlayerHand")]
        private RectTransform myPlayerHandRect = null;
        [SceneObject("Root/Front Layers")]
        private Canvas frontLayersCanvas = null;
        [SceneObject("Root/GameCamera")]
        private Camera gameCamera = null;

        /// <summary>
        /// Looping ready effect placed over the dragged card; it only shows through
        /// cardInReadyCanvasGroup once the card is pulled above the hand line.
        /// </summary>
        private ParticleSystem cardInReadyEffect = null;
        /// <summary>
        /// Ratios of screen size to hand canvas size, set in Initialize; for example a
        /// 1920-pixel-wide screen over a 1280-unit canvas gives 1.5.
        /// </summary>
        private float dragScalerX = 0f;
        private float dragScalerY = 0f;
        /// <summary>
        /// Inactive card views under poolRoot, keyed "cardName/usage", with at most one view per
        /// key. SpawnCard takes views from it and DespawnCard returns them.
        /// </summary>
        private Dictionary<string, CardView> pooledCards = new Dictionary<string, CardView>();
        private FSM<HandCardEventState> handCardEventFSM = new FSM<HandCardEventState>();
        /// <summary>
        /// Hand order: the list index is the slot passed to CalculatePosition, and
        /// CheckCardCollider reorders the list during a drag.
        /// </summary>
        private List<HandCardElement> handCardElements = null;
        /// <summary>
        /// Card being previewed or dragged; InitiliazeMoveStartElem caches its RectTransform and
        /// CanvasGroup in the next two fields. All three are null when nothing is held.
        /// </summary>
        private HandCardElement moveStartHandCard = null;
        private CanvasGroup moveStartCanvasGroup = null;
        private RectTransform moveStartRect = null;
        private CanvasGroup cardInReadyCanvasGroup = null;

        /// <summary>
        /// Anchored position the held card had when its drag began; the ghost and flip thresholds
        /// are measured from it.
        /// </summary>
        private Vector2 handCardOrigin = new Vector2(0f, 0f);
        /// <summary>
        /// Offset from the pointer to the held card, so the card keeps the spot where it was
        /// grabbed instead of jumping under the pointer.
        /// </summary>
        private Vector2 downPosToCardCenter = new Vector2(0f, 0f);
        /// <summary>
        /// Pointer position where a drag from the detail preview began, compared against the
        /// 100-unit threshold.
        /// </summary>
        private Vector3 startPosition = Vector3.zero;
        /// <summary>
        /// Last anchored position of the dragged card. It places the destroy effect and is
        /// GetReleasedPoint's answer once the card has left the hand.
        /// </summary>
        private Vector2 lastPosition = Vector2.zero;
        /// <summary>
        /// Whether the held card is currently turned to its back side; it becomes the card's
        /// MarkDiscard when the card is let go.
        /// </summary>
        private bool turnCard = false;

        /// <summary>
        /// Guards hide and show so that each relative 500-unit move happens once per change of
        /// state.
        /// </summary>
        private bool isHide = false;

        /// <summary>
        /// Off-to-the-side, world-space canvas root that parents pooled views. OnRegistered creates
        /// it and PreloadEnd deactivates it.
        /// </summary>
        private GameObject poolRoot = null;
        /// <summary>
        /// Prefab transforms per CardUsage, filled by Preload; SpawnCard applies the rotation and
        /// scale entries to each view it hands out.
        /// </summary>
        private Vector3[] initPosCard = null;
        private Quaternion[] initRotCard = null;
        private Vector3[] initScaleCard = null;

        /// <summary>
        /// IDs of cards whose return to the library is still in its first move. While any remain,
        /// dragging does not swap card order.
        /// </summary>
        private Queue<int> discardQueue = null;

        /// <summary>
        /// Set from outside. UpdateDisable reads it to decide whether cards can be played, and
        /// CancelHoldingCard reads it when laying a released card back.
        /// </summary>
        public bool IsMyTurnAndPhase
        {
            get; set;
        }

        /// <summary>
        /// True while at least one discard animation is still rising out of the hand.
        /// </summary>
        private bool DoingDiscard
        {
            get { return discardQueue.Count > 0; }
        }

        /// <summary>
        /// Set by Preload when the graphics quality option is LowQuality. Then nothing is pooled
        /// and DespawnCard destroys views instead of keeping them.
        /// </summary>
        private bool isMemorySave = false;
        /// <summary>
        /// Set from isPvp in Initialize; when true, MakeHandCard shows each card's watch marker
        /// from CardDesc.IsVisible.
        /// </summary>
        private bool isWatchVisualized = false;

        /// <summary>
        /// First copies the hand and detail prefabs' transforms into the per-usage arrays. Then,
        /// unless in memory-save mode, it creates one view for every usage of every listed card.
        /// Each pair is a card name and its level; a card named A yields keys "A/Hand", "A/Dummy"
        /// and "A/Detail". It must follow OnRegistered, which creates poolRoot.
        /// </summary>
        public void Preload(List<KeyValuePair<string, int>> myCards)
        {
            this.isMemorySave = GraphicsConfigValueExtMethod.GetValueQualityOption(GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.Quality)) == GraphicsConfigModule.QualityOption.LowQuality;

            Transform pref;
            // Campaign mode uses the plain hand prefab and other modes the RT variant, matching
            // the choice CreateHandCardView makes for most cards.
            if (isCampaign)
            {
                pref = BundleResources.Load<Transform>(cardHandPrefab);
                pref.localPosition = Vector3.zero;
            }
            else
            {
                pref = BundleResources.Load<Transform>(cardHandRTPrefab);
            }
            // The arrays are sized by the number of CardUsage values, three, so each usage has its
            // own slot.
            initPosCard = new Vector3[Enum.GetValues(typeof(CardUsage)).Length];
            initRotCard = new Quaternion[Enum.GetValues(typeof(CardUsage)).Length];
            initScaleCard = new Vector3[Enum.GetValues(typeof(CardUsage)).Length];

            initPosCard[(int)CardUsage.Hand] = pref.localPosition;
            initRotCard[(int)CardUsage.Hand] = pref.localRotation;
            initScaleCard[(int)CardUsage.Hand] = pref.localScale;

            var pref2 = BundleResources.Load<Transform>(cardDetailPrefab);
            // Detail and Dummy both come from the detail prefab, so they share one initial
            // transform.
            initPosCard[(int)CardUsage.Detail] = initPosCard[(int)CardUsage.Dummy] = pref2.localPosition;
            initRotCard[(int)CardUsage.Detail] = initRotCard[(int)CardUsage.Dummy] = pref2.localRotation;
            initScaleCard[(int)CardUsage.Detail] = initScaleCard[(int)CardUsage.Dummy] = pref2.localScale;

            // The transform arrays are filled even in memory-save mode because SpawnCard needs
            // them; only the pre-spawning is skipped.
            if (this.isMemorySave)
            {
                return;
            }

            foreach (var card in myCards)
            {
                var cardData = DB.CardDataRepository.GetCardData(card.Key);

                foreach (CardUsage usage in Enum.GetValues(typeof(CardUsage)))
                {
                    string key = $"{card.Key}/{usage}";
                    var spawned = CreateCardView(card.Key, card.Value, cardData, usage, poolRoot.transform);
                    spawned.gameObject.name = key;
                    this.pooledCards[key] = spawned;
                }
            }
        }

        /// <summary>
        /// Hides every pooled view at once by deactivating their common root; call it once Preload
        /// has finished.
        /// </summary>
        public void PreloadEnd()
        {
            this.poolRoot.SetActive(false);
        }

        /// <summary>
        /// Sends hand views to the hand factory and both Detail and Dummy to the detail factory;
        /// SpawnCard turns a Dummy to its back afterwards.
        /// </summary>
        CardView CreateCardView(string cardName, int level, CardData cardData, CardUsage usage, Transform parent)
        {
            switch (usage)
            {
                case CardUsage.Hand:
                    return CreateHandCardView(cardName, level, cardData, parent);
                case CardUsage.Detail:
                case CardUsage.Dummy:
                    return CreateDetailCardView(cardName, level, cardData, parent);
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns a ready view for a card and usage. It reuses the pooled view under key
        /// "name/usage" when there is one and creates a new one otherwise. Either way the view is
        /// renamed to that key, because DespawnCard uses the object's name as the pool key when the
        /// view comes back.
        /// </summary>
        CardView SpawnCard(string cardName, int level, CardData cardData, CardUsage usage, Transform parent)
        {
            string key = $"{cardName}/{usage}";
            CardView view;
            if (!this.pooledCards.TryGetValue(key, out view))
            {
                view = CreateCardView(cardName, level, cardData, usage, parent);
            }
            else
            {
                this.pooledCards.Remove(key);
                view.transform.SetParent(parent);
            }

            view.gameObject.name = key;

            // Position is zeroed under the new parent, while rotation and scale come from the
            // prefab values saved in Preload.
            view.transform.localPosition = Vector3.zero;
            view.transform.localRotation = this.initRotCard[(int)usage];
            view.transform.localScale = this.initScaleCard[(int)usage];
            view.gameObject.SetActive(true);

            view.EnableAutoFlip();

            // A Dummy is the back of the card that travels with a draw, so it always starts turned
            // to its back side.
            if (usage == CardUsage.Dummy)
            {
                view.IsBackSide = true;
            }

            // The HitBox is switched on at every spawn, so a view reused from the pool receives
            // input again.
            var hitBox = view.transform.FindChildByName("HitBox").gameObject;
            hitBox.SetActive(true);

            // In campaign mode an empty child named temporary is added. AddCardDirect parents its
            // mask effect to it, and DespawnCard destroys it before pooling.
            if (isCampaign)
            {
                GameObject temporary = new GameObject("temporary");
                temporary.transform.SetParent(view.transform, false);
            }

            return view;
        }

        /// <summary>
        /// Returns a view to the pool under the given key, normally the name SpawnCard gave it. If
        /// a different view already sits under that key, that view is destroyed, so the pool keeps
        /// one view per key. In memory-save mode the view is destroyed outright.
        /// </summary>
        public void DespawnCard(string objName, CardView obj)
        {
            if (isMemorySave)
            {
                GameObject.Destroy(obj.gameObject);
                return;
            }

            string key = objName;
            obj.transform.SetParent(poolRoot.transform);

            if (pooledCards.ContainsKey(key) && pooledCards[key] != obj)
            {
                GameObject.Destroy(pooledCards[key].gameObject);
            }

            obj.DisableAutoFlip();

            if (isCampaign)
            {
                obj.gameObject.FindChild("temporary").DestroySelf();
            }

            this.pooledCards[key] = obj;
        }

        /// <summary>
        /// Sets up per-registration state: the discard queue, the hand list, the glow timer, the
        /// FSM starting in HandCardDefault, and the pool root.
        /// </summary>
        public override void OnRegistered()
        {
            discardQueue = new Queue<int>();

            // ignoreReversedGraphics is cleared so that cards turned 180 degrees to their back
            // still receive raycasts.
            myPlayerHandLayer.GetComponent<GraphicRaycaster>().ignoreReversedGraphics = false;
            handCardElements = new List<HandCardElement>();
            currentGlowTime = 0f;
            backCycle = false;

            handCardEventFSM.Setup(this, HandCardEventState.HandCardDefault);

            poolRoot = new GameObject("CardPoolRoot");
            // The pool root sits 10000 units to the side, so pooled views stay far from the play
            // area even while still active before PreloadEnd.
            poolRoot.transform.localPosition = new Vector3(10000, 0, 0);
            var poolRootCanvas = poolRoot.GetOrAddComponent<Canvas>();
            poolRootCanvas.renderMode = RenderMode.WorldSpace;
            poolRootCanvas.worldCamera = gameCamera;
            poolRoot.SetActive(true);
        }

        public override void OnUnregistering()
        {
            GameObject.Destroy(poolRoot);
        }

        /// <summary>
        /// Advances the shared glow timer and ticks the FSM, which drives Updating handlers such as
        /// DetailDefault and DetailDrag. It does nothing until the DB is initialized.
        /// </summary>
        public override void Update()
        {
            if (!DB.IsInitialized)
                return;

            currentGlowTime += Time.deltaTime;

            // When the timer passes one GlowTime it wraps and flips the half-cycle flag; with
            // GlowTime 1, a timer of 1.2 becomes 0.2 and backCycle toggles.
            if (currentGlowTime / DB.PresentationDataRepository.Data.PlayerHand.GlowTime > 1.0f)
            {
                currentGlowTime = currentGlowTime % DB.PresentationDataRepository.Data.PlayerHand.GlowTime;
                backCycle = !backCycle;
            }

            handCardEventFSM.Update();
        }

        /// <summary>
        /// Stores the player and the watch setting, computes the drag scalers, and instantiates the
        /// ready effect hidden under the hand layer. The drag code needs that effect and its
        /// CanvasGroup.
        /// </summary>
        public void Initialize(PlayerNo pno, bool isPvp)
        {
            playerNo = pno;
            isWatchVisualized = isPvp;

            var canvas = transform.GetComponentInParent<Canvas>();
            var canvasRT = canvas.GetComponent<RectTransform>();

            dragScalerX = Screen.width / canvasRT.sizeDelta.x;
            dragScalerY = Screen.height / canvasRT.sizeDelta.y;

            cardInReadyEffect = EffectPrefabPool.Instantiate("Prefabs/FX/Fx_Handcard_loop", myPlayerHandLayer, null).GetComponent<ParticleSystem>();
            cardInReadyCanvasGroup = cardInReadyEffect.GetOrAddComponent<CanvasGroup>();
            cardInReadyEffect.gameObject.SetActive(false);
        }

        public bool IsInputLocked()
        {
            return inputLock;
        }

        public void SetInputLock(bool value)
        {
            inputLock = value;
        }

        /// <summary>
        /// Turning replacement off also turns every marked card face up and clears its mark, so no
        /// card stays queued for replacement.
        /// </summary>
        public void SetCardReplaceDisabled(bool value)
        {
            isCardReplaceDisabled = value;

            if (isCardReplaceDisabled)
            {
                foreach (var card in handCardElements)
                {
                    if (card.MarkDiscard)
                    {
                        card.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.15f);
                        card.MarkDiscard = false;
                    }
                }
            }
        }

        public void SetCardSwapDisabled(bool value)
        {
            isCardSwapDisabled = value;
        }

        /// <summary>
        /// Campaign mode is only ever switched on here, and only for stage IDs up to 100001. It
        /// affects the prefab choice in Preload and CreateHandCardView and the temporary child in
        /// SpawnCard, so set it before those run.
        /// </summary>
        public void SetupCampaign(int stageID)
        {
            if (stageID <= 100001)
            {
                isCampaign = true;
            }
        }

        /// <summary>
        /// Bounces the card back to its slot's height over half a second; only Y is tweened, so X
        /// is left where it is.
        /// </summary>
        public void ReturnToHand(HandCardElement elem)
        {
            float duration = 0.5f;
            Vector3 destLocalPosition = CalculatePosition(elem.GetHandIndex());
            var tweener = elem.transform.DOLocalMoveY(destLocalPosition.y, duration, false);
            tweener.SetEase(DG.Tweening.Ease.OutBounce);
        }

        public void RearrangeAfterUseCard()
        {
            RearrangeHandCards(HandCount, HandCount);
        }

        [Handler]
        void OnHandle(RearrangeCardCall msg)
        {
            RearrangeHandCards(HandCount, HandCount);
        }

        [Handler]
        void OnHandle(BlockAnotherActionMessage msg)
        {
            UpdateDisableAll();
        }

        /// <summary>
        /// Plays the outline effect on each card in hand order, one after another, spaced by
        /// EachCardOutlineDelay; with four cards and a delay of 0.1, the last starts at 0.3
        /// seconds.
        /// </summary>
        public void PlayCardOutlineGlow()
        {
            var s = DOTween.Sequence();
            foreach (var card in handCardElements)
            {
                s.AppendCallbackFix(() =>
                {
                    EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_UI_HandCardOutline", card.transform, true, null, null, false);
                });
                s.AppendIntervalFix(DB.PresentationDataRepository.Data.BattlefieldRadar.EachCardOutlineDelay);
            }
        }

        public HandCardEventState FSMState
        {
            get { return handCardEventFSM == null ? HandCardEventState.HandCardDefault : handCardEventFSM.CurrentState; }
        }

        /// <summary>
        /// Entering the default state turns the hand colliders off and forgets the held card.
        /// Colliders are needed only while a card is pressed or dragged, for CheckCardCollider's
        /// raycast.
        /// </summary>
        [FSM(HandCardEventState.HandCardDefault), Handler("CardSprite")]
        void HandCardDefault(BeginState e)
        {
            DisableHandColliderAll();

            InitiliazeMoveStartElem();
            handCardOrigin = Vector2.zero;
        }

        /// <summary>
        /// A press is ignored while input is locked or the detail card module is absent, open, or
        /// in use or move mode. Otherwise colliders go on and the state becomes HandCardPushed.
        /// Unless the duel disables it, the recommended slots are then updated for the pressed
        /// card.
        /// </summary>
        [FSM(HandCardEventState.HandCardDefault), Handler("CardSprite")]
        void HandCardDefault(MVUIInputModule.MVUIDown msg)
        {
            if (inputLock == true
                || detailCardModule == null
                || detailCardModule.IsUseMode()
                || detailCardModule.IsMoveMode()
                || detailCardModule.IsOpen() == true)
            {
                return;
            }

            EnableHandColliderAll();
            handCardEventFSM.SwitchTo(HandCardEventState.HandCardPushed);

            var mainModl = GameSystem.FindModule<DuelSceneMainModule>();
            var elem = msg.GameObject.GetComponentInParent<HandCardElement>();
            var card = elem.CardDesc;

            if (!mainModl.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableSlotRecommend))
            {
                mainModl.UpdateRecommendSlot(card.CardId);
            }
        }

        /// <summary>
        /// A click without a drag opens the detail preview. A card counts as usable when at least
        /// one battlefield slot accepts it: character cards are tried as recruit actions and event
        /// cards as action-card use, stopping at the first valid slot. Other card types stay
        /// unusable.
        /// </summary>
        [FSM(HandCardEventState.HandCardPushed), Handler("CardSprite")]
        void HandCardPushed(MVUIInputModule.MVUIClick msg)
        {
            DisableHandColliderAll();

            var elem = msg.GameObject.GetComponentInParent<HandCardElement>();
            var card = elem.CardDesc;

            var module = GameSystem.FindModule<DuelModule>();
            bool isUsable = false;

            // 사용 가능 조건
            var data = DB.CardDataRepository.GetCardData(card);

            if (data.cardType.IsCharacterCard())
            {
                foreach (SlotEnum slot in module.Duel.Battlefield.GetSlotEnumList())
                {
                    var action = new DuelActionRecruitCharacter(module.Duel.MyPlayerNo, card.CardId, slot);
                    if (module.IsValidAction(action))
                    {
                        isUsable = true;
                        break;
                    }
                }
            }
            else if (data.cardType == CardType.EventCard)
            {
                foreach (SlotEnum slot in module.Duel.Battlefield.GetSlotEnumList())
                {
                    var action = new DuelActionUseActionCard(module.Duel.MyPlayerNo, card.CardId, slot);
                    if (module.IsValidAction(action))
                    {
                        isUsable = true;
                        break;
                    }
                }
            }

            // The popup is shown unless the duel disables it or names the one card allowed to pop
            // up; with that name set to A, clicking card B shows nothing.
            bool isShow = module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableDetailCardPopup) == false;
            if (module.Duel.checkDetailPopupCardName.IsNullOrEmpty() == false)
            {
                if (module.Duel.checkDetailPopupCardName != card.Name)
                {
                    isShow = false;
                }
            }

            if (isShow)
            {
                // The replace mark is offered only for a card not yet replaced, and only when the
                // duel does not disable replacing.
                bool useReplaceMark = card.IsReplaced == false && module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableCardReplace) == false;
                detailCardModule.Open(card, isUsable, false, true, useReplaceMark, msg.GameObject.transform.position);
            }

            // The state moves to DetailDefault even when no popup opened. DetailDefault then finds
            // the detail closed on its next update and returns to the default state.
            InitiliazeMoveStartElem(elem);

            handCardEventFSM.SwitchTo(HandCardEventState.DetailDefault);
        }

        /// <summary>
        /// Leaves the preview state as soon as the detail card is closed, by whatever means.
        /// </summary>
        [FSM(HandCardEventState.DetailDefault), Handler]
        void DetailDefault(Updating e)
        {
            if (detailCardModule.IsOpen() == false)
            {
                handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
            }
        }

        /// <summary>
        /// Clicking the detail card opens the character info for the card shown there; this handler
        /// is not tied to any FSM state.
        /// </summary>
        [Handler("DetailCard")]
        void DetailClick(MVUIInputModule.MVUIClick msg)
        {
            var open = new OpenAboutCharacter();
            open.CardName = detailCardModule.GetCardName();
            open.Dispatch();
            
            SoundModule.PlayUISound(UISound.Click);
        }

        /// <summary>
        /// Starting a drag on the detail card records the pointer and the held card's position; the
        /// drag takes over only after the threshold in DetailDragReady.
        /// </summary>
        [FSM(HandCardEventState.DetailDefault), Handler("DetailCard")]
        void DetailDefault(MVUIInputModule.MVUIBeginDrag msg)
        {
            startPosition = msg.Origin;
            handCardEventFSM.SwitchTo(HandCardEventState.DetailDragReady);

            handCardOrigin = moveStartRect.anchoredPosition;
        }

        [FSM(HandCardEventState.DetailDragReady), Handler("DetailCard")]
        void DetailDragReady(MVUIInputModule.MVUIDrag msg)
        {
            // Only a drag of more than 100 units from its start closes the preview and lifts the
            // hand card; moving from (0,0) to (60,80) is exactly 100 and does not yet trigger it.
            float distance = Vector3.Distance(startPosition, msg.Origin);
            if (distance > 100)
            {
                detailCardModule.Close();

                turnCard = moveStartHandCard.MarkDiscard;

                moveStartHandCard.transform.DOScale(new Vector3(DB.PresentationDataRepository.Data.PlayerHand.SelectCardScale, DB.PresentationDataRepository.Data.PlayerHand.SelectCardScale, 1), DB.PresentationDataRepository.Data.PlayerHand.SelectCardDuration).SetEase(DB.PresentationDataRepository.Data.PlayerHand.SelectCardEase);

                // The card snaps under the pointer here with no grab offset, unlike the begin-drag
                // from the hand.
                Vector2 position = ScreenPointToLocalPoint(msg.Origin);
                moveStartRect.anchoredPosition = position;

                handCardEventFSM.SwitchTo(HandCardEventState.DetailDrag);
            }
        }

        /// <summary>
        /// Polls the mouse every frame, because this drag began on the detail card, which has just
        /// closed, so no further drag events reach the hand. A drag message is built and sent on
        /// the CardSprite channel for other listeners. Then the swap, ghost and flip checks run as
        /// in HandCardDrag.
        /// </summary>
        [FSM(HandCardEventState.DetailDrag)]
        void DetailDrag(Updating e)
        {
            Vector3 currentMousePos = Input.mousePosition;

            Vector2 position = ScreenPointToLocalPoint(currentMousePos);
            moveStartRect.anchoredPosition = position;

            MVUIInputModule.MVUIDrag msg = new MVUIInputModule.MVUIDrag();
            msg.Origin = currentMousePos;
            msg.Delta = Vector2.zero;
            msg.GameObject = moveStartHandCard.gameObject;
            msg.Dispatch("CardSprite");

            CheckCardCollider();
            SetCardGhostByDistance(position);
            SetCardFlipByDistance(position);
            
            // Releasing the left button ends the drag: an up message is sent and the card is let
            // go, with its flip state applied as its replace mark.
            if (!Input.GetMouseButton(0))
            {
                handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);

                MVUIInputModule.MVUIUp up = new MVUIInputModule.MVUIUp();
                up.GameObject = moveStartHandCard.gameObject;
                up.Dispatch("CardSprite");

                CancelHoldingCard(false);
                handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
            }
        }

        /// <summary>
        /// Releasing without dragging returns to default, whose entry handler turns the colliders
        /// off again.
        /// </summary>
        [FSM(HandCardEventState.HandCardPushed), Handler("CardSprite")]
        void HandCardPushed(MVUIInputModule.MVUIUp msg)
        {
            handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
        }

        /// <summary>
        /// A drag from the hand lifts the card. It scales up, plays the hold sound, and records its
        /// origin and the pointer offset before entering HandCardDrag. turnCard starts from the
        /// card's current mark, so a card that is already marked starts out turned.
        /// </summary>
        [FSM(HandCardEventState.HandCardPushed), Handler("CardSprite")]
        void HandCardPushed(MVUIInputModule.MVUIBeginDrag msg)
        {
            var elem = msg.GameObject.GetComponentInParent<HandCardElement>();
            InitiliazeMoveStartElem(elem);

            turnCard = moveStartHandCard.MarkDiscard;

            float cardScale = DB.PresentationDataRepository.Data.PlayerHand.SelectCardScale;
            float duration = DB.PresentationDataRepository.Data.PlayerHand.SelectCardDuration;

            moveStartHandCard.transform.DOScale(new Vector3(cardScale, cardScale, 1), duration)
                .SetEase(DB.PresentationDataRepository.Data.PlayerHand.SelectCardEase);

            SoundModule.PlaySoundGroup("Bf_Card_Hold");

            handCardOrigin = moveStartRect.anchoredPosition;

            var downPosition = ScreenPointToLocalPoint(msg.Origin);
            var currentCardPosition = moveStartRect.anchoredPosition;
            // The added width cancels out in HandCardDrag, which subtracts it again, so the card
            // ends at its start plus the pointer's movement; a card at (100,0) pressed at (90,-20)
            // and dragged to (190,80) lands at (200,100).
            downPosToCardCenter = currentCardPosition - downPosition + new Vector2(myPlayerHandRect.rect.width, 0);

            handCardEventFSM.SwitchTo(HandCardEventState.HandCardDrag);
        }

        [FSM(HandCardEventState.HandCardDrag), Handler("CardSprite")]
        void HandCardDrag(MVUIInputModule.MVUIDrag msg)
        {
            // A drag with no held card, as after a draw has cancelled the hold, just returns to
            // default.
            if (moveStartHandCard == null)
            {
                handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
                return;
            }

            var downPosition = ScreenPointToLocalPoint(msg.Origin);
            var offset = downPosition - new Vector2(myPlayerHandRect.rect.width, 0);

            var currentCardPosition = offset + downPosToCardCenter;

            moveStartRect.anchoredPosition = currentCardPosition;
            lastPosition = currentCardPosition;

            // On every drag step the card may swap order, its ghost fade is updated, and it may
            // turn over.
            CheckCardCollider();
            SetCardGhostByDistance(currentCardPosition);
            SetCardFlipByDistance(currentCardPosition);
        }

        /// <summary>
        /// Releasing the drag applies the flip state as the card's mark and returns the card to its
        /// place.
        /// </summary>
        [FSM(HandCardEventState.HandCardDrag), Handler("CardSprite")]
        void HandCardDrag(MVUIInputModule.MVUIUp msg)
        {
            CancelHoldingCard();
            handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
        }

        /// <summary>
        /// Passing no card clears all three cached references. The CanvasGroup is searched in
        /// children, where CreateHandCardView added one to the card view.
        /// </summary>
        private void InitiliazeMoveStartElem(HandCardElement elem = null)
        {
            moveStartHandCard = elem;
            moveStartRect = (elem != null) ? elem.GetComponent<RectTransform>() : null;
            moveStartCanvasGroup = (elem != null) ? elem.GetComponentInChildren<CanvasGroup>() : null;
        }

        /// <summary>
        /// Converts a screen point into the hand rect's local space using the front canvas camera;
        /// all drag positions are kept in this space.
        /// </summary>
        private Vector2 ScreenPointToLocalPoint(Vector2 currentPosition)
        {
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myPlayerHandRect, currentPosition, frontLayersCanvas.worldCamera, out localPoint);
            return localPoint;
        }

        /// <summary>
        /// Swaps the dragged card with any other hand card under the pointer. The dragged card
        /// moves to the hit card's index in both sibling order and handCardElements, then the other
        /// cards tween to their new slots. Nothing happens while a discard animation runs or
        /// swapping is disabled.
        /// </summary>
        private void CheckCardCollider()
        {
            if (DoingDiscard)
                return;

            if (isCardSwapDisabled == true)
                return;

            Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
            // Only hand cards with enabled box colliders can be hit, which is why colliders are
            // turned on at press time; the ray reaches 100 units.
            var rays = Physics.RaycastAll(ray, 100f);
            for (int i = 0; i < rays.Length; i++)
            {
                var card = rays[i].transform.GetComponent<HandCardElement>();

                if (card == null || card.CardDesc.CardId == moveStartHandCard.CardDesc.CardId)
                    continue;

                // The hit card's collider is turned off so that, on the following frames while it
                // slides away, it cannot trigger the same swap again.
                var box = card.transform.transform.GetComponent<BoxCollider>();
                box.enabled = false;

                int index = card.GetHandIndex();
                moveStartHandCard.transform.SetSiblingIndex(index);

                handCardElements.Remove(moveStartHandCard);
                handCardElements.Insert(index, moveStartHandCard);

                // The dragged card is passed as the one to skip, so it stays under the pointer
                // instead of tweening to its new slot.
                RearrangeHandCards(HandCount, HandCount, moveStartHandCard);

                float duration = DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration;

                // 연출 상 멀리 있기 때문에 duration 의 70% 정도만 지난 다음에 박스 갱신 시작해도 괜찮음.
                DOVirtualEx.DelayedCallFix(duration * 0.7f, () =>
                {
                    card.transform.transform.GetComponent<BoxCollider>().enabled = true;
                    box.enabled = true;
                });
            }
        }

        /// <summary>
        /// Fades the dragged card into the ready effect as it is pulled above a slanted line
        /// through its origin. The line rises tan(CardAngle) per unit of X and is offset 100 up.
        /// Past the line, card alpha is 1 minus the excess over 100. With CardAngle 0, a card 150
        /// above its origin has alpha 0.5 and the effect 0.5.
        /// </summary>
        private void SetCardGhostByDistance(Vector2 currentPosition)
        {
            cardInReadyEffect.transform.position = moveStartHandCard.transform.position;
            cardInReadyEffect.transform.localRotation = Quaternion.identity;
            cardInReadyEffect.transform.localScale = moveStartHandCard.transform.localScale;

            // The effect is started only for available cards and stays active until
            // CancelHoldingCard fades it out.
            if (moveStartHandCard.IsAvailable == true)
            {
                if (cardInReadyEffect.gameObject.activeSelf == false)
                {
                    cardInReadyEffect.gameObject.SetActive(true);
                    cardInReadyEffect.Play();
                }
            }

            float distanceX = currentPosition.x - handCardOrigin.x;
            float distanceY = currentPosition.y - handCardOrigin.y;
            float tangentValue = Mathf.Tan(DB.PresentationDataRepository.Data.PlayerHand.CardAngle * Mathf.Deg2Rad) * distanceX + 100;

            if (moveStartHandCard.IsAvailable && !moveStartHandCard.MarkDiscard && distanceY > tangentValue)
            {
                float alpha = (distanceY - tangentValue) * (1f / -100f) + 1f;
                alpha = alpha > 1f ? 1f : alpha;
                moveStartCanvasGroup.alpha = alpha;
                cardInReadyCanvasGroup.alpha = 1.0f - alpha;
            }
            else
            {
                moveStartCanvasGroup.alpha = 1f;
                cardInReadyCanvasGroup.alpha = 0f;
            }
            // IsAboveHand follows the line even for unavailable or marked cards, which never fade.
            moveStartHandCard.IsAboveHand = distanceY > tangentValue;
        }

        private void SetCardFlipByDistance(Vector2 currentPosition)
        {
            float distanceX = currentPosition.x - handCardOrigin.x;
            float distanceY = currentPosition.y - handCardOrigin.y;
            float tangentValue = Mathf.Tan(DB.PresentationDataRepository.Data.PlayerHand.CardAngle * Mathf.Deg2Rad) * distanceX - 100;

            if (isCardReplaceDisabled == false && moveStartHandCard.IsAbleToReplace == true)
            {
                if (!moveStartHandCard.MarkDiscard)
                {
                    if (!turnCard && distanceY < tangentValue)
                    {
                        moveStartHandCard.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.15f);
                        turnCard = true;
                    }
                    if (turnCard && tangentValue + 10 < distanceY)
                    {
                        moveStartHandCard.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.15f);
                        turnCard = false;
                    }
                }
                else
                {
                    if (turnCard && distanceY < tangentValue)
                    {
                        moveStartHandCard.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.15f);
                        turnCard = false;
                    }
                    if (!turnCard && tangentValue + 10 < distanceY)
                    {
                        moveStartHandCard.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.15f);
                        turnCard = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lets go of the held card. It records the flip state as the replace mark, returns the
        /// card to the hand layout, sends a replace action for a marked card and resets the fades.
        /// ignoreCurrentMark keeps the card's existing mark; that is used when a draw interrupts a
        /// hold.
        /// </summary>
        private void CancelHoldingCard(bool ignoreCurrentMark = false)
        {
            if (moveStartHandCard == null)
                return;

            if (!ignoreCurrentMark)
            {
                moveStartHandCard.MarkDiscard = turnCard;
            }

            var module = GameSystem.FindModule<DuelModule>();

            // A duel flag can forbid marks altogether, overriding the flip just applied.
            if (module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableCardMark))
            {
                moveStartHandCard.MarkDiscard = false;
            }

            if (moveStartHandCard.MarkDiscard && IsMyTurnAndPhase)
            {
                
            }
            else
            {
                float cardScale = DB.PresentationDataRepository.Data.PlayerHand.CardScale;
                float duration = DB.PresentationDataRepository.Data.PlayerHand.SelectCardDuration;

                moveStartHandCard.transform.DOScale(new Vector3(cardScale, cardScale, 1), duration)
                    .SetEase(DB.PresentationDataRepository.Data.PlayerHand.SelectCardEase);

                // A mostly visible card is simply tweened back. A card faded to 0.75 or below is
                // first set 300 units past its slot on the side it was released from, then tweened
                // back. Released at (0,400) with its slot at (0,0), it is set to (0,300) before
                // rearranging.
                if (moveStartCanvasGroup.alpha > 0.75f)
                {
                    RearrangeHandCards(HandCount, HandCount);
                }
                else
                {
                    var destination = CalculatePosition(moveStartHandCard.GetHandIndex());
                    var current = moveStartHandCard.transform.localPosition;

                    var vec = destination - current;
                    var swapDirection = -vec.normalized;

                    moveStartHandCard.transform.localPosition = destination + swapDirection * 300;

                    RearrangeHandCards(HandCount, HandCount);
                }
            }

            // A marked card is sent as a replace action, added only if the duel module accepts it
            // as valid; an unmarked card is turned face up.
            if (moveStartHandCard.MarkDiscard)
            {
                var action = new ReplaceCard(playerNo, new List<int>{ moveStartHandCard.GetCardID() });
                if (module.IsValidAction(action))
                {
                    module.AddDuelAction(action);
                }
            }
            else
            {
                moveStartHandCard.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.15f);
            }

            moveStartHandCard.IsAboveHand = false;
            moveStartCanvasGroup.DOFade(1f, 0.3f);
            // The ready effect is deactivated only after its fade, so the next drag's
            // SetCardGhostByDistance finds it inactive and restarts it.
            cardInReadyCanvasGroup.DOFade(0, 0.3f).OnComplete(() => cardInReadyEffect.gameObject.SetActive(false));

            // Availability is recomputed for all cards, since a mark makes a card unavailable.
            UpdateDisableAll();
        }

        /// <summary>
        /// Plays the destroy effect where the last dragged card was, slightly larger than a lifted
        /// card.
        /// </summary>
        [Handler]
        void OnHandle(PlayDisappearCard msg)
        {
            var effect = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_CardDestroy", this.transform, null, null, true);

            var rect = effect.GetOrAddComponent<RectTransform>();
            rect.anchoredPosition = lastPosition;
            rect.localScale = Vector3.one * 1.05f * DB.PresentationDataRepository.Data.PlayerHand.SelectCardScale;
        }

        /// <summary>
        /// A discard triggers a leader speech line and the animated return to the library; any
        /// other removal happens at once.
        /// </summary>
        [Handler]
        void OnHandle(RemoveCardCall call)
        {
            if (call.IsDiscard)
            {
                var speech = new LeaderNormalSpeech();
                speech.SpeechType = SpeechType.CardSwitch;
                speech.Duration = 2.5f;
                speech.BubbleType = SpeechBubbleType.Talk;
                speech.SpeechTarget = SpeechTarget.MyLeader;
                speech.LeaderName = battlefield.MyLeader.Name;
                speech.Dispatch();

                RemoveCardAndGotoLibrary(call.CardID, call.IsMultiple);
            }
            else
            {
                this.RemoveCard(call.CardID);
            }
        }

        // 사용한 카드(소환/이벤트)를 손패에서 제거 (RecruitCharacterShot, UseActionCardShot)
        [Handler]
        void OnHandle(DiscardMyCardMessage msg)
        {
            this.RemoveCard(msg.CardIdToDiscard);
        }

        // 교체/버린 카드를 손패에서 덱으로 (DiscardMyCardShot)
        [Handler]
        void OnHandle(DiscardMyCardsMessage msg)
        {
            // One RemoveCardCall is dispatched per card, each flagged as multiple when the batch
            // holds more than one card.
            foreach (var card in msg.CardsToDiscard)
                new RemoveCardCall { CardID = card.CardId, IsDiscard = true, IsMultiple = msg.CardsToDiscard.Count > 1 }.Dispatch();
        }

        [Handler]
        void OnHandle(DrawMyCardMessage msg)
        {
            AddCard(msg.CardToDraw, msg.LibraryCount);
        }

        /// <summary>
        /// Reports how long one draw animation takes by adding its phases: the flight to the
        /// center, the hold, the move into the hand, and the other cards shifting. For example,
        /// center 0.4 against rotation 0.1 + 0.4 gives 0.5. Then hold 0.3, hand moves at most 0.4,
        /// and others 0.1 + 0.3 make 1.6 seconds in all.
        /// </summary>
        [Handler]
        bool OnHandle(QueryDrawMyCardMessage query)
        {
            query.DrawSeconds = 0f;
            query.DrawSeconds += Mathf.Max(DB.PresentationDataRepository.Data.PlayerHand.CenterPositionDuration, DB.PresentationDataRepository.Data.PlayerHand.CenterRotationStartDelay + DB.PresentationDataRepository.Data.PlayerHand.CenterRotationDuration);
            query.DrawSeconds += DB.PresentationDataRepository.Data.PlayerHand.HoldDuration;
            query.DrawSeconds += Mathf.Max(DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationX, DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationY, DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationZ);
            query.DrawSeconds += DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDelay + DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDurationMax;

            return true;
        }

        /// <summary>
        /// The new card is appended, so its index is HandCount - 1 and only that card needs an
        /// availability update.
        /// </summary>
        [Handler]
        void OnHandle(AddMyHandCardMessage msg)
        {
            AddCardDirect(msg.CardToAdd);
            UpdateDisable(HandCount - 1);
        }

        /// <summary>
        /// The hand slides 500 units down from wherever it is; the flag makes a second hide without
        /// a show in between do nothing.
        /// </summary>
        [Handler]
        void OnHandle(HideMyHand msg)
        {
            if (isHide)
                return;

            isHide = true;

            var tweener = transform.DOLocalMoveY(-500, PresentationTimingConstants.HudAppearDuration);
            tweener.SetRelative();
            tweener.SetEase(Ease.OutBack);
            Holder.Add(tweener);
        }

        [Handler]
        void OnHandle(ShowMyHand msg)
        {
            if (!isHide)
                return;

            isHide = false;

            var tweener = transform.DOLocalMoveY(500, PresentationTimingConstants.HudAppearDuration);
            tweener.SetRelative();
            tweener.SetEase(Ease.OutBack);
            Holder.Add(tweener);
        }

        /// <summary>
        /// Only messages for this hand's player are handled.
        /// </summary>
        [Handler]
        void OnHandle(ShowCenterCardFromLibraryMessage msg)
        {
            if (msg.Player == playerNo)
            {
                ShowCenterCardFromLibrary(msg.CardToShow, msg.OnInitialize, msg.OnComplete, msg.IsRemove, msg.RemoveDelay);
            }
        }

        [Handler]
        void OnHandle(InputLock msg)
        {
            SetInputLock(msg.Value);
        }

        #region GetInfo

        /// <summary>
        /// Returns null for indexes at or past the end of the hand.
        /// </summary>
        public HandCardElement GetHandCardElement(int handIndex)
        {
            if (handIndex >= handCardElements.Count)
                return null;

            return handCardElements[handIndex];
        }

        /// <summary>
        /// Searches the children of the hand transform rather than handCardElements. A card already
        /// taken out of the list but still rising toward the library, before its reparenting, is
        /// therefore still found.
        /// </summary>
        private HandCardElement FindHandCardElementByCardID(int cardID)
        {
            foreach (Transform obj in transform)
            {
                var elem = obj.GetComponent<HandCardElement>();
                if (elem != null && elem.GetCardID() == cardID)
                    return elem;
            }

            return null;
        }

        public GameObject GetCardObject(int cardID)
        {
            var elem = FindHandCardElementByCardID(cardID);
            return elem == null ? null : elem.gameObject;
        }

        /// <summary>
        /// 손패 카드의 지금 상태 (사용 가능, 버릴 표시). 손패에 없으면 null.
        /// </summary>
        public HandCard GetCard(int cardID)
        {
            // The returned HandCard is a new snapshot; later changes to the element do not show in
            // it.
            var elem = FindHandCardElementByCardID(cardID);
            if (elem == null)
                return null;

            return new HandCard(elem.CardDesc) { IsAvailable = elem.IsAvailable, IsMarkedDiscard = elem.MarkDiscard };
        }

        public HandCardBehaviour GetHandCardBehaviour(int cardID)
        {
            var obj = GetCardObject(cardID);
            return obj == null ? null : obj.GetComponent<HandCardBehaviour>();
        }

        /// <summary>
        /// 카드를 손패 위(손패 영역 안)로 끌고 있는지
        /// </summary>
        public bool IsAboveHand(int cardID)
        {
            var elem = FindHandCardElementByCardID(cardID);
            return elem != null && elem.IsAboveHand;
        }

        /// <summary>
        /// 남의 듀얼을 관전(리플레이 관전) 중인지: 듀얼 모듈이 관전 모듈이다
        /// </summary>
        public bool IsObserveMode
        {
            get { return GameSystem.FindModule<DuelModule>() is ObserverDuelModule; }
        }

        public bool IsHide()
        {
            return isHide;
        }

        public bool IsAvailable(int cardID)
        {
            var elem = FindHandCardElementByCardID(cardID);
            return elem != null && elem.IsAvailable;
        }

        public CardType GetCardType(int handIndex)
        {
            var elem = GetHandCardElement(handIndex);
            return elem.GetCardType();
        }

        public int GetCardID(int handIndex)
        {
            var elem = GetHandCardElement(handIndex);
            return elem.GetCardID();
        }

        /// <summary>
        /// IDs come back in hand order.
        /// </summary>
        public List<int> GetDiscardIDList()
        {
            List<int> list = new List<int>();

            foreach (var elem in handCardElements)
            {
                if (elem.MarkDiscard)
                {
                    list.Add(elem.GetCardID());
                }
            }

            return list;
        }

        /// <summary>
        /// Null when no child of the hand transform carries that card ID.
        /// </summary>
        public int? GetHandIndex(int cardID)
        {
            var elem = FindHandCardElementByCardID(cardID);
            if (elem == null)
                return null;

            return elem.GetHandIndex();
        }

        #endregion


        #region UpdateStatus

        /// <summary>
        /// Called after anything that changes playability, such as releasing a card or a
        /// BlockAnotherActionMessage.
        /// </summary>
        public void UpdateDisableAll()
        {
            foreach (var child in handCardElements)
            {
                UpdateDisable(child);
            }
        }

        /// <summary>
        /// Sets availability, grayscale and glow for one card. Off my turn, cards stay available
        /// but gray and unlit. On my turn, a card is unavailable and gray when the duel allows only
        /// another card, when no slot accepts it, or when it is marked. Otherwise it is available,
        /// in color and glowing. Each property is written only when it changes.
        /// </summary>
        public void UpdateDisable(HandCardElement elem)
        {
            if (elem == null)
                return;

            var cv = elem.GetComponentInChildren<CardView>();

            if (!IsMyTurnAndPhase)
            {
                if (!elem.IsAvailable)
                {
                    elem.IsAvailable = true;
                }

                if (!cv.IsGrayscale)
                {
                    cv.IsGrayscale = true;
                }

                if (cv.VisibleGlow)
                {
                    cv.VisibleGlow = false;
                }

            }
            else
            {
                int slotCount = elem.GetValidSlotCount();

                var module = GameSystem.FindModule<DuelModule>();
                if (module.Duel.checkCardName.IsNullOrEmpty() == false)
                {
                    if (module.Duel.checkCardName != elem.GetCardName())
                    {
                        if (elem.IsAvailable)
                        {
                            elem.IsAvailable = false;
                        }

                        if (!cv.IsGrayscale)
                        {
                            cv.IsGrayscale = true;
                        }

                        if (cv.VisibleGlow)
                        {
                            cv.VisibleGlow = false;
                        }

                        return;
                    }
                }

                if (slotCount == 0 || elem.MarkDiscard)
                {
                    if (elem.IsAvailable)
                    {
                        elem.IsAvailable = false;
                    }

                    if (!cv.IsGrayscale)
                    {
                        cv.IsGrayscale = true;
                    }

                    if (cv.VisibleGlow)
                    {
                        cv.VisibleGlow = false;
                    }
                }
                else if (slotCount > 0)
                {
                    if (!elem.IsAvailable)
                    {
                        elem.IsAvailable = true;
                    }

                    if (cv.IsGrayscale)
                    {
                        cv.IsGrayscale = false;
                    }

                    // A glow is started only when it is not already showing, and in step with the
                    // shared timer so that all cards pulse together.
                    if (!cv.VisibleGlow)
                    {
                        // In the back half-cycle the fade waits for that half to end, then runs a
                        // full GlowTime from zero before the glow shows; with GlowTime 1 and 0.3
                        // elapsed, the fade starts after 0.7 seconds and the glow turns on at 1.7.
                        if (backCycle)
                        {
                            // 1에서 0으로 변하고 0에서 1로 변해야 하므로 다음 주기때 바로 gradient 색상을 바꾼다.
                            float delayTime = DB.PresentationDataRepository.Data.PlayerHand.GlowTime - currentGlowTime;

                            var sequence = DOTween.Sequence()
                                .AppendDelayedCallback(
                                            delayTime,
                                            () => cv.SetFade(DB.PresentationDataRepository.Data.PlayerHand.GlowTime, DB.PresentationDataRepository.Data.PlayerHand.GlowEase, 0f)
                                        )
                                .AppendDelayedCallback(
                                            DB.PresentationDataRepository.Data.PlayerHand.GlowTime,
                                            () =>
                                            {
                                                cv.VisibleGlow = true;
                                                cv.VisibleShadow = true;
                                            }
                                        )
                                .Play();
                        }
                        else
                        {
                            // In the forward half-cycle the fade starts at the elapsed time, so it
                            // joins the running cycle at once.
                            cv.SetFade(DB.PresentationDataRepository.Data.PlayerHand.GlowTime, DB.PresentationDataRepository.Data.PlayerHand.GlowEase, currentGlowTime);
                            cv.VisibleGlow = true;
                            cv.VisibleShadow = true;
                        }
                    }
                }
            }
        }

        public void UpdateDisable(int handIndex)
        {
            UpdateDisable(GetHandCardElement(handIndex));
        }

        // 손패 전부
        public void UpdateDisable()
        {
            UpdateDisableAll();
        }

        // 손패 카드마다 내 전장 캐릭터와 시너지가 있는지 알린다
        public void UpdateSynergy()
        {
            var duel = GameSystem.FindModule<DuelModule>().Duel;
            foreach (var elem in handCardElements)
            {
                bool hasSynergy = false;
                // hasSynergy is ORed over every character on my side, so one match is enough; with
                // no characters it stays false.
                duel.Battlefield.ForEachCharacter(duel.MyPlayerNo, (slot, character) =>
                {
                    hasSynergy |= EvtaRel.Duel.Synergy.HasSynergy(duel, duel.MyPlayerNo, elem.GetCardID(), character.CardId);
                });

                new ClientMV.DuelScene.UpdateSynergy
                {
                    CardId = elem.GetCardID(),
                    HasSynergy = hasSynergy,
                    IsMyTurnAndPhase = IsMyTurnAndPhase,
                }.Dispatch();
            }
        }

        #endregion


        #region Spawn Method

        /// <summary>
        /// Instantiates a fresh detail view under the parent and fills it with the card's data and
        /// level.
        /// </summary>
        private CardView CreateDetailCardView(string cardName, int level, CardData cardData, Transform parent)
        {
            CardView cardView = UnityEngine.Object.Instantiate(BundleResources.Load<GameObject>(cardDetailPrefab), parent).GetComponent<CardView>();
            cardView.gameObject.SetActive(true);
            cardView.Set(cardData, level);

            return cardView;
        }

        /// <summary>
        /// Builds a hand view from the plain prefab in campaign mode or for one specific card name,
        /// and from the RT prefab otherwise. It adds a CanvasGroup for drag fading. It routes
        /// HitBox and BackSide input to the CardSprite channel, so both face-up and turned cards
        /// reach the hand's FSM handlers.
        /// </summary>
        private CardView CreateHandCardView(string cardName, int level, CardData cardData, Transform parent)
        {
            var resouce = (isCampaign || cardName == "ThanosWithInfinityGauntlet") ? cardHandPrefab : cardHandRTPrefab;

            CardView cardView = UnityEngine.Object.Instantiate(BundleResources.Load<GameObject>(resouce), parent).GetComponent<CardView>();
            cardView.SetActive(true);
            cardView.transform.localPosition = Vector3.zero;

            cardView.GetOrAddComponent<CanvasGroup>();

            var hitbox = cardView.transform.FindChildByName("HitBox").gameObject;

            hitbox.GetOrAddComponent<HandCardAssistant>().SetEventName("CardSprite");

            var backside = cardView.transform.FindChildByName("BackSide").gameObject;

            backside.GetOrAddComponent<HandCardAssistant>().SetEventName("CardSprite");

            var cardViewImage = cardView as CardViewImage;
            if (cardViewImage != null)
            {
                cardViewImage.SetActiveAbilityTag(true);
            }

            cardView.Set(cardData, level);

            return cardView;
        }

        #endregion


        #region UpdateCard

        /// <summary>
        /// Creates the holder that stands for one hand card: a RectTransform child of the hand with
        /// a 130 by 230 box collider, kept off until a press. The hand view becomes its first
        /// child. A HandCardElement is initialised with the card and the player.
        /// </summary>
        private GameObject MakeHandCard(CardDesc cardDesc, CardData cardData)
        {
            GameObject obj = new GameObject("CardSprite: " + cardDesc.Name, typeof(RectTransform));
            obj.transform.SetParent(transform);

            var boxcollider = obj.AddComponent<BoxCollider>();
            boxcollider.size = new Vector3(130f, 230f, 1f);
            boxcollider.enabled = false;

            CardView cardView = SpawnCard(cardDesc.Name, cardDesc.Level, cardData, CardUsage.Hand, obj.transform);
            if (isWatchVisualized)
            {
                cardView.VisibleWatchMarker = cardDesc.IsVisible;
            }

            var elem = obj.AddComponent<HandCardElement>();
            elem.Initialize(cardDesc, playerNo);

            return obj;
        }

        /// <summary>
        /// Before a card is added, any hold in progress is cancelled, keeping its current mark, and
        /// the FSM returns to default. The lock is taken by the first concurrent draw; with two
        /// overlapping draws the count goes 1, 2, 1, 0 and input opens only at the last step.
        /// </summary>
        private void StartInputLockWhenAddCard()
        {
            if (handCardEventFSM.CurrentState != HandCardEventState.HandCardDefault)
            {
                if (moveStartHandCard != null)
                {
                    CancelHoldingCard(true);
                }
                handCardEventFSM.SwitchTo(HandCardEventState.HandCardDefault);
            }

            if (onDrawingCardCount == 0)
            {
                inputLock = true;
            }

            onDrawingCardCount++;
        }

        private void EndInputLockWhenAddCard()
        {
            onDrawingCardCount--;

            if (onDrawingCardCount == 0)
            {
                inputLock = false;
            }
        }

        /// <summary>
        /// Animates a card drawn from the library. The holder starts at the library's top card,
        /// flies toward the camera, pauses, then moves into its slot while the other cards make
        /// room. The large detail view shows during the flight and is swapped for the hand view
        /// partway through. Input assistants stay off and the input lock holds until the whole
        /// sequence completes.
        /// </summary>
        public void AddCard(CardDesc cardDesc, int libraryCount)
        {
            StartInputLockWhenAddCard();

            var cardData = DB.CardDataRepository.GetCardData(cardDesc.Name);

            // 손패 카드 생성
            var obj = MakeHandCard(cardDesc, cardData);
            var cardView = obj.GetComponentInChildren<CardView>();
            var cardElement = obj.GetComponent<HandCardElement>();

            handCardElements.Add(cardElement);

            // Read right after the holder was parented, so it is the last sibling index;
            // MakeToHandTween corrects it for non-hand children.
            int siblingIndex = obj.transform.GetSiblingIndex();

            // The detail view becomes the holder's second child, after the hand view;
            // MakeDrawTween relies on this order.
            CardView detailObj = SpawnCard(cardDesc.Name, cardDesc.Level, cardData, CardUsage.Detail, obj.transform);
            detailObj.transform.localScale = Vector3.one * PresentationTimingConstants.FitDetailToHandScale;

            GameObject effectObj = EffectTool.PlayLoop("Prefabs/FX/Fx_Handcard", obj.transform);
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            effectObj.transform.localScale = Vector3.one;
            effectObj.SetActive(false);

            var dummyObj = new GameObject("Dummy: " + cardDesc.Name, typeof(RectTransform));
            dummyObj.transform.SetParent(myPlayerHandInspector.HandDrawRoot);
            dummyObj.transform.SetAsFirstSibling();
            CardView dummyView = SpawnCard(cardDesc.Name, cardDesc.Level, cardData, CardUsage.Dummy, dummyObj.transform);
            dummyObj.SetActive(false);

            Sequence seq = DOTween.Sequence();

            var uiAssistants = new List<MVUIAssistant>();
            uiAssistants.Add(cardView.transform.FindChildByPath<MVUIAssistant>("HitBox"));
            uiAssistants.Add(detailObj.transform.FindChildByPath<MVUIAssistant>("HitBox"));
            uiAssistants.Add(dummyView.transform.FindChildByPath<MVUIAssistant>("HitBox"));

            foreach (var uiAssistant in uiAssistants)
            {
                uiAssistant.enabled = false;
            }

            var toLibrarySeq = MakeDrawTween(obj.transform, dummyObj.transform, libraryCount);
            var toHandSeq = MakeToHandTween(obj.transform, dummyObj.transform, siblingIndex);
            // OnComplete is stored on the element so that RearrangeHandCards, if it forces this
            // draw to finish early, can run it after its own move; whichever runs it first clears
            // it.
            cardElement.OnComplete = () =>
            {
                UpdateDisable(cardElement);
            };

            // The draw and to-hand parts run back to back, so the move into the hand starts only
            // after the flight to the center ends.
            seq.Append(toLibrarySeq);
            seq.Append(toHandSeq);

            bool changeDone = false;
            seq.OnUpdate(() =>
            {
                // Once the sequence passes ChangeToHandCardTiming as a fraction of its full
                // length, the detail view is swapped for the hand view, and only once.
                if (seq.ElapsedPercentage(true) > DB.PresentationDataRepository.Data.PlayerHand.ChangeToHandCardTiming
                    && changeDone == false)
                {
                    changeDone = true;
                    MakeChangeToHandView(detailObj.gameObject, cardView.gameObject, effectObj).Play();
                }
            });

            seq.OnComplete(() =>
            {
                if (cardElement.OnComplete != null)
                {
                    cardElement.OnComplete();
                    cardElement.OnComplete = null;
                }

                foreach (var uiAssistant in uiAssistants)
                {
                    uiAssistant.enabled = true;
                }

                EndInputLockWhenAddCard();
            });

            // Kept on the element so a later rearrangement can complete it at once.
            cardElement.ToHandSequence = seq;

            seq.Play();
            Holder.Add(seq);
        }

        /// <summary>
        /// Adds a card without the library flight. It appears a quarter of the screen height below
        /// its slot at hand scale and slides up, while the other cards move aside if the hand holds
        /// more than one card.
        /// </summary>
        public void AddCardDirect(CardDesc cardDesc)
        {
            StartInputLockWhenAddCard();

            var cardData = DB.CardDataRepository.GetCardData(cardDesc.Name);

            // Make Hand Card
            var obj = MakeHandCard(cardDesc, cardData);
            var cardView = obj.GetComponentInChildren<CardView>();
            var cardElement = obj.GetComponent<HandCardElement>();

            handCardElements.Add(cardElement);

            int siblingIndex = obj.transform.GetSiblingIndex();

            Vector3 position = CalculatePosition(siblingIndex);

            // 시작 위치는 아래가 보이도록 Scene 계산 기준으로 200 정도 밑으로 움직인 상태로 출발한다.
            obj.transform.localPosition = position - new Vector3(0, Screen.height / 4f, 0);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = new Vector3(DB.PresentationDataRepository.Data.PlayerHand.CardScale, DB.PresentationDataRepository.Data.PlayerHand.CardScale, 1f);

            var module = GameSystem.FindModule<DuelSceneMainModule>();

            // With the duel's hand-card-effect flag set, card info is hidden and a mask effect
            // goes under the temporary child, which SpawnCard creates only in campaign mode.
            if (module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.UseHandCardEffect))
            {
                cardView.SetVisibleCardInfo(false);

                GameObject effectObj = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Handcard_Mask_001", cardView.gameObject.FindChild("temporary").transform);
                effectObj.transform.localPosition = Vector3.zero;
                effectObj.transform.localRotation = Quaternion.identity;
                effectObj.transform.localScale = Vector3.one;
            }

            Sequence seq = DOTween.Sequence();

            if (HandCount > 1)
            {
                // The new card's own index is skipped here, because its slide is added separately
                // below.
                seq.Join(MakePositionTween(siblingIndex));
            }

            var tweener = obj.transform.DOLocalMove(position, DB.PresentationDataRepository.Data.PlayerHand.NoLibraryDuration)
                            .SetEase(DB.PresentationDataRepository.Data.PlayerHand.NoLibraryEase);

            // The input lock is released when the new card's slide ends, not when the other cards
            // finish.
            tweener.OnComplete(() =>
            {
                EndInputLockWhenAddCard();
            });

            seq.Join(tweener);
            Holder.Add(seq);

            seq.Play();
        }

        #endregion


        #region RemoveCard

        /// <summary>
        /// Removes a used card at once. It is marked unavailable and taken out of the hand list,
        /// its raycast targets are switched off, and it moves under removeRoot. Its view returns to
        /// the pool, the HandCardElement component is destroyed, and the remaining cards are laid
        /// out for the smaller hand. Unknown IDs are ignored.
        /// </summary>
        private void RemoveCard(int cardID)
        {
            var card = FindHandCardElementByCardID(cardID);
            if (card == null)
                return;

            card.IsAvailable = false;
            handCardElements.Remove(card);

            foreach (var target in card.GetComponentsInChildren<RaycastTarget>())
            {
                target.gameObject.SetActive(false);
            }

            card.transform.SetParent(removeRoot);

            {
                CardView cardView = card.GetComponentInChildren<CardView>();

                DespawnCard(cardView.gameObject.name, cardView);
                GameObject.Destroy(card);
                RearrangeAfterUseCard();
            }
        }

        /// <summary>
        /// Animates a replaced card back to the library. The card flips and rises by LocalMoveY.
        /// Then a copy of the library's bottom card takes its place and flies to that card's pose
        /// before being destroyed. The ID stays in discardQueue until the rise ends, which blocks
        /// order swaps meanwhile.
        /// </summary>
        private void RemoveCardAndGotoLibrary(int cardID, bool isMultiple)
        {
            var remTarget = FindHandCardElementByCardID(cardID);
            if (remTarget == null)
                return;

            discardQueue.Enqueue(cardID);

            remTarget.IsAvailable = false;
            handCardElements.Remove(remTarget);
            CardView cardView = remTarget.GetComponentInChildren<CardView>();

            foreach (var target in remTarget.GetComponentsInChildren<RaycastTarget>())
            {
                target.gameObject.SetActive(false);
            }

            Transform libraryCard = battlefield.MyLibrary.GetBottomTransform();

            var playerHandData        = DB.PresentationDataRepository.Data.PlayerHand;
            float localMoveY          = playerHandData.LocalMoveY;
            float localMoveDuration   = playerHandData.LocalMoveDuration;
            Ease localMoveEase        = playerHandData.LocalMoveEase;
            float duration            = playerHandData.ToLibraryMoveDuration;
            float rotateDuration      = playerHandData.ToLibraryRotateDuration;
            Ease moveEase             = playerHandData.ToLibraryMoveEase;
            Ease rotateEase           = playerHandData.ToLibraryRotateEase;
            Ease scaleEase            = playerHandData.ToLibraryScaleEase;

            var tweener = remTarget.transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.15f);
            Holder.Add(tweener);

            Tweener localMoveYTweener = remTarget.transform.DOLocalMoveY(localMoveY, localMoveDuration, false)
                .SetRelative()
                .SetEase(localMoveEase)
                .OnComplete(() =>
                {
                    remTarget.transform.SetParent(removeRoot);
                    // The copy starts at the card's world pose, turned 180 degrees and scaled by
                    // 100, and is then reparented to the library as its first child.
                    Transform tempObj = UnityEngine.Object.Instantiate(libraryCard, remTarget.transform.parent);
                    tempObj.position = remTarget.transform.position;
                    tempObj.rotation = remTarget.transform.rotation;
                    tempObj.Rotate(0, 180, 0);
                    tempObj.localScale = remTarget.transform.localScale * 100;
                    tempObj.SetParent(battlefield.MyLibrary.transform);
                    tempObj.SetAsFirstSibling();

                    DespawnCard(cardView.gameObject.name, cardView);

                    GameObject.Destroy(remTarget);
                    DG.Tweening.Sequence seq = DOTween.Sequence();
                    seq.Join(tempObj.DOMove(libraryCard.position, duration).SetEase(moveEase));
                    seq.Join(tempObj.DORotate(libraryCard.rotation.eulerAngles, rotateDuration).SetEase(rotateEase));
                    seq.Join(tempObj.DOScale(libraryCard.localScale, duration).SetEase(scaleEase));
                    seq.OnComplete(() => { GameObject.Destroy(tempObj.gameObject); });
                    Holder.Add(seq);

                    // Dequeued here, at the end of the rise, not when the copy reaches the
                    // library.
                    this.discardQueue.Dequeue();
                });
            Holder.Add(localMoveYTweener);

            var module = GameSystem.FindModule<DuelModule>();
            if (module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableDiscardSound) == false)
            {
                SoundModule.PlaySoundGroup("Bf_Card_Throw");
            }
        }

        #endregion

        #region Calculate Position

        /// <summary>
        /// World-space version of CalculatePosition, taken through the hand transform.
        /// </summary>
        public Vector3 GetHandCardPosition(int index, int? overrideCount = null)
        {
            return transform.TransformPoint(CalculatePosition(index, overrideCount));
        }

        /// <summary>
        /// Spaces cards CardGap apart along a line through CenterPosition tilted by CardAngle,
        /// centred on the middle of the hand. The multiplier is the index minus (count - 1) / 2:
        /// with five cards, indexes 0 to 4 give -2 to 2; with four, -1.5, -0.5, 0.5 and 1.5.
        /// overrideCount lays out for a hand size other than the current one.
        /// </summary>
        public Vector3 CalculatePosition(int index, int? overrideCount = null)
        {
            int totalCount = overrideCount == null ? HandCount : overrideCount.Value;

            Vector3 directionVector = new Vector3(1, Mathf.Tan(DB.PresentationDataRepository.Data.PlayerHand.CardAngle * Mathf.Deg2Rad), 0f);
            directionVector.Normalize();

            float multiplier = index - ((float)(totalCount - 1) / 2);

            return DB.PresentationDataRepository.Data.PlayerHand.CenterPosition + DB.PresentationDataRepository.Data.PlayerHand.CardGap * directionVector * multiplier;
        }

        #endregion

        #region MakeFunctions

        /// <summary>
        /// Joins a move to its slot for every hand card except the excluded index, so all of them
        /// run at the same time.
        /// </summary>
        private Sequence MakePositionTween(int? exclude = null)
        {
            Sequence seq = DOTween.Sequence();

            for (int i = 0; i < HandCount; ++i)
            {
                if (exclude.HasValue && exclude.Value == i)
                    continue;

                var card = GetHandCardElement(i);

                var tweener = card.transform.DOLocalMove(CalculatePosition(i), DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration);
                tweener.SetEase(DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveEase);
                seq.Join(tweener);
            }

            return seq;
        }

        /// <summary>
        /// Builds the flight from the library to the center. The holder is placed at the library's
        /// top card at 1% of its scale, with both views turned to their backs, then reparented to
        /// the hand keeping its world pose. It follows MakeShowCenterPathTween while rotating
        /// upright, and both views turn face up after CenterRotationStartDelay. The new library
        /// count is dispatched immediately.
        /// </summary>
        private Sequence MakeDrawTween(Transform holderTransform, Transform dummyTransform, int libraryCount)
        {
            Sequence seq = DOTween.Sequence();

            Library myLibraryModule = GameSystem.FindModule<BattlefieldModule>().MyLibrary;
            Transform topLibraryCard = myLibraryModule.GetTopTransform();

            UpdateLibraryMessage message = new UpdateLibraryMessage();
            message.Count = libraryCount;
            message.Player = playerNo;
            message.Dispatch();

            holderTransform.SetParent(myLibraryModule.transform);
            holderTransform.localPosition = topLibraryCard.localPosition;
            holderTransform.localRotation = topLibraryCard.localRotation;
            holderTransform.localScale = topLibraryCard.localScale * 0.01f;

            // Child 0 is the hand view and child 1 the detail view, as AddCard and
            // ShowCenterCardFromLibrary create them.
            Transform handCardTransform = holderTransform.GetChild(0);
            handCardTransform.localPosition = Vector3.zero;
            handCardTransform.localRotation = Quaternion.Euler(0, 180, 0);
            Transform detailCardTransform = holderTransform.GetChild(1);
            detailCardTransform.localPosition = Vector3.zero;
            detailCardTransform.localRotation = Quaternion.Euler(0, 180, 0);

            bool on = false;

            dummyTransform.SetAsFirstSibling();
            dummyTransform.GetChild(0).localPosition = Vector3.zero;

            holderTransform.SetParent(this.transform);

            // The hand view stays hidden during the flight; only the detail view and the back-side
            // dummy are seen.
            handCardTransform.gameObject.SetActive(false);
            seq.Join(MakeShowCenterPathTween(holderTransform));

            var legacyTweener = holderTransform.transform.DOLocalRotate(Vector3.zero, DB.PresentationDataRepository.Data.PlayerHand.CenterPositionDuration);
            legacyTweener.SetEase(DB.PresentationDataRepository.Data.PlayerHand.CenterPositionEase);
            seq.Join(legacyTweener);

            var tweener = handCardTransform.DOLocalRotate(new Vector3(0, -180, 0), DB.PresentationDataRepository.Data.PlayerHand.CenterRotationDuration, RotateMode.LocalAxisAdd);
            tweener.SetDelay(DB.PresentationDataRepository.Data.PlayerHand.CenterRotationStartDelay);
            tweener.SetEase(DB.PresentationDataRepository.Data.PlayerHand.CenterRotationEase);
            seq.Join(tweener);

            var tweener2 = detailCardTransform.DOLocalRotate(new Vector3(0, -180, 0), DB.PresentationDataRepository.Data.PlayerHand.CenterRotationDuration, RotateMode.LocalAxisAdd);
            tweener2.SetDelay(DB.PresentationDataRepository.Data.PlayerHand.CenterRotationStartDelay);
            tweener2.SetEase(DB.PresentationDataRepository.Data.PlayerHand.CenterRotationEase);
            seq.Join(tweener2);


            // On every update the dummy copies the holder's transform and the detail view's
            // rotation and scale. It is activated on the first update, in the same step as its
            // first copy.
            seq.OnUpdate(() =>
            {
                if (on == false)
                {
                    dummyTransform.gameObject.SetActive(true);
                    on = true;
                }

                // sync
                dummyTransform.localPosition = holderTransform.localPosition;
                dummyTransform.localRotation = holderTransform.localRotation;
                dummyTransform.localScale = holderTransform.localScale;

                dummyTransform.GetChild(0).localRotation = detailCardTransform.localRotation;
                dummyTransform.GetChild(0).localScale = detailCardTransform.localScale;
            });

            return seq;
        }

        /// <summary>
        /// After HoldDuration this makes room among the other cards and moves the holder into hand
        /// order. The holder then slides to its slot on separate X, Y and Z tweens while scaling to
        /// CardScale. Halfway through, the hand view replaces the dummy, which is pooled and
        /// destroyed at the end.
        /// </summary>
        private Sequence MakeToHandTween(Transform holderTransform, Transform dummyTransform, int siblingIndex)
        {
            int nonHandCardCount = 0;
            // Children before the holder that are not in the hand list, such as a holder from
            // ShowCenterCardFromLibrary, are not counted; with one such child before index 5, the
            // card goes to slot 4.
            for (int i = 0; i < siblingIndex; i++)
            {
                var elem = transform.GetChild(i).GetComponent<HandCardElement>();
                if (!handCardElements.Contains(elem))
                    nonHandCardCount++;
            }

            siblingIndex -= nonHandCardCount;
            Vector3 destination = CalculatePosition(siblingIndex);

            var x = destination.x;
            var y = destination.y;
            var z = destination.z;

            bool start = false;
            // Captured now, while the new card is already in the list, so the rearrangement lays
            // out for the larger hand.
            int count = HandCount;

            Sequence seq = DOTween.Sequence();

            seq.AppendIntervalFix(DB.PresentationDataRepository.Data.PlayerHand.HoldDuration);
            seq.AppendCallbackFix(() =>
            {
                if (!start)
                {
                    // Only cards before the new card's index move; when that index is the last
                    // slot, that is every other card.
                    RearrangeHandCards(siblingIndex, count);
                    start = true;
                }
            });
            seq.AppendCallbackFix(() =>
            {
                holderTransform.SetSiblingIndex(siblingIndex);
            });

            var xTweener = holderTransform.DOLocalMoveX(x, DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationX).SetEase(DB.PresentationDataRepository.Data.PlayerHand.HandPositionEaseX);
            var yTweener = holderTransform.DOLocalMoveY(y, DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationY).SetEase(DB.PresentationDataRepository.Data.PlayerHand.HandPositionEaseY);
            var zTweener = holderTransform.DOLocalMoveZ(z, DB.PresentationDataRepository.Data.PlayerHand.HandPositionDurationZ).SetEase(DB.PresentationDataRepository.Data.PlayerHand.HandPositionEaseZ);

            seq.Join(xTweener);
            seq.Join(yTweener);
            seq.Join(zTweener);

            seq.Join(holderTransform.DOScale(new Vector3(DB.PresentationDataRepository.Data.PlayerHand.CardScale, DB.PresentationDataRepository.Data.PlayerHand.CardScale, 1), DB.PresentationDataRepository.Data.PlayerHand.HandScaleDuration).SetEase(DB.PresentationDataRepository.Data.PlayerHand.HandScaleEase));

            seq.OnUpdate(() =>
            {
                // sync transform
                dummyTransform.localPosition = holderTransform.localPosition;
                dummyTransform.localRotation = holderTransform.localRotation;
                dummyTransform.localScale = holderTransform.localScale;

                // card back
                if (seq.ElapsedPercentage(true) > 0.5f &&
                    dummyTransform.gameObject.activeSelf)
                {
                    holderTransform.GetChild(0).gameObject.SetActive(true);
                    dummyTransform.gameObject.SetActive(false);
                }
            });


            seq.OnComplete(() =>
            {
                var dummyView = dummyTransform.GetComponentInChildren<CardView>(true);
                
                DespawnCard(dummyView.gameObject.name, dummyView);
                GameObject.Destroy(dummyTransform.gameObject);
            });

            return seq;
        }

        /// <summary>
        /// Tweens the first siblingIndex cards to their slots for a hand of count cards, skipping
        /// ignoreElem. A card still in its draw sequence has that sequence completed at once, and
        /// its pending OnComplete runs after this move instead. The element is checked again at
        /// that point in case it was destroyed meanwhile. ignoreElem is matched by object name, so
        /// a card with the same holder name is skipped too.
        /// </summary>
        private void RearrangeHandCards(int siblingIndex, int count, HandCardElement ignoreElem = null)
        {
            for (int i = 0; i < siblingIndex; ++i)
            {
                Vector3 position = CalculatePosition(i, count);
                var elem = GetHandCardElement(i);

                if (elem == null)
                {
                    continue;
                }

                if (ignoreElem != null && ignoreElem.transform.name == elem.transform.name)
                {
                    continue;
                }
                var tweener = elem.transform.DOLocalMove(position, DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration);
                tweener.SetEase(DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveEase);

                if (elem.ToHandSequence != null)
                {
                    elem.ToHandSequence.Complete();

                    if (elem.OnComplete != null)
                    {
                        tweener.OnComplete(() =>
                        {
                            if (elem == null)
                                return;
                            elem.OnComplete();
                            elem.OnComplete = null;
                        });
                    }
                }

                tweener.Play();
            }
        }

        /// <summary>
        /// Hand colliders are switched on and off together; they matter only for the raycast swap
        /// check while a card is held.
        /// </summary>
        private void DisableHandColliderAll()
        {
            for (int i = 0; i < HandCount; ++i)
            {
                var cardElem = GetHandCardElement(i);
                if (cardElem == null)
                    continue;

                var boxCollider = cardElem.transform.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }
            }
        }

        private void EnableHandColliderAll()
        {
            for (int i = 0; i < HandCount; ++i)
            {
                var cardElem = GetHandCardElement(i);
                if (cardElem == null)
                    continue;

                var boxCollider = cardElem.transform.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.enabled = true;
                }
            }
        }



        /// <summary>
        /// Swaps the detail view for the hand view under a burst effect. The effect starts, the
        /// views swap after ChangeToHandCardDelay, and the sequence ends
        /// ChangeToHandCardEffectDuration after its start. At the end the detail view is pooled and
        /// the effect removed. With a delay of 0.2 and a duration of 0.5, the swap is at 0.2 and
        /// the cleanup at 0.5.
        /// </summary>
        private Sequence MakeChangeToHandView(GameObject detail, GameObject hand, GameObject effect)
        {
            Sequence seq = DOTween.Sequence();

            seq.AppendCallbackFix(() =>
            {
                effect.SetActive(true);
            });
            seq.AppendIntervalFix(DB.PresentationDataRepository.Data.PlayerHand.ChangeToHandCardDelay);
            seq.AppendCallbackFix(() =>
            {
                detail.SetActive(false);
                hand.SetActive(true);
            });

            seq.AppendIntervalFix(DB.PresentationDataRepository.Data.PlayerHand.ChangeToHandCardEffectDuration - DB.PresentationDataRepository.Data.PlayerHand.ChangeToHandCardDelay);

            seq.OnComplete(() =>
            {
                DespawnCard(detail.name, detail.GetComponent<CardView>());
                EffectTool.Destroy(effect);
            });


            return seq;
        }

        /// <summary>
        /// Moves the holder along a cubic Bezier curve from its start to a point in front of the
        /// camera, tweening t from 0 to 1 over CenterPositionDuration. Unless the duel disables it,
        /// the draw sound plays once after t passes 0.3.
        /// </summary>
        private Tween MakeShowCenterPathTween(Transform holderTransform)
        {
            var cardView = holderTransform.GetComponentInChildren<CardView>();
            var cardRect = cardView.GetComponent<RectTransform>();
            float cardHeight = cardRect.GetWorldSize().y;
            float fov = gameCamera.fieldOfView * 0.5f; // Camera Component FieldOfView is 2 times of fov!

            // The end point sits where a card's height spans the half field of view, so a card 2
            // units high with a 60 degree field of view ends 2 / tan(30°), about 3.46 units from
            // the camera, and then an eighth of a card higher.
            float distanceToPathEnd = cardHeight / Mathf.Tan(Mathf.Deg2Rad * fov);

            Vector3 initialPosition = holderTransform.position;
            Vector3 initialRightVector = holderTransform.right;

            Vector3[] controlPoints = new Vector3[4];
            controlPoints[0] = initialPosition;

            float t = 0.0f;
            bool playedSound = false;

            return DOTween.To(() => t, (t_) =>
            {
                t = t_;

                if (t > 0.3f && playedSound == false)
                {
                    var module = GameSystem.FindModule<DuelModule>();
                    if (module.Duel.HasFlag(EvtaRel.Duel.DuelFlag.DisableDrawSound) == false)
                    {
                        SoundModule.PlaySoundGroup("Bf_Card_Draw_1");
                    }
                    playedSound = true;
                }

                // The middle control points are recomputed on every step, so the curve follows the
                // camera if it moves.
                Vector3 cameraToOrigin = gameCamera.transform.position - initialPosition;

                // offsetY is the start point's depth along the camera's forward axis, so the third
                // control point lies straight ahead of the camera at that depth.
                float offsetY = Vector3.Dot(gameCamera.transform.forward, -cameraToOrigin);
                // offsetX places the second control point along the holder's starting right axis
                // so that its projection onto the camera's right axis equals the camera's own.
                float offsetX = Vector3.Dot(gameCamera.transform.position - initialPosition, gameCamera.transform.right) / Vector3.Dot(-initialRightVector, gameCamera.transform.right);

                controlPoints[1] = initialPosition - initialRightVector * offsetX;
                controlPoints[2] = gameCamera.transform.position + gameCamera.transform.forward * offsetY;
                controlPoints[3] = gameCamera.transform.position + gameCamera.transform.forward * distanceToPathEnd + gameCamera.transform.up * cardHeight / 8.0f;

                float u = (1.0f - t);
                float u2 = u * u;
                float u3 = u2 * u;

                float t2 = t * t;
                float t3 = t2 * t;

                // Cubic Bezier: at t 0 the result is the start, at t 1 the end, and at t 0.5 the
                // four weights are 0.125, 0.375, 0.375 and 0.125.
                holderTransform.position = u3 * controlPoints[0] + 3.0f * u2 * t * controlPoints[1] + 3.0f * u * t2 * controlPoints[2] + t3 * controlPoints[3];

            }, 1.0f, DB.PresentationDataRepository.Data.PlayerHand.CenterPositionDuration)
                .SetEase(DB.PresentationDataRepository.Data.PlayerHand.CenterPositionEase);
        }

        /// <summary>
        /// Shows a library card flying to the center without adding it to the hand. Two
        /// detail-prefab views fill the holder as children 0 and 1 for MakeDrawTween, and onInit is
        /// called once with the holder and once with the dummy. After the flight and removeDelay (1
        /// second by default), onComplete runs and both objects are destroyed. When isRemove is
        /// set, the destroy effect then plays at the center.
        /// </summary>
        private void ShowCenterCardFromLibrary(CardDesc cardDesc, Action<GameObject> onInit, Action onComplete, bool isRemove, float? removeDelay)
        {
            var cardData = DB.CardDataRepository.GetCardData(cardDesc.Name);

            // Make Hand Card
            GameObject holder = new GameObject("CardSprite: " + cardDesc.Name, typeof(RectTransform));
            holder.transform.SetParent(transform);
            holder.SetActive(false);

            CardView cardView = UnityEngine.Object.Instantiate(BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Detail"), holder.transform).GetComponent<CardView>();
            cardView.Set(cardData, cardDesc.Level);
            cardView.gameObject.SetActive(true);
            cardView.EnableAutoFlip();

            CardView detailObj = UnityEngine.Object.Instantiate(BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Detail"), holder.transform).GetComponent<CardView>();
            detailObj.Set(cardData, cardDesc.Level);
            detailObj.transform.localScale = Vector3.one * PresentationTimingConstants.FitDetailToHandScale;
            detailObj.gameObject.SetActive(true);

            GameObject effectObj = EffectTool.PlayLoop("Prefabs/FX/Fx_Handcard", holder.transform);
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            effectObj.transform.localScale = Vector3.one;
            effectObj.SetActive(false);

            if (onInit != null)
            {
                onInit.Invoke(holder);
            }

            // GetComponentInChildren also checks cardView itself, so this is cardView whenever
            // that object carries a CardView.
            CardView handCardView = cardView.GetComponentInChildren<CardView>();

            var dummyObj = new GameObject("Dummy: " + cardDesc.Name, typeof(RectTransform));
            dummyObj.transform.SetParent(myPlayerHandInspector.HandDrawRoot);
            dummyObj.transform.SetAsFirstSibling();
            CardView dummyView = SpawnCard(cardDesc.Name, cardDesc.Level, cardData, CardUsage.Dummy, dummyObj.transform);
            dummyObj.SetActive(false);

            if (onInit != null)
                onInit(dummyObj);

            var uiAssistants = new List<MVUIAssistant>();
            uiAssistants.Add(handCardView.transform.FindChildByPath<MVUIAssistant>("HitBox"));
            uiAssistants.Add(cardView.transform.FindChildByPath<MVUIAssistant>("HitBox"));
            uiAssistants.Add(dummyView.transform.FindChildByPath<MVUIAssistant>("HitBox"));

            foreach (var uiAssistant in uiAssistants)
            {
                uiAssistant.enabled = false;
            }

            var toLibrarySeq = MakeDrawTween(holder.transform, dummyObj.transform, 0);
            toLibrarySeq.AppendIntervalFix(!removeDelay.HasValue ? 1f : removeDelay.Value);
            toLibrarySeq.AppendCallbackFix(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }

                GameObject.Destroy(dummyObj);
                GameObject.Destroy(holder);

                if (isRemove)
                {
                    PlayCardDestroy();
                }
            });
        }

        /// <summary>
        /// Plays the destroy effect at a fixed spot on the front canvas, at three times its size.
        /// </summary>
        private void PlayCardDestroy()
        {
            var effect = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_CardDestroy", this.frontLayersCanvas.transform, null, null, true);

            var rect = effect.GetOrAddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0f, 91f);
            rect.localScale = Vector3.one * 3f;
        }

        /// <summary>
        /// Reactivates the card's holder after a failed recruit; an unknown ID is ignored.
        /// </summary>
        public void RecoverHandCardWhenRecruitFail(int cardId)
        {
            var card = FindHandCardElementByCardID(cardId);
            if (card != null)
            {
                card.SetActive(true);
            }
        }

        public void RecoverHandCardWhenCardRemoveFail(List<int> cardIdList)
        {
            foreach (var cardId in cardIdList)
            {
                var card = FindHandCardElementByCardID(cardId);
                if (card != null)
                {
                    card.SetActive(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 손패에서 낸 카드를 놓은 위치. 아직 손패에 있으면 그 카드의 위치, 없으면 마지막으로 끌어 놓은 위치.
        /// </summary>
        public Vector2 GetReleasedPoint(int cardId)
        {
            var card = FindHandCardElementByCardID(cardId);
            if (card != null)
                return card.GetComponent<RectTransform>().anchoredPosition;

            return lastPosition;
        }
    }
}
