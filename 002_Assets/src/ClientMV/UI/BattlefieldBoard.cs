/*
 * Drives one player's duel HUD panel: the leader and player name labels, the life gauge, the
 * resource counter with its flying projectiles and the turn trail effect. Awake caches the child
 * widgets and registers the [Handler] methods, and Init must then set the player number, names,
 * effect paths and counters before any message arrives, since every handler filters on playerNo
 * and reads that state. Life messages go to the gauge, with the normal and elimination handlers
 * switched on and off by eliminationMode. Resource changes are built as DOTween sequences and
 * chained in ActiveTweenPool under this board's hash, so successive changes play one after
 * another. Show and hide slide a RectTransform vertically and toggle its CanvasGroup alpha, and
 * every target shares one somethingActive flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Data;
using ClientMV.CommonTools;
using EvtaRel;
using Cutscene = ClientMV.Cutscene;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using DG.Tweening;
using IxmeZa;
using ClientMV;
using ClientMV.Localization;
using EvtaRel.Data;
using static ClientMV.DuelScene.Leader;

namespace ClientMV.UI
{
    public partial class BattlefieldBoard : MonoBehaviour
    {
        [Injection] BattlefieldModule battlefield;
        [SceneObject("Root/Front Layers")] Canvas frontLayerCanvas;
        /// <summary>
        /// Target position for resource projectiles and the parent of the glow and use/in effects;
        /// Init logs when it is null.
        /// </summary>
        [SceneObject("./ResourceIcon")] Transform resourcesIcon;
        public Transform ResourcesIcon {
            get { return resourcesIcon; }
        }
        /// <summary>
        /// Both paths are chosen in Init by side (front for the player, back for the opponent) and
        /// picked by ChangeResourcePresentation.
        /// </summary>
        string resourcesDecreaseEffectPath;
        string resourcesIncreaseEffectPath;
        /// <summary>
        /// Counters as currently displayed; currentResources changes only when a resource
        /// sequence's final callback runs, not when the message arrives.
        /// </summary>
        int currentMaxResource;
        int currentResources;
        public int CurrentResources { get { return currentResources; } }

        ParticleSystem turnEffect;
        Text heroNameText;
        Text playerNameText;
        BattlefieldLifeGauge lifeGauge;
        Text maxResourceText;
        Text resourceText;
        Transform resource;

        CardData leaderCard;
        string playerName;
        
        /// <summary>
        /// Kept so a new shake can rewind and kill the previous one before starting.
        /// </summary>
        Tweener shakeTween;

        PlayerNo playerNo;
        bool isOpponent;
        /// <summary>
        /// Set from Init; cleared the first time PlayResourcesVoice runs, which plays the
        /// first-shard line instead of the usual ones.
        /// </summary>
        bool isFirstShard = true;

        /// <summary>
        /// One flag shared by every InnerShow/InnerHide target: a show on any target blocks further
        /// shows until some hide clears it.
        /// </summary>
        bool somethingActive = false;
        /// <summary>
        /// Mask effect spawned lazily by ShowEffect; stays null until then.
        /// </summary>
        RectTransform effectTransform;
        RectTransform rectTransform;
        /// <summary>
        /// Its Duration delays the counter update until projectiles land, and FloatData["Count"]
        /// sets projectiles per resource point.
        /// </summary>
        ProjectileBaseData resourceProjectileData;
       
        /// <summary>
        /// Chooses which life handlers run: the SetLeader* ones when false, the elimination ones
        /// when true.
        /// </summary>
        bool eliminationMode;
        EliminationDuelModule eliminationDuelModule;

        /// <summary>
        /// Switches the gauge over to elimination messages; the max is zeroed so
        /// SetEliminationLeaderMaxHpMessage can grow it from nothing.
        /// </summary>
        public void ChangeToEliminationMode()
        {
            eliminationDuelModule = GameSystem.FindModule<EliminationDuelModule>();
            eliminationMode = true;
            lifeGauge.SetMax(0);
        }

        /// <summary>
        /// Widgets are found by child name, so renaming them in the prefab breaks these lookups;
        /// Handlers.Add routes the [Handler] methods below.
        /// </summary>
        void Awake()
        {
            heroNameText = transform.FindChildByName<Text>("CharacterNameText");
            playerNameText = transform.FindChildByName<Text>("PlayerNameText");
            lifeGauge = transform.FindChildByName<BattlefieldLifeGauge>("LifeGauge");
            resource = transform.FindChildByName("Resource");

            maxResourceText = resource.transform.FindChildByName<Text>("ResourceText2");
            resourceText = resource.transform.FindChildByName<Text>("ResourceText");

            rectTransform = GetComponent<RectTransform>();

            Handlers.Add(this);
        }

        /// <summary>
        /// Reapplies Init's naming rule in the new language; leaderCard must already be set by
        /// Init.
        /// </summary>
        [Handler]
        void OnChangeLanguage(ChangeLanguageMessage changeLang)
        {
            if (DB.LeaderDataRepository.IsPlayerCharacterName(leaderCard.name) && !string.IsNullOrEmpty(playerName))
            {
                FontManager.CheckDefaultFont(heroNameText).text = playerName;
                playerNameText.SetActive(false);
            }
            else
            {
                FontManager.CheckDefaultFont(heroNameText).text = DB.LocalizationDataRepository.TranslateText(leaderCard.currentAliasKey);
            }
        }
        
        /// <summary>
        /// Must run once after Awake and before any handler fires, as handlers and effects rely on
        /// the fields set here.
        /// </summary>
        public void Init(PlayerNo playerNo, string playerName, CardData leaderCard, int life, int maxResourceCount, int resourceCount, bool firstShard, bool isOpponent)
        {
            this.playerNo = playerNo;
            this.isOpponent = isOpponent;
            this.leaderCard = leaderCard;
            this.playerName = playerName;
            
            var duelModule = GameSystem.FindModule<DuelModule>();
            // Elimination duels use no resources, so the resource panel is hidden.
            if (duelModule.Duel.DuelType == EvtaRel.Duel.DuelType.Elimination)
            {
                resource.SetActive(false);
            }

            if (playerName.IsNullOrEmpty())
            {
                playerNameText.SetActive(false);
            }
            else
            {
                FontManager.CheckDefaultFont(playerNameText).text = playerName;
            }
            
            // A player-character leader with a known player name shows that name on the hero label
            // and hides the separate player label; otherwise the hero label shows the translated
            // alias.
            if (DB.LeaderDataRepository.IsPlayerCharacterName(leaderCard.name) && !string.IsNullOrEmpty(playerName))
            {
                FontManager.CheckDefaultFont(heroNameText).text = playerName;
                playerNameText.SetActive(false);
            }
            else
            {
                FontManager.CheckDefaultFont(heroNameText).text = DB.LocalizationDataRepository.TranslateText(leaderCard.currentAliasKey);
            }

            // For example 3 of 10 resources displays "3" and "/10".
            FontManager.CheckDefaultFont(resourceText).text = resourceCount.ToString();
            FontManager.CheckDefaultFont(maxResourceText).text = string.Format("/{0}", maxResourceCount);
            
            lifeGauge.Init(life);

            if (resourcesIcon == null)
            {
                UnityEngine.Debug.Log("null" + playerNo);
            }

            resourcesDecreaseEffectPath = isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Back_Use" : "Prefabs/FX/Fx_Duel_UIResource_Front_Use";
            resourcesIncreaseEffectPath = isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Back_In" : "Prefabs/FX/Fx_Duel_UIResource_Front_In";

            // The glow loop is spawned only while the icon has no children, so it is not stacked
            // on top of an existing one.
            if(resourcesIcon != null && resourcesIcon.childCount == 0)
            EffectTool.PlayLoop(isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Glow_Back" : "Prefabs/FX/Fx_Duel_UIResource_Glow_Front", resourcesIcon);
            
            if (!isOpponent)
            {
                // The trail sits one sibling before the life gauge so it draws behind it, 150
                // units up for the player and 160 down for the opponent; its speed particles stay
                // off until SetTurnEffect.
                GameObject newEffectGo = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Duel_UI_TrailBlue", transform);
                newEffectGo.transform.SetSiblingIndex(lifeGauge.transform.GetSiblingIndex() - 1);
                newEffectGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);

                turnEffect = newEffectGo.FindChildByName<ParticleSystem>("Fx_Duel_UI_TrailBlue_Speed");
                turnEffect.gameObject.SetActive(false);
            }
            else
            {
                GameObject newEffectGo = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Duel_UI_TrailRed", transform);
                newEffectGo.transform.SetSiblingIndex(lifeGauge.transform.GetSiblingIndex() - 1);
                newEffectGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);

                turnEffect = newEffectGo.FindChildByName<ParticleSystem>("Fx_Duel_UI_TrailRed_Speed");
                turnEffect.gameObject.SetActive(false);
            }
            ProjectileData projectileData = DB.PresentationDataRepository.Data.ProjectileData;
            resourceProjectileData = projectileData.GetData(ProjectileType.OnScreen, false);

            // Counters and the first-shard flag are stored last and become the baseline that
            // SetResource and PlayResourcesVoice compare against.
            currentResources = resourceCount;
            currentMaxResource = maxResourceCount;
            isFirstShard = firstShard;
        }

        /// <summary>
        /// Simple and Direct variants differ only in duration; Direct uses 0 so the move ends
        /// immediately.
        /// </summary>
        public void SimpleHide()
        {
            InnerHide(rectTransform, 500, PresentationTimingConstants.HudAppearDuration);
        }

        public void DirectHide()
        {
            InnerHide(rectTransform, 500, 0f);
        }

        public void SimpleShow()
        {
            InnerShow(rectTransform, 500, PresentationTimingConstants.HudAppearDuration);
        }

        public void DirectShow()
        {
            InnerShow(rectTransform, 500, 0f);
        }

        /// <summary>
        /// Nothing to hide until ShowEffect has spawned the mask.
        /// </summary>
        public void HideEffect()
        {
            if (effectTransform == null)
            {
                return;
            }
            
            InnerHide(effectTransform, 250, PresentationTimingConstants.HudAppearDuration);
        }
 
        /// <summary>
        /// Spawns the mask once under the board's parent, centered, and reuses it on later calls.
        /// </summary>
        public void ShowEffect()
        {
            if (effectTransform == null)
            {
                var effectPath = "Prefabs/FX/" + (isOpponent ? "Fx_Duel_Mask_002" : "Fx_Duel_Mask_001");
                var effectObject = EffectPrefabPool.Spawn(effectPath, transform.parent);
                effectTransform = effectObject.GetComponent<RectTransform>();
                effectTransform.anchoredPosition = Vector3.zero;
            }
            
            InnerShow(effectTransform, 100, PresentationTimingConstants.HudAppearDuration);
        }

        public void ShowLifeGauge()
        {
            InnerShow(lifeGauge.GetComponent<RectTransform>(), 500, PresentationTimingConstants.HudAppearDuration);
        }

        public void HideLifeGauge()
        {
            InnerHide(lifeGauge.GetComponent<RectTransform>(), 500, PresentationTimingConstants.HudAppearDuration);
        }

        public void ShowResourceHud()
        {
            InnerShow(resource.GetComponent<RectTransform>(), 500, PresentationTimingConstants.HudAppearDuration);
        }

        public void HideResourceHud(bool direct)
        {
            if (direct)
            {
                InnerHide(resource.GetComponent<RectTransform>(), 500, 0f);
            }
            else
            {
                InnerHide(resource.GetComponent<RectTransform>(), 500, PresentationTimingConstants.HudAppearDuration);
            }
        }

        /// <summary>
        /// Converts the gauge rect's local center to world space, e.g. for effects aimed at the
        /// gauge.
        /// </summary>
        public Vector3 GetLifeGaugeCenterPosition()
        {
            var rectTransform = lifeGauge.GetComponent<RectTransform>();
            return rectTransform.TransformPoint(rectTransform.rect.center);
        }

        /// <summary>
        /// Completes any pending tween on the target first so its anchoredPosition is the resting
        /// spot. For the player with distance 500, a target at (0,0) jumps to (0,-500), becomes
        /// opaque and tweens back to (0,0); the opponent starts from (0,+500).
        /// </summary>
        void InnerShow(RectTransform targetTransform, float distance, float duration)
        {
            CompleteActivatedTween(targetTransform);
            if (somethingActive)
            {
                //If something is active, return.
                return;
            }

            somethingActive = true;
            var innerDistance = !isOpponent ? -1f * distance : 1f * distance;
            var distanceVector = new Vector2(0, innerDistance);
            var initPosition = targetTransform.anchoredPosition;
            //Init
            targetTransform.anchoredPosition += distanceVector;
            targetTransform.GetOrAddComponent<CanvasGroup>().alpha = 1f;

            var tween = targetTransform.DOAnchoredMove(initPosition, duration);
            tween.SetEase(PresentationTimingConstants.HudAppearEase);

            // Registered under the target's hash so the next show or hide on the same target can
            // complete it first.
            ActiveTweenPool.Instance.Add(targetTransform.GetHashCode(), tween);
            Presentation.Holder.Add(tween);
        }

        /// <summary>
        /// Always clears somethingActive, then moves the target away by distance; on completion it
        /// becomes transparent and snaps back to its original position, ready for the next
        /// InnerShow.
        /// </summary>
        void InnerHide(RectTransform targetTransform, float distance, float duration)
        {
            CompleteActivatedTween(targetTransform);

            somethingActive = false;
            var innerDistance = !isOpponent ? -1f * distance : 1f * distance;
            var distanceVector = new Vector2(0, innerDistance);
            var initPosition = targetTransform.anchoredPosition;

            var tweener = targetTransform.DOAnchoredMove(initPosition + distanceVector, duration);
            tweener.SetEase(PresentationTimingConstants.HudAppearEase);

            tweener.OnComplete(() =>
            {
                //Set to Hide and Origin Position
                targetTransform.GetOrAddComponent<CanvasGroup>().alpha = 0f;
                targetTransform.anchoredPosition = initPosition;
            });

            ActiveTweenPool.Instance.Add(targetTransform.GetHashCode(), tweener);
            Presentation.Holder.Add(tweener);
        }

        /// <summary>
        /// Complete jumps to the end and runs OnComplete, so a half-finished hide still ends
        /// transparent and reset before the new move is measured; Kill then drops the pool entry.
        /// </summary>
        void CompleteActivatedTween(RectTransform targetTransform)
        {
            //Kill tween
            Tween tween = ActiveTweenPool.Instance.FindTween(targetTransform.GetHashCode());
            if (tween != null)
            {
                tween.Complete();
                ActiveTweenPool.Instance.Kill(targetTransform.GetHashCode());
            }
        }

        /// <summary>
        /// The isOpponent parameter shadows the field; the hero label shows the card's translated
        /// alias, and only for the opponent does the player label get the raw leader name.
        /// </summary>
        public void ChangeNames(bool isOpponent, string leaderName)
        {
            CardData leaderCardData = DB.CardDataRepository.GetCardData(leaderName);
            FontManager.CheckDefaultFont(heroNameText).text = DB.LocalizationDataRepository.TranslateText(leaderCardData.currentAliasKey);
            if (isOpponent)
                FontManager.CheckDefaultFont(playerNameText).text = leaderName;
        }

        public void InitLifeGauge(int hpValue)
        {
            lifeGauge.Init(hpValue);
        }

        public void SetValue(int hpValue, int diff = 0)
        {
            lifeGauge.SetValue(hpValue, diff);
        }

        /// <summary>
        /// Goto(0f) rewinds the old shake to its start offset before killing it, so overlapping
        /// shakes don't leave the board displaced.
        /// </summary>
        private void Shake()
        {
            if (shakeTween != null)
            {
                shakeTween.Goto(0f);
                shakeTween.Kill();
            }

            // 0.6 s, strength 20 by 10 units, vibrato 20, randomness 90, no snapping.
            Tweener tween = this.transform.DOShakePosition(0.6f, new Vector3(20, 10, 0), 20, 90f, false);
            shakeTween = tween;
        }
        #region Message Handler

        /// <summary>
        /// Ignored in elimination mode; a positive damage also shakes the board.
        /// </summary>
        [Handler]
        void Handler(SetLeaderHpMessage msg)
        {
            if (eliminationMode)
            {
                return;
            }
            
            if (msg.Player == playerNo)
            {
                lifeGauge.SetValue(msg.Hp, msg.Damage);

                if (msg.Damage > 0)
                {
                    Shake();
                }
            }
        }

        /// <summary>
        /// Same as the hp message but with no shake.
        /// </summary>
        [Handler]
        void Handler(SetLeaderHpRecoveryMessage msg)
        {
            if (eliminationMode)
            {
                return;
            }
            
            if (msg.Player == playerNo)
            {
                lifeGauge.SetValue(msg.Hp, msg.Damage);
            }
        }

        /// <summary>
        /// PlayPresentation picks the animated growth by AdditionalHp over an instant max change.
        /// </summary>
        [Handler]
        void Handler(SetLeaderMaxHpMessage msg)
        {
            if (eliminationMode)
            {
                return;
            }
            
            if (msg.Player == playerNo)
            {
                if (msg.PlayPresentation)
                    lifeGauge.SetMaxTween(msg.MaxHp, msg.AdditionalHp);
                else
                    lifeGauge.SetMax(msg.MaxHp);
            }
        }

        /// <summary>
        /// Grows or shrinks the gauge to the team total. For example with the gauge at 12, HpSum 20
        /// gives SetMaxTween(20, 8) and HpSum 9 gives SetValue(9, 3).
        /// </summary>
        [Handler]
        void Handler(SetEliminationLeaderMaxHpMessage msg)
        {
            if (!eliminationMode)
            {
                return;
            }

            if (msg.Player == playerNo)
            {
                int maxHp = msg.HpSum;
                if (maxHp > lifeGauge.GetValue())
                {
                    lifeGauge.SetMaxTween(maxHp, Mathf.Abs(maxHp - lifeGauge.GetValue()));
                }
                else
                {
                    lifeGauge.SetValue(maxHp, Mathf.Abs(maxHp - lifeGauge.GetValue()));
                }
            }
        }

        /// <summary>
        /// Subtracts locally from the shown value, e.g. 15 with 4 damage becomes 11.
        /// </summary>
        [Handler]
        void OnHandle(EliminationDamageMessage msg)
        {
            if (!eliminationMode)
            {
                return;
            }

            if (msg.Defender == playerNo)
            {
                lifeGauge.SetValue((lifeGauge.GetValue() - msg.Damage), msg.Damage);
            }
        }

        /// <summary>
        /// The message is also stored on the duel scene parameters besides updating the gauge.
        /// </summary>
        [Handler]
        void OnHandle(SetLeaderHideHpMessage msg)
        {
            if (msg.Player == playerNo)
            {
                lifeGauge.SetHideHp(msg.Active);

                var dsmModule = GameSystem.FindModule<DuelSceneMainModule>();
                var dsparam = dsmModule.DuelSceneParameter;
                dsparam.SetLeaderHideHpMessage = msg;
            }
        }

        [Handler]
        void OnHandle(ChangeLeaderMessage msg)
        {
            if (msg.PlayerNo == playerNo)
            {
                ChangeNames(msg.IsOpponent, msg.LeaderName);
            }
        }

        /// <summary>
        /// When the change comes from a slot (FromSlotEnum not -1) with a positive count,
        /// projectiles launch at once and the sequence waits their Duration before updating the
        /// counter; otherwise the counter update is queued directly.
        /// </summary>
        [Handler]
        void Handler(SetLeaderResourceMessage msg)
        {
            bool isBattleLineAttack = msg.IsBattleLineAttack;
            if (msg.Player != playerNo)
            {
                return;
            }
            
            Slot fullFromSlot = battlefield.GetSlot((SlotEnum)msg.FromSlotEnum);
            Sequence resourceSeq = DOTween.Sequence();
            if (msg.FromSlotEnum != -1 && msg.ChangeResourceCount > 0)
            {
                // isBattleLineAttack is passed as isMuted, so battle-line gains play no voice
                // line.
                GatherResource(fullFromSlot.transform.position, msg.ResultResourceCount, msg.ChangeResourceCount, isBattleLineAttack);

                //resource 날라오는거 끝날 때까지 기다렸다가 보드에 표시.
                resourceSeq.AppendIntervalFix(resourceProjectileData.Duration);
                resourceSeq.Append(SetResource(msg.ResultResourceCount, msg.ChangeResourceCount, msg.PlayEffect));
            }
            else
            {
                resourceSeq.Append(SetResource(msg.ResultResourceCount, msg.ChangeResourceCount, msg.PlayEffect));
            }

            // The final callback clears the pool entry only if it still holds this sequence (or
            // the wrapper that replaced it), so a newer chained entry is left in place.
            Tween registered = resourceSeq;
            resourceSeq.AppendCallbackFix(() =>
            {
                if (ActiveTweenPool.Instance.FindTween(this.GetHashCode()) == registered)
                    ActiveTweenPool.Instance.Kill(this.GetHashCode());
            });

            // An earlier resource sequence still pending is wrapped with this one, so changes play
            // in arrival order; the wrapper becomes the entry the callback checks.
            var tween = ActiveTweenPool.Instance.FindTween(GetHashCode());

            if (tween != null)
            {
                var wrapperSeq = DOTween.Sequence();
                wrapperSeq.Append(tween);
                wrapperSeq.Append(resourceSeq);

                registered = wrapperSeq;
                ActiveTweenPool.Instance.Add(GetHashCode(), wrapperSeq);
            }
            else
            {
                ActiveTweenPool.Instance.Add(GetHashCode(), resourceSeq);
            }
        }

        /// <summary>
        /// Max changes are applied at once rather than queued behind resource sequences.
        /// </summary>
        [Handler]
        void Handler(SetLeaderMaxResourceMessage msg)
        {
            if (msg.Player != playerNo)
            {
                return;
            }

            SetMaxResource(msg.MaxResourceCount);
        }
        #endregion

        #region Public methods
        public void GatherResource(Vector3 resourcePosition, int resultResourceCount, int changeResourceCount, bool isMuted)
        {
            if (!isMuted) PlayResourcesVoice(resultResourceCount, changeResourceCount);
            FireProjectileToBoard(resourcePosition, changeResourceCount);
        }

        /// <summary>
        /// The projectile count is max(change, 1) times Count, e.g. change 3 with Count 2 gives 6.
        /// clones starts with count indices and loses one per iteration, so each projectile waits
        /// 0.1 s times a distinct random index, spreading launches over 0 to 0.5 s in shuffled
        /// order.
        /// </summary>
        public void FireProjectileToBoard(Vector3 fromPosition, int changeResourceCount)
        {
            var innerChangeCount = Mathf.Max(changeResourceCount, 1);
            var count = innerChangeCount * (int)resourceProjectileData.FloatData["Count"];

            if (count == 1)
            {
                FireResourceToBoard(fromPosition, null, null);
            }
            else
            {
                var mid = count / 2f;
                int leftCnt = 0;
                int rightCnt = 0;
                var sample = new List<float> { 1f, 0.5f, -0.5f, -1f, 1.5f, -1.5f};
                
                var clones = new List<float>();
                for (int i = 0; i < count; i++)
                    clones.Add(i);

                for (int i = 0; i < count; i++)
                {
                    // A per-iteration copy, since the closure would otherwise see the shared loop
                    // variable.
                    int index = i;
                    var delayForNext = UnityEngine.Random.Range(0f, 0.4f);
                    if(clones.Count > 0)
                    {
                        var pop = UnityEngine.Random.Range(0, clones.Count);
                        delayForNext = 0.1f * clones[pop];
                        clones.RemoveAt(pop);
                    }
                    var isLeftSide = UnityEngine.Random.Range(0, 2) == 0;
                    if (leftCnt / 2d > mid)
                        isLeftSide = false;
                    if (rightCnt / 2d > mid)
                        isLeftSide = true;

                    if (isLeftSide)
                        leftCnt++;
                    else
                        rightCnt++;

                    DOVirtualEx.DelayedCallFix(delayForNext, () =>
                    {
                        // The first six projectiles in loop order get a fixed magnitude from
                        // sample; later ones pass null.
                        var force = index < sample.Count ? sample[index] : null as float?;
                        FireResourceToBoard(fromPosition, isLeftSide, force);
                    });
                } 
            }
        }
        
        public void FireResourceToBoard(Vector3 fromPosition, bool? isLeft, float? magnitude)
        {
            FireResourceOnScreen(fromPosition, resourcesIcon.position, isLeft, magnitude);
        }
        
        public void FireResourceOnScreen(Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magnitude = null)
        {
            var resourcePrefabPath = "Prefabs/FX/Fx_Duel_SlotResource_Piece";
            
            FireOnScreenProjectile(resourcePrefabPath, fromPosition, toPosition, isLeft, magnitude);
        }
        
        public void FireOnScreenProjectile(string prefabPath, Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magniture = null)
        {
            OnScreenProjectile onScreenProjectile = (OnScreenProjectile)ProjectileFactory.CreateProjectile(ProjectileType.OnScreen, prefabPath);
            onScreenProjectile.Fire(frontLayerCanvas, fromPosition, toPosition, null, isLeft, magniture);
        }
        
        /// <summary>
        /// Does nothing when the projectile is not an OnScreenProjectile.
        /// </summary>
        public void FireOnScreenProjectile(BaseProjectile projectile, Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magniture = null)
        {
            var onScreenProjectile = projectile as OnScreenProjectile;
            if (onScreenProjectile != null)
            {
                onScreenProjectile.Fire(frontLayerCanvas, fromPosition, toPosition, null, isLeft, magniture);
            }
        }

        /// <summary>
        /// Picks increase or decrease by comparing the displayed count. An unchanged count at or
        /// above the max with a positive change still plays the increase effect: at 10 of 10
        /// gaining 2, the effect plays and 10 stays. Any other unchanged case yields an empty
        /// sequence.
        /// </summary>
        public Sequence SetResource(int newResourcesCount, int changeResourceCount, bool playEffect = true)
        {
            Sequence tweenSequence;

            if (currentResources < newResourcesCount)
                tweenSequence = ChangeResourcePresentation(newResourcesCount, isIncrease: true, playEffect: playEffect);
            else if (currentResources > newResourcesCount)
                tweenSequence = ChangeResourcePresentation(newResourcesCount, isIncrease: false, playEffect: playEffect);
            else if (currentResources == newResourcesCount && newResourcesCount >= currentMaxResource && changeResourceCount > 0)
                tweenSequence = ChangeResourcePresentation(currentResources, isIncrease: true, playEffect: playEffect);
            else
                tweenSequence = DOTween.Sequence();

            return tweenSequence;
        }

        /// <summary>
        /// Visibility is checked when the sequence is built, not when it plays; the effect and a
        /// 0.1 s pause come only when both panels are visible and playEffect is set, and the count
        /// is always committed in the last callback.
        /// </summary>
        Sequence ChangeResourcePresentation(int resources, bool isIncrease, bool playEffect)
        {
            var innerChangeSequence = DOTween.Sequence();

            if (IsShowHud() && IsShowResource())
            {
                if (playEffect)
                {
                    innerChangeSequence.AppendCallbackFix(
                        () =>
                        {
                            string effectString = !isIncrease ? resourcesDecreaseEffectPath : resourcesIncreaseEffectPath;
                            EffectTool.PlayOnce(effectString, resourcesIcon);
                        });

                    innerChangeSequence.AppendIntervalFix(0.1f);
                }
            }

            innerChangeSequence.AppendCallbackFix(            
                () =>
                {
                    currentResources = resources;
                    FontManager.CheckDefaultFont(resourceText).text = resources.ToString();
                });
           
            return innerChangeSequence;
        }

        /// <summary>
        /// Later SetResource and PlayResourcesVoice calls compare against this new max.
        /// </summary>
        public void SetMaxResource(int maxResource)
        {
            FontManager.CheckDefaultFont(maxResourceText).text = string.Format("/{0}", maxResource);
            currentMaxResource = maxResource;
            
        }

        /// <summary>
        /// The gap is measured against the displayed count, which this change has not reached yet
        /// because the counter callback runs later.
        /// </summary>
        public void PlayResourcesVoice(int resources, int changedResources)
        {
            var gapResouces = resources - currentResources;
            var leaderName = battlefield.MyPlayerNo != playerNo ? battlefield.OpponentLeader.Name : battlefield.MyLeader.Name;
            
            // The very first call plays the first-shard line whatever the amount.
            if (isFirstShard)
            {
                new LeaderNormalSpeech
                {
                    SpeechTarget = (battlefield.MyPlayerNo == playerNo) ? SpeechTarget.Self : SpeechTarget.Opponent,
                    SpeechType = SpeechType.FirstShard,
                    LeaderName = leaderName,
                    Duration = 2.5f,
                    BubbleType = Cutscene.SpeechBubbleType.Talk
                }.Dispatch();

                isFirstShard = false;
                return;
            }
            
            // A gain at or above the max that leaves the count unchanged plays the maximum-shards
            // line instead.
            if (resources >= currentMaxResource && changedResources > 0 && gapResouces == 0)
            {
                PlayMaximumResources();
                return;
            }
            
            switch (gapResouces)
            {
                // Range(0, 101) yields 0 to 100, so a gain of 1 speaks for 0 to 40 (41 of 101
                // rolls).
                case 1:
                    var rand = UnityEngine.Random.Range(0, 101);
                    
                    if (rand > 40) return;
                    
                    new LeaderNormalSpeech
                    {
                        SpeechTarget = (battlefield.MyPlayerNo == playerNo) ? SpeechTarget.Self : SpeechTarget.Opponent,
                        SpeechType = SpeechType.ShardObtainA,
                        LeaderName = leaderName,
                        Duration = 2.5f,
                        BubbleType = Cutscene.SpeechBubbleType.Talk
                    }.Dispatch();
                    break;
                // A gain of 2 speaks for 0 to 70 (71 of 101 rolls).
                case 2:
                    var randb = UnityEngine.Random.Range(0, 101);
                    
                    if (randb > 70) return;
                    
                    new LeaderNormalSpeech
                    {
                        SpeechTarget = (battlefield.MyPlayerNo == playerNo) ? SpeechTarget.Self : SpeechTarget.Opponent,
                        SpeechType = SpeechType.ShardObtainB,
                        LeaderName = leaderName,
                        Duration = 2.5f,
                        BubbleType = Cutscene.SpeechBubbleType.Talk
                    }.Dispatch();
                    break;
                // Every other gap, including zero and negative ones, always plays the third obtain
                // line.
                default:
                    new LeaderNormalSpeech
                    {
                        SpeechTarget = (battlefield.MyPlayerNo == playerNo) ? SpeechTarget.Self : SpeechTarget.Opponent,
                        SpeechType = SpeechType.ShardObtainC,
                        LeaderName = leaderName,
                        Duration = 2.5f,
                        BubbleType = Cutscene.SpeechBubbleType.Talk
                    }.Dispatch();
                    break;
            }
        }
        
        private void PlayMaximumResources()
        {
            var leaderName = battlefield.MyPlayerNo != playerNo ? battlefield.OpponentLeader.Name : battlefield.MyLeader.Name;
            
            new LeaderNormalSpeech
            {
                SpeechTarget = (battlefield.MyPlayerNo == playerNo) ? SpeechTarget.Self : SpeechTarget.Opponent,
                SpeechType = SpeechType.MaximumShards,
                LeaderName = leaderName,
                Duration = 2.5f,
                BubbleType = Cutscene.SpeechBubbleType.Talk
            }.Dispatch();
        }
        #endregion

        /// <summary>
        /// False once the rect is destroyed or fully transparent; a missing CanvasGroup is added
        /// and starts at alpha 1.
        /// </summary>
        public bool IsShowHud()
        {
            return !rectTransform.IsDestroyed() && rectTransform.GetOrAddComponent<CanvasGroup>().alpha > 0;
        }

        /// <summary>
        /// The resource panel counts as visible until InnerHide's completion sets its alpha to 0.
        /// </summary>
        bool IsShowResource()
        {
            return resource.GetOrAddComponent<CanvasGroup>().alpha > 0;
        }

        /// <summary>
        /// turnEffect is created in Init, so this must not run before it.
        /// </summary>
        public void SetTurnEffect(bool active)
        {
            turnEffect.SetActive(active);

            if (active)
            {
                turnEffect.Play();
            }
        }

    }
}
