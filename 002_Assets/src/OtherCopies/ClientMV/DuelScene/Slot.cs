/*
 * Runs one battlefield cell of the duel scene. Initialize turns a spawn index into Column, Row and
 * SlotEnum, then fetches the state selectors and builds the speech-bubble holder, so it must run
 * before any of the Set methods. The back, glow, recommendation and arrow states are tracked as
 * enums, and their names are passed as state keys to StateSelector_V3 components. Resource shards,
 * loot boxes, radar effects and DOTween-driven speech bubbles are shown on top of those states.
 * The static Link and Unlink methods keep Slot.Character and Slot.Notice paired with the reverse
 * reference on the other object.
 */
#region namespace
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using IxmeZa;
using ClientMV.Cutscene;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Sound;
#endregion

namespace ClientMV.DuelScene
{
    public partial class Slot : MonoBehaviour
    {
        #region SubClass
        public class SlotCutsceneSpeech : ClientMV.Presentation.PresentationMessageBase
        {
        }
        public class HideSlotCutsceneSpeech : ClientMV.Presentation.PresentationMessageBase
        {
        }

        public class UpdateBackStateMessage : ClientMV.Presentation.PresentationMessageBase
        {
        }
        #endregion

        #region const,  readonly
        #endregion

        #region Unity
        /// <summary>
        /// Returns the first of resourcesImage1 and resourcesImage2 that is active, and otherwise
        /// resourcesImage3 whether or not it is active. SetResources uses it as the parent and
        /// sprite source for the resource glow.
        /// </summary>
        private Image currentResourceImage
        {
            get
            {
                if (resourcesImage1.GetActiveSelf())
                    return resourcesImage1;

                if (resourcesImage2.GetActiveSelf())
                    return resourcesImage2;

                return resourcesImage3;
            }
        }

        public PlayerNo PlayerNo { get; private set; }
        /// <summary>
        /// Derived from SlotEnum on every read rather than stored, so it follows whatever
        /// Initialize assigned.
        /// </summary>
        public int Index { get { return SlotEnum.GetIndex(); } }
        public SlotEnum SlotEnum { get; private set; }

        public int Column  { get; private set; }
        public int Row { get; private set; }
        
        public Character Character { get; set; }
        public Notice Notice { get; set; }
        public bool IsVisible { get; private set; }

        public bool ReadyForSweep { get; set; }

        /// <summary>
        /// Holds the local y position captured in Initialize.
        /// </summary>
        public float YPosition { get; private set; }


        public Transform Back { get { return back; } }

        public int ShardCount { get => shardCount; }
        public bool HasCharacter { get { return Character != null; } }

        #endregion

        #region override
        /// <summary>
        /// Registration here is paired with unregistration in OnDestroy, and the glow effect exists
        /// from Awake onward, so SetVisible and the resource methods can use it.
        /// </summary>
        void Awake()
        {
            GameSystem.RegisterObject(this);
            resourceGlowEffect = new SlotResourceGlowEffect(this);
            resourceGlowEffect.RegisterSelf();
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
            resourceGlowEffect.UnregisterSelf();
        }
        #endregion

        #region Public
        /// <summary>
        /// Elimination fields number their slots column-major; every other type numbers them
        /// row-major, with rows mirrored for the non-Player1 view. The back state is reset to
        /// Nautral only when no Character is linked, so a linked character's state survives
        /// re-initialization. The selector and text lookups come after the index math; calling the
        /// Set methods before Initialize would find these fields null.
        /// </summary>
        public void Initialize(int index, PlayerNo myPlayerNo, BattlefieldType type)
        {
            YPosition = this.transform.localPosition.y;

            if (type == BattlefieldType.Elimination)
            {
                InitializeEliminationIndex(index);
            }
            else
            {
                InitializeIndex(index, myPlayerNo, type == BattlefieldType.Blitz);
            }
            IsVisible = true;

            glowState = GlowState.NoGlow;
            arrowState = ArrowState.NoArrow;

            if (Character == null)
            {
                backState = BackState.Nautral;
                PlayerNo = PlayerNo.Neutral;
            }

            stateSelector = this.gameObject.GetComponent<StateSelector_V3>();
            damageText = gameObject.FindChild<Text>("DamageText");
            arrowStateSelector = gameObject.FindChildByName("ArrowGroup").GetComponent<StateSelector_V3>();
            rarityStateSelector = gameObject.FindChildByName("Border_Character").GetComponent<StateSelector_V3>();
            InitializeHolder();
        }

        private void InitializeIndex(int index, PlayerNo myPlayerNo, bool isSlotMode)
        {
            // Example, if StandardColumn is 3 and StandardRow is 4: index 7 gives Column 1;
            // Player1 gets Row 7 / 3 = 2, and the other side gets Row 4 - 1 - 2 = 1.
            Column = index % BattlefieldConstant.StandardColumn;

            if (myPlayerNo == PlayerNo.Player1)
            {
                Row = index / BattlefieldConstant.StandardColumn;
            }
            else
            {
                // isSlotMode is the Blitz flag, so Blitz mirrors rows against BlitzRow instead of
                // StandardRow.
                var rowCount = isSlotMode ? BattlefieldConstant.BlitzRow : BattlefieldConstant.StandardRow;
                Row = rowCount - 1 - (index / BattlefieldConstant.StandardColumn);
            }

            // SlotEnum is always row-major over the computed Row. For Player1 it therefore equals
            // the index, and for the other side the index's rows are flipped.
            SlotEnum = (SlotEnum)(Row * BattlefieldConstant.StandardColumn + Column);
        }

        private void InitializeEliminationIndex(int index)
        {
            YPosition = this.transform.localPosition.y;
            // Column-major split: if EliminationRow is 4, index 6 gives Column 1 and Row 2, and
            // SlotEnum is 1 * 4 + 2 = 6, equal to the index. Because the index is non-negative,
            // the float floor matches integer division.
            Column = (int)Math.Floor(index / (float)BattlefieldConstant.EliminationRow);
            Row = index % BattlefieldConstant.EliminationRow;
            SlotEnum = (SlotEnum)(Column * BattlefieldConstant.EliminationRow + Row);
            IsVisible = true;
        }

        /// <summary>
        /// Children carrying EffectController or PlayableDirectorHelper are destroyed rather than
        /// hidden, so showing the slot again does not bring those effects back. All other children
        /// are toggled.
        /// </summary>
        public void SetVisible(bool enable)
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<EffectController>())
                {
                    EffectTool.Destroy(child.gameObject);
                }
                else if (child.GetComponent<PlayableDirectorHelper>())
                {
                    DirectorTool.Destroy(child.gameObject);
                }
                else
                {
                    child.SetActive(enable);
                }
            }

            if (enable == true)
                resourceGlowEffect.Show();
            else
                resourceGlowEffect.Hide();

            // The loot box sits outside this transform, under the character layer, so the loop
            // above does not reach it. It is faded over the appear duration instead, and the tween
            // is handed to Holder.
            if (loot != null)
            {
                float duration = PresentationTimingConstants.BattlefieldAppearDuration;
                Holder.Add(loot.GetOrAddComponent<CanvasGroup>().DOFade(enable ? 1f : 0f, duration));
            }

            IsVisible = enable;
        }

        public bool IsBackState(BackState bState)
        {
            return this.backState == bState;
        }

        /// <summary>
        /// Returns before PlayerNo is touched when the state is unchanged, so a call with the same
        /// BackState but a different player keeps the old PlayerNo. While hidden, the state is
        /// recorded but not pushed to the selector.
        /// </summary>
        private void SetBackState(PlayerNo pNo, BackState bState)
        {
            if (backState == bState)
                return;

            PlayerNo = pNo;
            backState = bState;

            if (IsVisible == false)
                return;

            this.stateSelector.Set(bState.ToString());
        }
        
        /// <summary>
        /// Ignored entirely while the slot is hidden, so isBroken is not recorded then. Breaking
        /// writes backState directly, bypassing SetBackState and leaving PlayerNo as it was. The
        /// destroy sound plays on the lane derived from the world position. Un-breaking rebuilds
        /// the back state from the linked character's card owner; SetBackState's early return
        /// cannot block this, because backState is still Broken at that point.
        /// </summary>
        public void SetBroken(PlayerNo MyPlayer, bool value)
        {
            if (IsVisible == false)
                return;

            isBroken = value;

            if(value == true)
            {
                backState = BackState.Broken;
                stateSelector.Set(backState.ToString());

                var soundModule = GameSystem.FindModule<SoundModule>();
                var lane = SoundModule.CalculateLaneByPosition(this.transform.position);
                soundModule.PlaySoundByLaneAndForget("Bf_Combat_Slot_Destroy", lane);
            }
            else
            {
                if (Character != null)
                    DetermineBackState(Character.Card.Owner, Character.Card.Owner == MyPlayer);
                else
                    DetermineBackState(PlayerNo.Neutral);
            }
        }

        public void SetResources(int count, bool isSpikeBroken)
        {
            // Redraws only when resources are not yet presented or the count changed, but
            // shardCount is stored every time. Example: count 2 sets the text to "+2" and the
            // group's state key to "2".
            if (isPresented == false || shardCount != count)
            {
                // With a broken spike, the back keeps its broken look and only the resource group
                // and glow are updated.
                if(isSpikeBroken == false)
                    stateSelector.Set(BackState.Resources.ToString());

                var resourceObject = gameObject.FindChildByName("ResourcesGroup");
                var text = resourceObject.FindChildByName<Text>("ResourcesText").CheckDefaultFont();
                text.text = "+" + count.ToString();
                resourceObject.GetComponent<StateSelector_V3>().Set(count.ToString());

                // The glow director is created once under the current resource image. Later calls
                // only copy that image's sprite into it.
                if (resourceGlow == null)
                {
                    resourceGlow = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Glow", currentResourceImage.transform);
                }
                resourceGlow.GetComponent<Image>().sprite = currentResourceImage.sprite;
                resourceGlowEffect.Enabled = true;
                resourceGlowEffect.Spawn(slotLayer);
                isPresented = true;
            }
            shardCount = count;
        }

        /// <summary>
        /// Consuming currently has the same visual result as RemoveResources.
        /// </summary>
        public void ConsumeResources(bool isSpikeBroken)
        {
            RemoveResources(isSpikeBroken);
        }

        /// <summary>
        /// Returns the back to Nautral only when the slot is empty and the spike is intact.
        /// shardCount is left as is; because isPresented is cleared, the next SetResources redraws
        /// even with the same count.
        /// </summary>
        public void RemoveResources(bool isSpikeBroken)
        {
            if (Character == null && isSpikeBroken == false)
                stateSelector.Set(BackState.Nautral.ToString());
            resourceGlowEffect.Enabled = false;
            resourceGlowEffect.Despawn();
            isPresented = false;
        }

        /// <summary>
        /// Same as RemoveResources, plus a break effect. The effect is reparented to "Root" so it
        /// no longer follows this slot's transform.
        /// </summary>
        public void DestroyResources(bool isSpikeBroken)
        {
            if (Character == null && isSpikeBroken == false)
                stateSelector.Set(BackState.Nautral.ToString());
            resourceGlowEffect.Enabled = false;
            resourceGlowEffect.Despawn();
            EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Break", this.transform, true, effect =>
            {
                var root = GameObjectEx.Find<Transform>("Root");
                effect.transform.SetParent(root);
            });
            isPresented = false;
        }

        /// <summary>
        /// Only one loot box exists per slot: an existing one is destroyed first. The director's
        /// completion callback destroys the box and nulls the field, which is how RemoveLoot's
        /// loot.Play ends the box's life.
        /// </summary>
        public void SetLoot(string lootId, int lootItemCount)
        {
            if (loot != null)
            {
                Destroy(loot.gameObject);
            }

            var lootLayer = GameObjectEx.Find<Transform>(lootLayerDir);
            loot = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_Happyholiday_PresentBox", transform.position, Quaternion.identity, null, () =>
            {
                Destroy(loot.gameObject);
                loot = null;
            });
            loot.transform.SetParent(lootLayer);

            var gameCamera = GameObjectEx.Find<Camera>(GameCameraDir);
            var size = loot.transform.FindChildByName<Image>("Image").rectTransform.GetWorldSize();
            var battlefieldSize = GetSize();

            // 조명의 방향성 문제가 있어서 뒤로 조금 이동
            var rotTr = loot.transform.FindChildByName("Rot");
            // Turns Rot to face along the camera's forward axis with the camera's up. It is then
            // lifted by half the image height and pushed a tenth of that height along its local z;
            // for example, a height of 2 moves it 1 up and 0.2 along z. A second offset of one
            // twentieth of the slot width and minus one fifth of the slot height follows.
            rotTr.LookAt(rotTr.position + gameCamera.transform.forward, gameCamera.transform.up);
            rotTr.Translate(0, size.y * 0.5f, size.y / 10f);
            rotTr.transform.Translate(new Vector3(battlefieldSize.x / 20f, 0, -battlefieldSize.y / 5f));
        }

        /// <summary>
        /// Does nothing when no loot is shown. The glow is parented beside the loot instead of
        /// under it, keeping its world pose, so destroying the loot box does not take the glow with
        /// it.
        /// </summary>
        public void RemoveLoot(string lootId, int lootItemCount)
        {
            if (loot != null)
            {
                var rotTr = loot.transform.FindChildByName("Rot");
                var glow = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_Happyholiday_PresentBox_Glow", rotTr.position, rotTr.rotation, true);
                glow.transform.SetParent(loot.transform.parent, true);
                loot.Play();
            }
        }

        public void SetCannotTargetWhenRecruit(bool isMyTeam, bool force = false)
        {
            SetGlowState(isMyTeam ? GlowState.CannotTargetWhenRecruitMe : GlowState.CannotTargetWhenRecruitOpponent, force: force);
        }

        /// <summary>
        /// force re-applies an unchanged state to the selector. Entering NoGlow also hides the
        /// linked character's combat info and clears the arrow.
        /// </summary>
        public void SetGlowState(GlowState gState, bool force = false)
        {
            if (this.glowState == gState && force == false)
                return;

            glowState = gState;
            stateSelector.Set(glowState.ToString());

            if (glowState == GlowState.NoGlow)
            {
                if (Character != null)
                {
                    Character.DisableCombatInfo();
                }
                
                SetArrowState(ArrowState.NoArrow);
            }
        }

        /// <summary>
        /// Skips the selector when the arrow state is unchanged.
        /// </summary>
        public void SetArrowState(ArrowState aState)
        {
            if (arrowState == aState)
                return;
            arrowState = aState;
            arrowStateSelector.Set(aState.ToString());
        }

        public void SetRarityState(CardRarity rarity)
        {
            rarityStateSelector.Set(rarity.ToString());
        }

        /// <summary>
        /// Shares stateSelector with the back and glow states, and uses the enum name as the key.
        /// </summary>
        public void SetRecommendationState(RecommendationState rState)
        {
            if (recommendationState == rState)
                return;

            recommendationState = rState;
            stateSelector.Set(rState.ToString());
        }

        public void SetRecomendDamage(int damage)
        {
            damageText.CheckDefaultFont().text = damage.ToString();
        }

        /// <summary>
        /// line receives the lane difference and row the line difference between target and center.
        /// row is negated for the non-Player1 view, so arrows read from the viewer's side. Example:
        /// a target one lane right and one line away gives the key (1, 1) for Player1 and (1, -1)
        /// for the other side. Pairs missing from arrowEnumDictionary fall back to NoArrow.
        /// </summary>
        public void SetArrowState(SlotEnum centerSlotEnum, SlotEnum targetSlotEnum, bool myPlayerNoIsOne)
        {
            var bttClient = GameSystem.FindModule<DuelModule>();
            var battlefield = bttClient.Duel.Battlefield;

            int line = battlefield.GetLane(targetSlotEnum) - battlefield.GetLane(centerSlotEnum);
            int row = battlefield.GetLine(targetSlotEnum) - battlefield.GetLine(centerSlotEnum);
            if (myPlayerNoIsOne == false)
                row = row * -1;

            if (arrowEnumDictionary.Contains(line, row))
            {
                ArrowState arrow;
                arrowEnumDictionary.TryGetValue(line, row, out arrow);
                SetArrowState(arrow);
            }
            else
                SetArrowState(ArrowState.NoArrow);
        }


        /// <summary>
        /// For the opponent, INVERT_NAME is appended to these paths to pick the inverted prefab.
        /// </summary>
        static readonly string BORDER_RADAR_NAME    = "Prefabs/FX/Fx_Duel_BorderRader";
        static readonly string SLOT_RADAR_NAME      = "Prefabs/FX/Fx_Duel_SlotRader";
        static readonly string INVERT_NAME = "_Invert";
        #endregion

        #region Private

        #region Get/Set

        public bool IsState(BackState backState)
        {
            return this.backState == backState;
        }

        public bool IsState(GlowState glowState)
        {
            return this.glowState == glowState;
        }

        public bool IsState(ArrowState arrowState)
        {
            return this.arrowState == arrowState;
        }
        #endregion

        #region RPC 관련

        /// <summary>
        /// Maps the owner to a back state; Player1 and Player2 are split by isMine and isMatched.
        /// An unknown PlayerNo only logs an error and leaves the current state untouched.
        /// </summary>
        public void DetermineBackState(PlayerNo playerNo, bool isMine = false, bool isMatched = false)
        {
            switch (playerNo)
            {
                case PlayerNo.Neutral:
                {
                    SetBackState(playerNo, BackState.Nautral);
                }
                break;
                case PlayerNo.Unoccupied:
                {
                    SetBackState(playerNo, BackState.Unoccupied_Single);
                }
                break;
                case PlayerNo.Player1:
                case PlayerNo.Player2:
                {
                    BackState state;
                    if (isMatched == false)
                    {
                        state = isMine ? BackState.Player_Single_My : BackState.Player_Single_Opponent;
                    }

                    else
                    {
                        state = isMine ? BackState.Player_Matched_My : BackState.Player_Matched_Opponent;
                    }

                    SetBackState(playerNo, state);
                    break;
                }
                default:
                    Debug.LogError("알 수 없는 PlayerNo입니다.");
                    break;
            }
        }
        #endregion

        #region radar
        /// <summary>
        /// Either radar may fail to spawn, and the method then stops before the resource message is
        /// sent. The resource display is dispatched with ShowResourceDelay so it appears after the
        /// radar has started.
        /// </summary>
        public void ShowRadar(bool isMine, int resource)
        {
            var PresentationData = PresentationDataRepository.Data;
            var resourceShowDelay = PresentationData.BattlefieldRadar.ShowResourceDelay;
            var borderRader         = DirectorTool.PlayOnce(BORDER_RADAR_NAME + (isMine ? "" : INVERT_NAME), back);
            if (borderRader == null)
                return;

            var slotRader           = DirectorTool.PlayOnce(SLOT_RADAR_NAME + (isMine ? "" : INVERT_NAME), back);
            if (slotRader == null)
                return;

            // Let borderGroup sit at index i. The border radar is moved to i + 1, and then the
            // slot radar to i, which shifts the others up. Within one parent, the order becomes
            // slot radar, then borderGroup, then border radar, so the border radar draws above the
            // border and the slot radar below it.
            int index = borderGroup.GetSiblingIndex();
            borderRader.transform.SetSiblingIndex(index + 1);
            slotRader.transform.SetSiblingIndex(index);

            var borderRaderImg = borderRader.GetComponent<Image>();
            var slotRaderImg = slotRader.GetComponent<Image>();

            // The radar border copies whichever border sprite matches the slot's broken flag.
            if(isBroken == true)
            {
                borderRaderImg.sprite = this.brokenBorder.sprite;
            }
            else
            {
                borderRaderImg.sprite = this.normalBorder.sprite;
            }

            var mineColor = PresentationData.BattlefieldRadar.MyColor;
            var opponentColor = PresentationData.BattlefieldRadar.OpponentColor;

            borderRaderImg.color = isMine ? mineColor : opponentColor;
            slotRaderImg.color = isMine ? mineColor : opponentColor;

            new BattlefieldModule.SetResourceMessage()
            {
                Slot = this,
                Resource = resource
            }.DelayedDispatch(resourceShowDelay);

            borderRader.Play();
            slotRader.Play();
        }


        #endregion
        #endregion

        #region Speech

        const string lootLayerDir = "Root/Battlefield/CharacterLayer";

        const string GameCameraDir = "GameCamera";

        public bool IsSpeaking { get; private set; }

        /// <summary>
        /// Runs on every Initialize. The holder is created only once, but it is re-parented and its
        /// local transform reset each time. Its Canvas overrides sorting so bubbles sort
        /// independently at defaultSortingOrder until Speak raises it.
        /// </summary>
        private void InitializeHolder()
        {
            if (speechBubbleHolder == null)
            {
                speechBubbleHolder = new GameObject("SpeechBubbleHolder");

            }
            speechBubbleHolder.GetOrAddComponent<RectTransform>();
            speechBubbleHolder.transform.SetParent(this.gameObject.transform);
            
            speechBubbleHolder.transform.localPosition = Vector3.zero;

            speechBubbleHolder.transform.localScale = this.speechBubbleHolderScale;
            speechBubbleHolder.transform.localRotation = Quaternion.Euler(this.speechBubbleHolderRotation);
            
            var speechBubbleCanvas = speechBubbleHolder.GetOrAddComponent<Canvas>();
            speechBubbleCanvas.overrideSorting = true;
            speechBubbleCanvas.sortingOrder = defaultSortingOrder;
        }

        /// <summary>
        /// Instantiates the bubble lazily, once per slot, and positions it by the lane of SlotEnum.
        /// It also deactivates the bubble on every call, including calls made while a bubble is
        /// showing.
        /// </summary>
        private void InitializeSpeechBubble()
        {
            if (speechBubble == null)
            {
                var loadedBubble = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");
                speechBubble = UnityEngine.Object.Instantiate(loadedBubble);
            }

            var battlefield = GameSystem.FindModule<DuelModule>().Duel.Battlefield;
            var lane = battlefield.GetLane(this.SlotEnum);
            
            // 왼쪽 열이면(0-1열) 풍선이 우측에 뜬다. 그렇지않은 경우(2열)에는 좌측에 뜬다.
            if (lane <= 1)
            {
                speechBubble.transform.localPosition = speechBubbleRightPosition;
            }
            else
            {
                speechBubble.transform.localPosition = speechBubbleLeftPosition;
            }

            speechBubble.gameObject.SetActive(false);
        }

        /// <summary>
        /// An empty speech returns before isSpeakingInQueue is set. Otherwise the flag stays set
        /// until Speak runs and blocks further calls. The end callback is scheduled with a delay of
        /// Duration + 0.8, for example 2.8 for Duration 2. A Duration of zero or less adds no end
        /// step, so the bubble stays until SpeakEnd or a later speech removes it.
        /// </summary>
        public void ShowSpeechBubble(string Speech, float Duration, SpeechBubbleType BubbleType)
        {
            InitializeSpeechBubble();
            // 스킬로 인한 대사는 Queue되면 안됨.
            if (isSpeakingInQueue) return;
            
            var word = Speech;
            var speechDelay = 0f;
            var duration = Duration;

            if (word.IsNullOrEmpty()) return;

            isSpeakingInQueue = true;
            var sequence = DOTween.Sequence();
            sequence.AppendDelayedCallback(speechDelay, () =>
            {
                Speak(word, BubbleType);
            });

            if (duration > 0)
            {
                sequence.AppendDelayedCallback(duration + 0.8f + speechDelay, () =>
                {
                    SpeakEnd();
                });
            }
            
            // A bubble already on screen is forced closed. The new sequence is delayed by the
            // bubble's scale duration plus 0.05, so the old disappearance can finish before the
            // new bubble appears.
            if (IsSpeaking == true)
            {
                ForceSpeakEnd();
                sequence.SetDelay(CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration + 0.05f);
            }
            speakingSequence = sequence;
        }

        /// <summary>
        /// Parenting with worldPositionStays false keeps the local position chosen in
        /// InitializeSpeechBubble, now relative to the holder. The card name is empty when no
        /// character is linked.
        /// </summary>
        private void Speak(string word, SpeechBubbleType speechBubbleType = SpeechBubbleType.Shout, int? overrideSortingOrder = null )
        {
            IsSpeaking = true;
            isSpeakingInQueue = false;
            speechBubble.transform.SetParent(speechBubbleHolder.transform, false);
            speechBubbleHolder.GetComponent<Canvas>().sortingOrder = overrideSortingOrder ?? defaultSortingOrder;


            string TargetCardName = "";
            if (Character != null)
            {
                TargetCardName = Character.Card.Name;
            }

            speechBubble.gameObject.SetActive(true);
            speechBubble.Initialize(speechBubbleType, TargetCardName, word, this.speechBubbleHolder);
            speechBubble.PlayAppearanceWithoutLockCutsceneController();
        }

        /// <summary>
        /// Returns early when nothing is speaking or the holder is already destroyed. IsSpeaking is
        /// cleared only when the disappearance completes, not when it starts.
        /// </summary>
        public void SpeakEnd()
        {
            if (IsSpeaking == false) return;

            //스피치 버블 비우기
            if (this.speechBubbleHolder.IsDestroyed()) return;
            this.speechBubbleHolder.GetComponent<Canvas>().sortingOrder = defaultSortingOrder;
            speechBubble.PlayDisappearance(keepStroke: false, onComplete: () =>
            {
                speechBubble.gameObject.SetActive(false);
                IsSpeaking = false;
            });
        }

        /// <summary>
        /// Starts the disappearance, then kills the pending sequence without completing it, so the
        /// old scheduled SpeakEnd never fires. IsSpeaking is cleared at once instead of waiting for
        /// the animation.
        /// </summary>
        private void ForceSpeakEnd()
        {
            SpeakEnd();
            if (speakingSequence != null)
            {
                speakingSequence.Kill(false);
                speakingSequence = null;
            }
            IsSpeaking = false;
        }
        #endregion

        /// <summary>
        /// Loads the fill sprite on each call and returns its bounds size. SetLoot scales its loot
        /// offsets by this size.
        /// </summary>
        public static Vector2 GetSize()
        {
            var sprite = BundleResources.Load<Sprite>("Images/Battlefield/" + "Slot_Fill");
            return sprite.bounds.size;
        }

        /// <summary>
        /// Either argument may be null, and only the non-null side is assigned. The slot's or
        /// character's previous partner keeps its own back reference.
        /// </summary>
        public static void Link(Slot slot, Character character)
        {
            if (slot != null)
            {
                slot.Character = character;
            }

            if (character != null)
            {
                character.Slot = slot;
            }
        }

        /// <summary>
        /// Clears both sides without checking that they were linked to each other.
        /// </summary>
        public static void Unlink(Slot slot, Character character)
        {
            if (slot != null)
            {
                slot.Character = null;
            }

            if (character != null)
            {
                character.Slot = null;
            }
        }

        /// <summary>
        /// Same pairing rule as the Character overload, applied to Notice.
        /// </summary>
        public static void Link(Slot slot, Notice notice)
        {
            if (slot != null)
            {
                slot.Notice = notice;
            }

            if (notice != null)
            {
                notice.Slot = slot;
            }
        }

        public static void Unlink(Slot slot, Notice notice)
        {
            if (slot != null)
            {
                slot.Notice = null;
            }

            if (notice != null)
            {
                notice.Slot = null;
            }
        }
    }
}
