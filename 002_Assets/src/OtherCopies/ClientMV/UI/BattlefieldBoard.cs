/*
 * Drives one player's duel HUD board, which shows the leader and player names, the life gauge, the
 * resource counter and the side-specific trail and glow effects. Init must run after Awake has
 * looked up the child widgets and before any message handlers or resource calls, because it stores
 * the player number, side and resource counts that they read. Show and hide calls slide a
 * RectTransform in or out and record each tween in ActiveTweenPool under that transform's hash
 * code, so a later call can finish it first. Life and resource messages are filtered by player
 * number. Resource changes are chained into one sequence per board, so the counter updates in
 * arrival order after any projectile flight.
 */
using ClientMV.CommonTools;
using ClientMV.Localization;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using System.Collections.Generic;
    using ClientMV.Cutscene;
    using ClientMV.Data;
    using static ClientMV.Data.DB;
    using ClientMV.DuelScene;
    using ClientMV.DuelScene.Leader;
    using ClientMV.Presentation;
    using ClientMV.DuelScene.DuelSceneParameterMessage;
    using ClientMV.Sound;
    using EvtaRel;
    using EvtaRel.Data;
    using Melvezo;
    using DG.Tweening;
    using IxmeZa;

    // 배틀 Board 관련 코드
    public partial class BattlefieldBoard : MonoBehaviour
    {
        /// <summary>
        /// Transform that resource projectiles fly to and that resource gain/use effects are played
        /// on.
        /// </summary>
        public Transform ResourcesIcon { get { return resourcesIcon; } }
        /// <summary>
        /// Count the resource text currently shows. It changes only when a
        /// ChangeResourcePresentation sequence reaches its final callback, so it can lag behind the
        /// game state while a sequence is queued.
        /// </summary>
        public int CurrentResources { get { return currentResources; } }

        /// <summary>
        /// Hash codes of the RectTransforms that InnerShow has slid in and that no InnerHide has
        /// removed since. A repeated show of the same target is ignored while its hash is in this
        /// set.
        /// </summary>
        private readonly HashSet<int> shownTargets = new HashSet<int>();

        public void ChangeToEliminationMode()
        {
            // After this flag is set, the regular leader HP handlers return early and only the
            // elimination HP and damage handlers update the gauge. The gauge max is cleared to 0
            // until a SetEliminationLeaderMaxHpMessage supplies the summed HP.
            eliminationDuelModule = GameSystem.FindModule<EliminationDuelModule>();
            eliminationMode = true;
            lifeGauge.SetMax(0);
        }

        /// <summary>
        /// 각 요소들을 초기화함
        /// </summary>
        private void Awake()
        {
            // Widgets are found by child name, so renaming a child in the prefab breaks these
            // lookups. The two resource texts are searched under the "Resource" child only.
            heroNameText = transform.FindChildByName<Text>("CharacterNameText");
            playerNameText = transform.FindChildByName<Text>("PlayerNameText");
            lifeGauge = transform.FindChildByName<BattlefieldLifeGauge>("LifeGauge");
            resource = transform.FindChildByName("Resource");
            maxResourceText = resource.transform.FindChildByName<Text>("ResourceText2");
            resourceText = resource.transform.FindChildByName<Text>("ResourceText");
            // Registering here lets the message system call every [Handler] method on this board.
            // The handlers use playerNo, so messages that arrive before Init compare against a
            // default player number.
            rectTransform = GetComponent<RectTransform>();

            // 핸들러 등록
            Handlers.Add<BattlefieldBoard>(this);
        }

        #region Show / Hide

        #region Debug

        /// <summary>
        /// Odin Inspector buttons that run the four slide animations from the inspector during
        /// play.
        /// </summary>
        [Button]
        private void SimpleShowDebug()
        {
            this.SimpleShow();
        }

        [Button]
        private void SimpleHideDebug()
        {
            this.SimpleHide();
        }

        [Button]
        private void EffectShowDebug()
        {
            this.ShowEffect();
        }

        [Button]
        private void EffectHideDebug()
        {
            this.HideEffect();
        }

        #endregion

        [Handler]
        private void OnChangeLanguage(ClientMV.Localization.ChangeLanguageMessage changeLang)
        {
            // 영웅 이름과 플레이어의 이름이 같아 있다면 이름을 뿌려준다.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderCard.name) && !playerName.IsNullOrEmpty())
            {
                // Repeats Init's hero-name rule with the stored leader card and player name, so a
                // language change re-translates the alias key. It does not touch the player name
                // text.
                heroNameText.CheckDefaultFont().text = playerName;
                playerNameText.SetActive(false);
            }
            else
            {
                heroNameText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(leaderCard.currentAliasKey);
            }
        }


        public void Init(EvtaRel.PlayerNo playerNo, string playerName, CardData leaderCard, int life, int maxResourceCount, int resourceCount, bool firstShard, bool isOpponent)
        {
            // Every later handler uses these values. playerNo filters messages, and isOpponent
            // picks the slide direction and the effect prefabs.
            this.playerNo = playerNo;
            this.isOpponent = isOpponent;
            this.leaderCard = leaderCard;
            this.playerName = playerName;
            DuelModule duelModule = GameSystem.FindModule<DuelModule>();

            // In elimination duels the whole resource block is hidden, so IsShowResource reports
            // false and ChangeResourcePresentation skips the gain/use effect.
            if (duelModule.Duel.DuelType == EvtaRel.Duel.DuelType.Elimination) resource.SetActive(false);
            

            // 플레이어 이름이 비어 있으면 플레이어 네임 자체를 뿌리지 않는다.
            if (playerName.IsNullOrEmpty())
            {
                playerNameText.SetActive(false);
            }
            else
            {
                this.playerNameText.CheckDefaultFont().text = playerName;
            }

            // 영웅 이름과 플레이어의 이름이 같아 있다면 이름을 뿌려준다.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderCard.name) && !playerName.IsNullOrEmpty())
            {
                // When the leader is a player-character card and a player name exists, the hero
                // label shows the player name and the separate player label is hidden, so the name
                // is not shown twice.
                heroNameText.CheckDefaultFont().text = playerName;
                playerNameText.SetActive(false);
            }
            else
            {
                heroNameText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(leaderCard.currentAliasKey);
            }

            resourceText.CheckDefaultFont().text = resourceCount.ToString();
            // Shows the max as "/N" beside the current count, for example "3" and "/10".
            maxResourceText.CheckDefaultFont().text = $"/{ maxResourceCount }";

            lifeGauge.Init(life);

            if (resourcesIcon == null)
            {
                Debug.Log("null" + playerNo);
            }

            // Opponent boards use the Back variants of the resource effects and own boards use the
            // Front variants. ChangeResourcePresentation picks between these two paths by the
            // direction of the change.
            resourcesDecreaseEffectPath = isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Back_Use" : "Prefabs/FX/Fx_Duel_UIResource_Front_Use";
            resourcesIncreaseEffectPath = isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Back_In" : "Prefabs/FX/Fx_Duel_UIResource_Front_In";

            if (resourcesIcon != null)
            {
                // The looping glow is spawned only when the icon has no children yet, so calling
                // Init again does not stack a second glow.
                if (resourcesIcon.childCount == 0)
                {
                    EffectTool.PlayLoop(isOpponent ? "Prefabs/FX/Fx_Duel_UIResource_Glow_Back" : "Prefabs/FX/Fx_Duel_UIResource_Glow_Front", resourcesIcon);
                }
            }
            
            GameObject boardFx = null;

            if (!isOpponent)
            {
                boardFx = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Duel_UI_TrailBlue", transform);
                // Puts the trail one sibling index before the life gauge, so it is drawn
                // underneath the gauge. The own board sits it 150 up and the opponent board 160
                // down.
                boardFx.transform.SetSiblingIndex(lifeGauge.transform.GetSiblingIndex() - 1);
                boardFx.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);

                this.turnEffect = boardFx.FindChildByName<ParticleSystem>("Fx_Duel_UI_TrailBlue_Speed");

                // The speed particle starts hidden. SetTurnEffect turns it on and plays it.
                this.turnEffect.gameObject.SetActive(false);
            }
            else
            {
                boardFx = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Duel_UI_TrailRed", transform);
                boardFx.transform.SetSiblingIndex(lifeGauge.transform.GetSiblingIndex() - 1);
                boardFx.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);

                this.turnEffect = boardFx.FindChildByName<ParticleSystem>("Fx_Duel_UI_TrailRed_Speed");

                this.turnEffect.gameObject.SetActive(false);
            }

            // 자원 획득 정보를 획득함
            var table = PresentationDataRepository.Data.ProjectileData;
            // The OnScreen projectile entry supplies Duration, which delays the counter update
            // after a gather, and FloatData["Count"], the number of pieces per resource gained.
            resourceProjectileData = table.GetData(ProjectileType.OnScreen);

            this.currentResources = resourceCount;
            this.currentMaxResource = maxResourceCount;


            // While this is true, the next resource gain voice is the one-time first-shard line.
            this.isFirstShard = firstShard;
        }

        public void SimpleHide()
        {
            // Simple variants slide over HudAppearDuration. Direct variants pass no duration, so
            // the tween runs with duration 0 and the board jumps into place.
            this.InnerHide(this.rectTransform, 500f, PresentationTimingConstants.HudAppearDuration);
        }

        public void DirectHide()
        {
            this.InnerHide(this.rectTransform, 500f);
        }

        public void SimpleShow()
        {
            this.InnerShow(this.rectTransform, 500f, PresentationTimingConstants.HudAppearDuration);
        }

        public void DirectShow()
        {
            this.InnerShow(this.rectTransform, 500f);
        }

        public void HideEffect()
        {
            // Hide does nothing until ShowEffect has spawned the mask once.
            if (this.effectTransform == null)
                return;

            this.InnerHide(this.effectTransform, 250f, PresentationTimingConstants.HudAppearDuration);
        }

        public void ShowEffect()
        {
            if (this.effectTransform == null)
            {
                // The mask is spawned under the board's parent rather than the board, so the
                // board's own slides and shakes do not move it. It is created once and reused.
                var prefab = EffectPrefabPool.Spawn("Prefabs/FX/" + (this.isOpponent ? "Fx_Duel_Mask_002" : "Fx_Duel_Mask_001"), this.transform.parent);
                this.effectTransform = prefab.GetComponent<RectTransform>();
                this.effectTransform.anchoredPosition = Vector3.zero;
            }

            this.InnerShow(this.effectTransform, 100f, PresentationTimingConstants.HudAppearDuration);
        }

        public void ShowLifeGauge()
        {
            this.InnerShow(lifeGauge.GetComponent<RectTransform>(), 500f, PresentationTimingConstants.HudAppearDuration);
        }

        public void HideLifeGauge()
        {
            this.InnerHide(lifeGauge.GetComponent<RectTransform>(), 500f, PresentationTimingConstants.HudAppearDuration);
        }

        public void ShowResourceHud()
        {
            this.InnerShow(resource.GetComponent<RectTransform>(), 500f, PresentationTimingConstants.HudAppearDuration);
        }

        public void HideResourceHud(bool direct)
        {
            if(direct == true)
            {
                this.InnerHide(resource.GetComponent<RectTransform>(), 500f);
            }
            else
            {
                this.InnerHide(resource.GetComponent<RectTransform>(), 500f, PresentationTimingConstants.HudAppearDuration);
            }
        }

        public Vector3 GetLifeGaugeCenterPosition()
        {
            var rectTransfrom = lifeGauge.GetComponent<RectTransform>();
            // rect.center is in the gauge's local space, so TransformPoint converts it to a world
            // position, for example to aim an effect at the gauge.
            return rectTransfrom.TransformPoint(rectTransfrom.rect.center);
        }

        private void InnerShow(RectTransform targetTransform, float distance, float duration = 0f)
        {
            // Any running tween on this target is completed first, including a hide's OnComplete
            // that resets alpha and position. That keeps the offset below measured from the
            // resting position.
            this.CompleteActivatedTween(targetTransform);
            if (!shownTargets.Add(targetTransform.GetHashCode()))
            {
                return;
            }

            somethingActive = true;

            // Own boards start 'distance' below their place (factor -1) and opponent boards start
            // above it, then move back. With distance 500, an own board at y=0 jumps to y=-500 and
            // tweens up to 0.
            var factor = this.isOpponent ? 1f : -1f;
            var deltaPosition = new Vector2(0, factor * distance);
            var initPosition = targetTransform.anchoredPosition;
            targetTransform.anchoredPosition = targetTransform.anchoredPosition + deltaPosition;

            var canvasGroup = targetTransform.GetOrAddComponent<CanvasGroup>();
            // Alpha is forced back to 1 because InnerHide leaves the target at alpha 0.
            canvasGroup.alpha = 1;

            var tween = targetTransform.DOAnchoredMove(initPosition, duration).SetEase(PresentationTimingConstants.HudAppearEase);
            ActiveTweenPool.Instance.Add(targetTransform.GetHashCode(), tween);

            // Adding the tween to Presentation.Holder as well as the pool puts it into the shared
            // presentation holder too.
            Presentation.Holder.Add(tween);
        }

        private void InnerHide(RectTransform targetTransform, float distance, float duration = 0f)
        {
            this.CompleteActivatedTween(targetTransform);
            // The shown flag and somethingActive are cleared at once, before the slide finishes. A
            // show called mid-hide completes the hide first and then slides in.
            shownTargets.Remove(targetTransform.GetHashCode());
            somethingActive = false;

            var factor = this.isOpponent ? 1f : -1f;
            var deltaPosition = new Vector2(0, factor * distance);

            var initPosition = targetTransform.anchoredPosition;
            // Hide moves the target outward by the same delta that InnerShow starts from. On
            // completion it becomes invisible and snaps back to its original anchored position, so
            // layout stays intact and the next show offsets from there.
            var tween = targetTransform.DOAnchoredMove(initPosition + deltaPosition, duration).SetEase(PresentationTimingConstants.HudAppearEase).OnComplete(() =>
                {
                    var canvasGroup = targetTransform.GetOrAddComponent<CanvasGroup>();
                    canvasGroup.alpha = 0;
                    targetTransform.anchoredPosition = initPosition;
                }
            );

            ActiveTweenPool.Instance.Add(targetTransform.GetHashCode(), tween);

            Presentation.Holder.Add(tween);
        }

        private void CompleteActivatedTween(RectTransform targetTransform)
        {
            var tween = ActiveTweenPool.Instance.FindTween(targetTransform.GetHashCode());
            if (tween != null)
            {
                // Complete jumps the tween to its end and fires its OnComplete. The pool entry is
                // then killed so later lookups do not find it.
                tween.Complete();
                ActiveTweenPool.Instance.Kill(targetTransform.GetHashCode());
            }
        }

        /// <summary>
        /// Init 함수에서 전달되는 이름과 불일치하므로 이름을 전달받아서 이름 최신화시킨다.
        /// </summary>
        public void ChangeNames(bool isOpponent, string leaderName)
        {
            // The leader is looked up by name, and its alias key is translated for the hero label.
            // Only the opponent's player label is overwritten, with the leader name.
            CardData leaderCardData = CardDataRepository.GetCardData(leaderName);
            heroNameText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(leaderCardData.currentAliasKey);
            if (isOpponent == true)
            {
                playerNameText.CheckDefaultFont().text = leaderName;
            }
        }
        #endregion

        #region Life Gauge

        public void InitLifeGauge(int hpValue)
        {
            this.lifeGauge.Init(hpValue);
        }

        /// <summary>
        /// 라이프 게이지를 보간함 (값의 감소를 의미하지 값의 증가를 의미하지 않음)
        /// </summary>
        public void SetValue(int hpValue, int diff = 0)
        {
            // Thin wrapper that passes the new HP and the change amount straight to the gauge.
            this.lifeGauge.SetValue(hpValue, diff);
        }

        // 간단 체력 흔들기
        void Shake()
        {
            // An earlier shake is rewound to its start and killed first, so overlapping shakes
            // cannot leave the board displaced. Then a 0.6 s shake starts with strength 20
            // horizontal and 10 vertical, vibrato 20, randomness 90 and fade-out.
            if (shakeTween != null)
            {
                shakeTween.Goto(0f, false);
                shakeTween.Kill(false);
            }

            var tween = transform.DOShakePosition(0.6f, new Vector3(20, 10, 0), 20, 90, false, true);
            shakeTween = tween;
        }

        #endregion

        #region Life Message

        /// <summary>
        /// 라이프가 변경됨
        /// </summary>
        [Handler]
        private void Handler(SetLeaderHpMessage msg)
        {
            // Elimination mode routes HP through its own handlers, so regular HP messages are
            // ignored here.
            if (this.eliminationMode)
            {
                return;
            }

            if (msg.Player == this.playerNo)
            {
                this.lifeGauge.SetValue(msg.Hp, msg.Damage);

                // Only a positive damage value shakes the board. The gauge still updates for zero
                // or negative values.
                if (msg.Damage > 0)
                {
                    this.Shake();
                }
            }
        }

        /// <summary>
        /// 체력 회복 보간
        /// </summary>
        [Handler]
        private void Handler(SetLeaderHpRecoveryMessage msg)
        {
            if (this.eliminationMode)
            {
                return;
            }

            if (msg.Player == this.playerNo)
            {
                // Recovery passes the same Hp and Damage fields to the gauge but never shakes.
                this.lifeGauge.SetValue(msg.Hp, msg.Damage);
            }
        }

        /// <summary>
        /// Max 체력 변경
        /// </summary>
        [Handler]
        private void Handler(SetLeaderMaxHpMessage msg)
        {
            if (this.eliminationMode)
            {
                return;
            }

            if (msg.Player == playerNo)
            {
                // With presentation on, the max grows by tween using AdditionalHp. Otherwise the
                // max is set at once.
                if (msg.PlayPresentation)
                {
                    lifeGauge.SetMaxTween(msg.MaxHp, msg.AdditionalHp, true);

                }
                else
                {
                    this.lifeGauge.SetMax(msg.MaxHp);
                }
            }
        }

        /// <summary>
        /// 궁극기 배틀 라이프 셋팅 이벤트 핸들러
        /// </summary>
        [Handler]
        private void Handler(SetEliminationLeaderMaxHpMessage msg)
        {
            if (!this.eliminationMode)
            {
                return;
            }

            if (msg.Player == playerNo)
            {
                // The summed HP is compared to the gauge's current value. For example, with a
                // current value of 20, a sum of 25 tweens the max up by 5, and a sum of 15 sets
                // the value to 15 with 5 passed as the change.
                int maxHp = msg.HpSum;

                if (maxHp > this.lifeGauge.GetValue())
                {
                    int differenceHp = Mathf.Abs(maxHp - this.lifeGauge.GetValue());

                    this.lifeGauge.SetMaxTween(maxHp, differenceHp, true);
                }
                else
                {
                    int differenceHp = Mathf.Abs(maxHp - this.lifeGauge.GetValue());

                    this.lifeGauge.SetValue(maxHp, differenceHp);
                }
            }
        }

        /// <summary>
        /// 결투퀘스트 감전, 연소 추가 데미지 처리
        /// </summary>
        [Handler]
        private void OnHandle(EliminationDamageMessage msg)
        {
            if (!this.eliminationMode)
            {
                return;
            }

            if (msg.Defender == this.playerNo)
            {
                // The new value is computed from the gauge's current value. Burn or shock damage
                // of 3 on a gauge at 12 sets 12 - 3 = 9 and passes 3 as the change.
                this.lifeGauge.SetValue(this.lifeGauge.GetValue() - msg.Damage, msg.Damage);
            }
        }

        /// <summary>
        /// Max 체력 보이기/숨기기
        /// </summary>
        [Handler]
        private void OnHandle(SetLeaderHideHpMessage msg)
        {
            if (msg.Player == this.playerNo)
            {
                this.lifeGauge.SetHideHp(msg.Active);
                // The last hide-HP message is stored on the scene parameter as well as applied to
                // the gauge.
                GameSystem.FindModule<DuelSceneMainModule>().DuelSceneParameter.SetLeaderHideHpMessage = msg;
            }
        }

        /// <summary>
        /// 메세지를 받아 영웅 변경한다.
        /// </summary>
        [Handler]
        private void OnHandle(ChangeLeaderMessage msg)
        {
            if (msg.PlayerNo == this.playerNo)
            {
                // IsOpponent comes from the message, not from this board's own isOpponent field.
                this.ChangeNames(msg.IsOpponent, msg.LeaderName);
            }
        }
        #endregion

        #region Resource Message

        /// <summary>
        /// 리소스 변경
        /// </summary>
        [Handler]
        private void Handler(SetLeaderResourceMessage msg)
        {
            // A battle-line attack mutes the gather voice that GatherResource would otherwise
            // play.
            var isBattleLineAttack = msg.IsBattleLineAttack;

            if (msg.Player != this.playerNo)
                return;

            var battleLineSlot = this.battlefield.GetSlot((SlotEnum)msg.FromSlotEnum);

            // 궁극기나 횃불 등등 데미지의 여파로 인한 
            // 카드 능력에 의한 자원 회복 모션을 보여줘야 할 경우
            Sequence newLinkedSequence = DOTween.Sequence();

            // A source slot (anything but -1) with a positive gain fires projectiles from that
            // slot and plays the voice. The counter update then waits the projectile Duration, so
            // the number changes as the pieces land. Otherwise the counter changes at once.
            if (msg.FromSlotEnum != -1 && msg.ChangeResourceCount > 0)
            {

                this.GatherResource(battleLineSlot.transform.position, msg.ResultResourceCount, msg.ChangeResourceCount, isBattleLineAttack);
                
                newLinkedSequence.AppendIntervalFix(this.resourceProjectileData.Duration);
                newLinkedSequence.Append(SetResource(msg.ResultResourceCount, msg.ChangeResourceCount, msg.PlayEffect));
            }
            else
            {
                newLinkedSequence.Append(SetResource(msg.ResultResourceCount, msg.ChangeResourceCount, msg.PlayEffect));
            }
            Tween registeredTween = null;
            // registeredTween is set below, before this callback can run. The pool entry is
            // removed only if it is still the tween this message registered, because a later
            // message may have replaced it with a wrapper that contains this one.
            newLinkedSequence.AppendCallbackFix(() =>
            {
                // 뒤에 온 메시지가 등록한 감싼 시퀀스는 끊지 않습니다
                if (ActiveTweenPool.Instance.FindTween(this.GetHashCode()) == registeredTween)
                    ActiveTweenPool.Instance.Kill(this.GetHashCode());
            });

            // A sequence from an earlier message that is still in the pool is wrapped together
            // with the new one in order, so back-to-back resource messages play one after another
            // and the counter never goes backwards.
            var linkedTween = ActiveTweenPool.Instance.FindTween(this.GetHashCode());
            if (linkedTween != null)
            {
                var wrapperSeq = DOTween.Sequence();
                wrapperSeq.Append(linkedTween);
                wrapperSeq.Append(newLinkedSequence);

                registeredTween = wrapperSeq;
                ActiveTweenPool.Instance.Add(this.GetHashCode(), wrapperSeq);
            }
            else
            {

                registeredTween = newLinkedSequence;
                ActiveTweenPool.Instance.Add(this.GetHashCode(), newLinkedSequence);
            }
        }

        /// <summary>
        /// 리소스 변경
        /// </summary>
        [Handler]
        private void Handler(SetLeaderMaxResourceMessage msg)
        {
            if (msg.Player != this.playerNo)
                return;

            // The max label and currentMaxResource change at once and are not queued behind
            // pending resource sequences.
            this.SetMaxResource(msg.MaxResourceCount);
        }

        // Field에서 처리
        public void GatherResource(Vector3 resourcePosition, int resultResourceCount, int changeResourceCount, bool isMuted)
        {
            // 획득 사운드 재생
            if (!isMuted) PlayResourcesVoice(resultResourceCount, changeResourceCount);

            // 발사체 발사
            this.FireProjectileToBoard(resourcePosition, changeResourceCount);
        }

        public void FireProjectileToBoard(Vector3 fromPosition, int changeResourceCount)
        {
            // Produces Count pieces per resource gained, with at least one. For example, a gain of
            // 3 with Count 2 gives 6 pieces, and a gain of 0 with Count 1 gives a single piece.
            float projectileCount = Mathf.Max(changeResourceCount, 1) * (int)this.resourceProjectileData.FloatData["Count"];

            if (projectileCount == 1)
            {
                // A single piece is fired at once with no side or strength, which leaves both
                // choices to the projectile.
                this.FireResourceToBoard(fromPosition, null, null);
            }
            else
            {
                float halfIndex = projectileCount / 2f; // 오른쪽 왼쪽 갯수 같게
                
                int leftCount = 0;
                int rightCount = 0;

                // 랜덤 힘을 채워줌
                List<float> sample = new List<float>()
                {
                    1f,   0.5f, -0.5f, -1f,
                    1.5f, -1.5f,
                };

                // Holds delay slots 0 to N-1. Each piece removes one at random, so N pieces get
                // the distinct delays 0, 0.1, ... in shuffled order, for example 0 to 0.5 s for 6
                // pieces.
                List<float> sums = new List<float>();
                for(int i = 0; i < projectileCount; ++i)
                {
                    sums.Add(i);
                }

                for(int seq = 0; seq < projectileCount; ++seq)
                {
                    int index = seq;

                    float delay = UnityEngine.Random.Range(0f, 0.4f);

                    if (sums.Count > 0)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, sums.Count);
                        delay = 0.1f * sums[randomIndex];
                        sums.RemoveAt(randomIndex);
                    }
                    
                    // Each piece picks a side at random, then adds to the left or right tally.
                    bool isLeftSide = UnityEngine.Random.Range(0, 2) == 0;

                    if ((leftCount / (double)2) > halfIndex)
                    {
                        isLeftSide = false;
                    }

                    if ((rightCount / (double)2) > halfIndex)
                    {
                        isLeftSide = true;
                    }

                    if (isLeftSide == true)
                    {
                        ++leftCount;
                    }
                    else
                    {
                        ++rightCount;
                    }

                    DOVirtualEx.DelayedCallFix(delay, () =>
                    {
                        float? magnitute;

                        // The first six pieces take fixed strengths from the sample list by index.
                        // Later pieces pass null.
                        if(index < sample.Count)
                        {
                            magnitute = sample[index];
                        }
                        else
                        {
                            magnitute = null;
                        }

                        this.FireResourceToBoard(fromPosition, isLeftSide, magnitute);
                    });
                }
            }
        }

        /// <summary>
        /// 보드로 발사체 발사
        /// </summary>
        public void FireResourceToBoard(Vector3 fromPosition, bool? isLeft, float? magnitude)
        {
            // The target is the resource icon's current world position at the time of firing,
            // which is after the piece's delay.
            this.FireResourceOnScreen(fromPosition, this.resourcesIcon.position, isLeft, magnitude);
        }

        /// <summary>
        /// 화면에서 화면으로 발사체 발사
        /// </summary>
        public void FireResourceOnScreen(Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magnitude = null)
        {
            var prefabPath = "Prefabs/FX/Fx_Duel_SlotResource_Piece";
            this.FireOnScreenProjectile(prefabPath, fromPosition, toPosition, isLeft, magnitude);
        }

        public void FireOnScreenProjectile(string prefabPath, Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magniture = null)
        {
            // A new projectile is created for each call from the given prefab path. It is drawn on
            // the front-layer canvas.
            var projectile = (OnScreenProjectile)ProjectileFactory.CreateProjectile(ProjectileType.OnScreen, prefabPath);
            projectile.Fire(this.frontLayerCanvas, fromPosition, toPosition, isLeft: isLeft, magnitude: magniture);
        }

        public void FireOnScreenProjectile(BaseProjectile projectile, Vector3 fromPosition, Vector3 toPosition, bool? isLeft, float? magniture = null)
        {
            // Projectiles of any other type are ignored without firing.
            if(projectile is OnScreenProjectile onScreenProjectile)
            {
                onScreenProjectile.Fire(this.frontLayerCanvas, fromPosition, toPosition, isLeft: isLeft, magnitude: magniture);
            }
        }

        public Sequence SetResource(int newResourcesCount, int changeResourceCount, bool playEffect = true)
        {
            Sequence result;

            // A rise plays the gain effect and a drop plays the use effect. For example, with
            // current 2, new 2 and max 10, the empty sequence is returned.
            if (currentResources < newResourcesCount)
            {
                result = ChangeResourcePresentation(newResourcesCount, true, playEffect);
            }
            else if (currentResources > newResourcesCount)
            {
                result = ChangeResourcePresentation(newResourcesCount, false, playEffect);
            }
            else if (currentResources == newResourcesCount && newResourcesCount >= currentMaxResource && changeResourceCount > 0)
            {
                result = ChangeResourcePresentation(currentResources, true, playEffect);
            }
            else
            {
                result = DOTween.Sequence();
            }

            return result;
        }

        private Sequence ChangeResourcePresentation(int resources, bool isIncrease, bool playEffect)
        {
            Sequence sequence = DOTween.Sequence();

            // The effect plays only if the whole board and the resource block have alpha above 0.
            // When it plays, the count update is delayed by 0.1 s.
            if(IsShowHud() && IsShowResource() && playEffect)
            {
                sequence.AppendCallbackFix(() =>
                {
                    EffectTool.PlayOnce(isIncrease ? this.resourcesIncreaseEffectPath : this.resourcesDecreaseEffectPath,
                        this.resourcesIcon, true);
                });
                sequence.AppendIntervalFix(0.1f);
            }

            sequence.AppendCallbackFix(() =>
            {
                // The stored count is updated only when the sequence reaches this step, so
                // comparisons in SetResource and PlayResourcesVoice use the displayed value.
                currentResources = resources;
                resourceText.CheckDefaultFont().text = resources.ToString();
            });
            return sequence;
        }

        public void SetMaxResource(int maxResource)
        {
            this.maxResourceText.CheckDefaultFont().text = $"/{ maxResource }";
            this.currentMaxResource = maxResource;
        }

        public void PlayResourcesVoice(int resources, int changedResources)
        {
            // The gain is measured against the displayed count. On the gather path this runs
            // before the queued SetResource sequence updates it. With 5 shown and a result of 7,
            // increaseVol is 2.
            int increaseVol = resources - currentResources;
            var leaderCard = (battlefield.MyPlayerNo == this.playerNo) ? battlefield.MyLeader : battlefield.OpponentLeader;

            // The first gain after Init always plays the first-shard line, then the flag turns off
            // for good.
            if (isFirstShard == true)
            {
                // 첫 루비를 획득할때까지 재생되지 않다가 처음 획득했을 때 재생됨
                var message = new LeaderNormalSpeech
                {
                    SpeechType = SpeechType.FirstShard,
                    Duration = 2.5f,
                    BubbleType = SpeechBubbleType.Talk,
                    SpeechTarget = (this.battlefield.MyPlayerNo == this.playerNo) ? SpeechTarget.MyTeam : SpeechTarget.OpponentTeam,
                    LeaderName = leaderCard.Name
                };
                message.Dispatch();
                this.isFirstShard = false;
            }
            else if (resources >= currentMaxResource && changedResources > 0 && increaseVol == 0)
            {
                this.PlayMaximumResources();
            }
            else
            {
                switch (increaseVol)
                {
                    case 1:
                        // Random.Range over ints 0 to 100 gives 101 values. A gain of 1 speaks
                        // when the roll is 40 or less (41 of 101), and a gain of 2 speaks when it
                        // is 70 or less (71 of 101).
                        if (UnityEngine.Random.Range(0, 101) > 40) { return; }
                        new LeaderNormalSpeech()
                        {
                            SpeechType = SpeechType.ShardObtainA,
                            Duration = 2.5f,
                            BubbleType = SpeechBubbleType.Talk,
                            SpeechTarget = (battlefield.MyPlayerNo == this.playerNo) ? SpeechTarget.MyTeam : SpeechTarget.OpponentTeam,
                            LeaderName = leaderCard.Name

                        }.Dispatch();
                        break;

                    case 2:
                        if (UnityEngine.Random.Range(0, 101) > 70) { return; }
                        new LeaderNormalSpeech()
                        {
                            SpeechType = SpeechType.ShardObtainB,
                            Duration = 2.5f,
                            BubbleType = SpeechBubbleType.Talk,
                            SpeechTarget = (battlefield.MyPlayerNo == this.playerNo) ? SpeechTarget.MyTeam : SpeechTarget.OpponentTeam,
                            LeaderName = leaderCard.Name

                        }.Dispatch();
                        break;

                    // Any other increase, including 0, negative values or gains of 3 and more,
                    // always speaks the C line.
                    default:
                        new LeaderNormalSpeech()
                        {
                            SpeechType = SpeechType.ShardObtainC,
                            Duration = 2.5f,
                            BubbleType = SpeechBubbleType.Talk,
                            SpeechTarget = (battlefield.MyPlayerNo == this.playerNo) ? SpeechTarget.MyTeam : SpeechTarget.OpponentTeam,
                            LeaderName = leaderCard.Name

                        }.Dispatch();
                        break;
                }
            }
        }
        private void PlayMaximumResources()
        {
            // The leader for the speech is chosen by comparing this board's player with the
            // battlefield's own player number.
            var leaderCard = (this.battlefield.MyPlayerNo == this.playerNo) ? this.battlefield.MyLeader : this.battlefield.OpponentLeader;

            var message = new LeaderNormalSpeech
            {
                SpeechType = SpeechType.MaximumShards,
                Duration = 2.5f,
                BubbleType = SpeechBubbleType.Talk,
                SpeechTarget = (this.battlefield.MyPlayerNo == this.playerNo) ? SpeechTarget.MyTeam : SpeechTarget.OpponentTeam,
                LeaderName = leaderCard.Name
            };
            message.Dispatch();
        }


        public bool IsShowHud()
        {
            // GetOrAddComponent adds a CanvasGroup if none exists. A new one has alpha 1, so a
            // board that never slid counts as shown.
            return !this.rectTransform.IsDestroyed() && this.rectTransform.GetOrAddComponent<CanvasGroup>().alpha > 0f;
        }
        private bool IsShowResource()
        {
            return resource.GetOrAddComponent<CanvasGroup>().alpha > 0f;
        }

        public void SetTurnEffect(bool active)
        {
            // Showing turns the speed particle's object on and restarts it. Hiding only
            // deactivates the object.
            this.turnEffect.SetActive(active);

            if (active)
            {
                this.turnEffect.Play();
            }
        }
        #endregion
    }
}
