/*
 * Turns pointer input on the duel board into slot highlights and duel actions. There are two input
 * paths. Dragging a hand card tracks the hovered slot in selectedSlot, and releasing it submits a
 * use-card action. Pressing and dragging on slots runs slotEventFSM through Default, Pushed and
 * Drag, using startSlot and endSlot to build a move action. Both paths ask DuelModule for valid or
 * movable logic slots and map them to battlefield Slot objects by SlotEnum. They then paint glow,
 * recommendation and gradient states and dispatch actions through AddActionMessage. While in
 * Default, the module also polls DetailCardModule's use, move and discard modes every frame.
 */
using ClientMV.Cutscene;
using static ClientMV.Data.DB;
using ClientMV.Sound;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using static ClientMV.DuelScene.Leader;
using IxmeZa;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class UserSlotInputModule : Module
    {
        /// <summary>
        /// Used to turn screen positions into rays in FindSlotAtMousePoint and in the per-frame
        /// empty-space click check.
        /// </summary>
        [SceneObject("GameCamera")]
        private Camera gameCamera;

        [Injection]
        MyPlayerHandModule myPlayerHand;

        [Injection]
        BattlefieldModule battlefieldModule;

        [Injection]
        ClientMV.UI.DetailCardModule detailCardModule;

        [Injection]
        DuelSceneMainModule duelSceneMainModule;

        /// <summary>
        /// startSlot is set on a press over a slot that holds a character, and endSlot is set when
        /// the drag enters a slot. A drag release needs both to be set and different to issue a
        /// move. Entering Default and clicking empty space clear both.
        /// </summary>
        Slot startSlot;
        Slot endSlot;

        DuelModule duelModule;

        private DuelModule DuelModule
        {
            // Looked up lazily and cached. If FindModule returns null, the field stays null and
            // the lookup runs again on the next access.
            get => duelModule ?? (duelModule = GameSystem.FindModule<DuelModule>());
        }

        /// <summary>
        /// Reset to false whenever a hand-card drag is processed or a slot press starts in this
        /// module.
        /// </summary>
        public bool HasNoInputAfterActionCard { get; set; } = false;

        /// <summary>
        /// A slot click opens the detail popup only when this is true and the duel does not have
        /// DisableDetailCardPopup set.
        /// </summary>
        private bool isDetailCardPopupPermitted = true;

        /// <summary>
        /// Slot under the pointer during a hand-card drag. Any change triggers UpdateSlotGlow. A
        /// successful drop consumes it and sets it back to null.
        /// </summary>
        Slot selectedSlot = null;
        private MousePointer mousePointer;
        /// <summary>
        /// One-shot flag set by EnableRemoveMode. The next slot click consumes it and issues a
        /// removal action instead of the normal click handling.
        /// </summary>
        private bool isRemoveMode = false;
        /// <summary>
        /// Maps a battlefield slot to the damage bonus shown on its recommendation badge.
        /// UpdateRecommendSlot rebuilds it, and valid-slot painting reads it.
        /// </summary>
        private readonly Dictionary<Slot, int> recommendMatching = new Dictionary<Slot, int>();

        private Duel Duel => this.DuelModule.Duel;

        private PlayerNo MyPlayerNo => Duel.MyPlayerNo;

        private BattlefieldModule Battlefield => battlefieldModule;

        enum SlotEventState
        {
            Default,
            Pushed,
            Drag,
        }

        /// <summary>
        /// The methods tagged [FSM] are named after these states. Update advances whichever state
        /// is current once per frame.
        /// </summary>
        FSM<SlotEventState> slotEventFSM = new FSM<SlotEventState>();

        public override void OnRegistered()
        {
            // Starts in Default and drops any recommendations left from earlier. The pointer setup
            // needs myPlayerHand to be available, because the pointer is parented under its Layer.
            slotEventFSM.Setup(this, SlotEventState.Default);
            recommendMatching.Clear();
            InitializePointer();
        }

        public override void OnUnregistering()
        {
            slotEventFSM.Cleanup();
        }

        public override void Update()
        {
            slotEventFSM.Update();
        }

        [Handler]
        void OnHandler(SetDetailCardPopupPermissionMessage msg)
        {
            isDetailCardPopupPermitted = msg.IsDetailCardPopupPermitted;
        }

        [Handler]
        void OnHandle(UpdateMoveRecommendationMessage msg)
        {

            // Looks up the slot by card id. A null result is ignored by SetMoveRecommendation.
            Slot slot = this.Battlefield.GetSlot(msg.CardId);
            SetMoveRecommendation(slot);
        }

        [Handler]
        bool OnQuery(GetValidSlotQuery query)
        {
            // Writes straight into the query's own fields, so the caller reads the lists from the
            // query object.
            this.GetValidatedSlotList(query.CardID, out query.ValidSlots, out query.InvalidSlots);
            return true;
        }

        [Handler]
        bool OnQuery(GetEffectRangeQuery query)
        {
            GetEffectRange(query.MainTarget, query.CardDesc.Name, query.CardDesc.CardId, out query.EffectRange, out query.NoEffectRange);
            return true;
        }

        [Handler]
        void OnHandle(DisableSlotPresentation msg)
        {
            // Each flag is checked on its own, so a message can clear any combination of character
            // glow, gradients and slot glow.
            if (msg.CharacterGlow)
                DisableCharacterGlow();

            if (msg.Gradient)
                DisableGradientAll();

            if (msg.SlotGlow)
                DisableSlotGlow();
        }

        /// <summary>
        /// Builds a replace action for the local player with a one-element discard list holding
        /// just this card.
        /// </summary>
        IDuelAction CreateReplaceCardAction(int cardID)
        {
            PlayerNo playerNo = MyPlayerNo;
            var discardCard = new System.Collections.Generic.List<int> { cardID };
            return new ReplaceCard(playerNo, discardCard);
        }

        IDuelAction CreateRemoveCharacterDebug(Slot slot)
        {
            return new DuelActionRemoveCharacterDebug(MyPlayerNo, slot.SlotEnum, true);
        }

        IDuelAction CreateMoveCharacterAction(Slot start, Slot end)
        {
            return new DuelActionMoveCharacter(MyPlayerNo, start.SlotEnum, end.SlotEnum);
        }

        IDuelAction CreateUseCardAction(HandCard card, Slot targetSlot)
        {
            // The concrete action type depends on the duel type. OnCardSpriteUp relies on this
            // when it tells spell actions apart by their class.
            var action = DuelProcessor.CreateUseCardAction(Duel.DuelType, MyPlayerNo, card.CardId, targetSlot.SlotEnum, card.CardType);
            return action;
        }

        /// <summary>
        /// Stops before building an action when the hand reports the card unavailable, so
        /// DuelModule only checks playable cards.
        /// </summary>
        bool CheckValidAction(HandCard card, Slot targetSlot)
        {
            if (!this.myPlayerHand.IsAvailable(card.CardId))
                return false;

            IDuelAction action = this.CreateUseCardAction(card, targetSlot);

            return this.DuelModule.IsValidAction(action);
        }

        IDuelAction CreateUseNonTargettingAction(HandCard card)
        {
            // Passing null as the target is what marks the action as non-targeting.
            var action = DuelProcessor.CreateUseCardAction(Duel.DuelType, MyPlayerNo, card.CardId, null, card.CardType);
            return action;
        }

        /// <summary>
        /// Wraps the action in an AddActionMessage and dispatches it. Only the discard path passes
        /// isYieldContinue as false; every other caller uses the default true.
        /// </summary>
        void AddAction(IDuelAction action, bool isYieldContinue = true)
        {
            new DuelSceneMainModule.AddActionMessage
            {
                Action = action,
                IsYieldContinue = isYieldContinue,
            }.Dispatch();
        }

        void InitializePointer()
        {
            // Runs once from OnRegistered. It loads and instantiates the pointer prefab, parents
            // it under the hand layer and keeps its MousePointer component.
            var prefab = BundleResources.Load<GameObject>("Prefabs/UI/MousePointer");
            GameObject classgo = UnityEngine.Object.Instantiate(prefab);
            classgo.transform.SetParent(myPlayerHand.Layer);

            mousePointer = classgo.GetComponent<MousePointer>();
        }

        void EnablePointer()
        {
            // Activates the pointer only if it is inactive, but sets the effect name on every
            // call.
            if (!mousePointer.GetActiveSelf())
                mousePointer.SetActive(true);

            mousePointer.SetPointer("Fx_touch_drag_circle_01");
        }

        public void UpdateRecommendSlot(int cardId)
        {
            // Cleared before the checks, so old recommendations disappear even when the flag or
            // the card type causes an early return.
            this.recommendMatching.Clear();

            if (this.Duel.HasFlag(DuelFlag.DisableSlotRecommend))
                return;

            if (!DuelCalculator.IsCharacterCard(this.Duel, cardId))
                return;

            var slotsRecommendMatching = this.DuelModule.GetRecommendRecruitMatchingSlots(MyPlayerNo, cardId);
            foreach (var kv in slotsRecommendMatching)
            {
                // Logic slot keys are turned into battlefield slots. Dictionary.Add throws if two
                // keys resolve to the same Slot.
                var slot = Battlefield.GetSlot(kv.Key);
                this.recommendMatching.Add(slot, kv.Value);
            }
        }

        Slot FindSlotAtMousePoint(Vector3 mousePosition)
        {
            Ray ray = gameCamera.ScreenPointToRay(mousePosition);

            // Casts up to 100 units and collects every hit, not just the nearest one.
            var rayHits = Physics.RaycastAll(ray, 100);
            Slot slot = null;

            foreach (var r in rayHits)
            {
                // Takes the first hit in the returned array whose full transform name contains
                // "Slot". If nothing matches, the result is null.
                if (r.transform.GetFullName().Contains("Slot"))
                {
                    slot = r.transform.GetComponent<Slot>();
                    break;
                }
            }
            return slot;
        }

        /// <summary>
        /// Repaints the board for a dragged hand card. If the hovered slot is a valid target, the
        /// card's effect range gets FocusedTarget and every other slot shows whether it is valid.
        /// Otherwise, all valid slots get MoveTarget with any recommendation badge, and invalid
        /// slots get a cannot-target look.
        /// </summary>
        void UpdateSlotGlow(HandCard card)
        {
            // Leaves the current glow as it is when the card cannot be played.
            if (!myPlayerHand.IsAvailable(card.CardId))
                return;

            this.GetValidatedSlotList(card.CardId, out var validSlots, out var invalidSlots);

            var needCardType = card.CardType;
            var isCharacterCard = needCardType.IsCharacterCard();

            if (selectedSlot != null && this.CheckValidAction(card, selectedSlot))
            {
                // Effect range is centred on the hovered slot. For example, an area card over a
                // slot highlights that slot and its computed neighbours.
                this.GetEffectRange(selectedSlot.SlotEnum, card.Name, card.CardId, out var effectRange, out var noEffectRange);

                foreach (var slot in effectRange)
                {
                    slot.SetGlowState(Slot.GlowState.FocusedTarget);
                }

                foreach (var slot in noEffectRange)
                {
                if (isCharacterCard == true)
                {
                    if (validSlots.Contains(slot) == true)

                            slot.SetGlowState(Slot.GlowState.MoveTarget);
                    else
                        slot.SetCannotTargetWhenRecruit(this.IsMySlot(slot));
                    }
                    else
                    {
                        slot.SetGlowState(validSlots.Contains(slot) ? Slot.GlowState.MoveTarget : Slot.GlowState.CanNotTarget);
                    }
                }

                // The rollover sound plays only in the valid-hover branch, so hovering an invalid
                // slot stays silent.
                SoundModule.PlaySoundGroup("Bf_Stage_RollOver");
            }
            else
            {
                foreach (var slot in validSlots)
                {
                    slot.SetGlowState(Slot.GlowState.MoveTarget);

                    // For example, if recommendMatching holds {slotA: 2}, slotA shows
                    // RecommendMatching with damage 2 and every other valid slot shows
                    // NoRecommendation.
                    if (this.recommendMatching.ContainsKey(slot) == true)
                    {
                        slot.SetRecommendationState(Slot.RecommendationState.RecommendMatching);
                        slot.SetRecomendDamage(this.recommendMatching[slot]);
                    }
                    else
                    {
                        slot.SetRecommendationState(Slot.RecommendationState.NoRecommendation);
                    }
                }

                foreach (var slot in invalidSlots)
                {

                    if (isCharacterCard == true)
                    {
                        // For a character card, the recruit-forbidden look is told whether the
                        // invalid slot holds one of my characters.
                        var hasMyCharacter = slot.Character != null && slot.Character.Card.Owner == MyPlayerNo;
                        slot.SetCannotTargetWhenRecruit(hasMyCharacter);
                    }
                    else
                    {
                        slot.SetGlowState(Slot.GlowState.CanNotTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Shades every slot except the centre. A slot gets Attackable only when it is both movable
        /// and enemy-owned; all others get Unreachable. For example, a movable neutral slot is
        /// Unreachable because IsEnemy is false for neutral slots. Does nothing when the centre
        /// slot is empty.
        /// </summary>
        void SetGradientAll(Slot centerSlot)
        {
            if (centerSlot == null)
                return;

            if (centerSlot.Character == null)
                return;

            List<Slot> movableSlotList = this.GetMovableSlotList(centerSlot.SlotEnum);

            this.Battlefield.ForEachSlot(targetSlot =>
            {
                bool isMovableSlot = movableSlotList.Contains(targetSlot);
                bool isEnemy = IsEnemy(centerSlot, targetSlot);
                bool isCenter = targetSlot.SlotEnum == centerSlot.SlotEnum;

                if (!isCenter)
                {
                    Character.GradientType gradientType =
                        isMovableSlot && isEnemy ?
                        Character.GradientType.Attackable :
                        Character.GradientType.Unreachable;

                    // TurnOnGradient only affects slots whose character is present and visible, so
                    // empty slots are skipped.
                    this.TurnOnGradient(targetSlot, gradientType);
                }
            });
        }

        /// <summary>
        /// Marks the centre slot as selected. Each movable slot becomes an attack or move target
        /// with an arrow from the centre, and adjacent slots that cannot be reached get
        /// CanNotTarget.
        /// </summary>
        void SetMovableSlotGlow(Slot centerSlot)
        {
            if (centerSlot == null)
                return;

            var movableSlotList = this.GetMovableSlotList(centerSlot.SlotEnum);

            var character = centerSlot.Character;

            centerSlot.SetGlowState(Slot.GlowState.SelectedCharacter);
            // Turns on the selected glow only if it is not already on, so repeated repaints during
            // a drag do not restart it.
            if (character.IsSelected == false)
                character.TurnOnSelectedGlow();

            foreach (var slot in movableSlotList)
            {
                slot.SetGlowState(IsEnemy(centerSlot, slot) ?
                            Slot.GlowState.AttackTarget
                            : Slot.GlowState.MoveTarget);

                // The last argument tells the arrow whether the local player is Player1, which
                // sets its orientation.
                slot.SetArrowState(centerSlot.SlotEnum, slot.SlotEnum, PlayerNo.Player1 == MyPlayerNo);
            }

            // 이동 불가한 슬롯들의 glow 제거
            var nearSlots = this.Battlefield.GetNearSlots(centerSlot);
            var unmovableSlots = nearSlots.Except(movableSlotList);

            foreach (var slot in unmovableSlots)
            {
                slot.SetGlowState(Slot.GlowState.CanNotTarget);
            }
        }

        /// <summary>
        /// Computes a recommendation for every slot the character on this slot can reach. Empty or
        /// null slots are ignored.
        /// </summary>
        void SetMoveRecommendation(Slot slot)
        {
            if (slot == null)
                return;

            if (slot.Character == null)
                return;

            var movableSlotList = this.GetMovableSlotList(slot.SlotEnum);

            foreach (var receiveSlot in movableSlotList)
            {
                this.SetRecommendation(slot, receiveSlot);
            }
        }

        /// <summary>
        /// There are three cases. If both slots are occupied, a combat simulation feeds the target
        /// character's combat info. If the target is empty and a battle line can form, the target
        /// shows RecommendMatching with the bonus. Otherwise the target is cleared. A null start
        /// only clears the end slot.
        /// </summary>
        void SetRecommendation(Slot start, Slot end)
        {
            if (start == null && end == null)
                return;

            if (start == null)
            {
                end.SetRecommendationState(Slot.RecommendationState.NoRecommendation);
                return;
            }

            // Stays 0 unless CanMakeBattleLineAfterMove runs and writes a bonus.
            var damageBonus = 0;

            bool isDisable = Duel.HasFlag(DuelFlag.DisableSlotRecommend);

            if (start.HasCharacter && end.HasCharacter)
            {
                var combatInfo = this.Duel.CombatSimulation(MyPlayerNo, start.SlotEnum, end.SlotEnum);
                // A null simulation leaves the target character's existing combat info as it is.
                if (combatInfo == null)
                    return;

                var hasBattleLine = false;

                // The battle-line check runs only when recommendations are enabled, the attacker
                // survives and the defender dies. For example, a trade where both units die never
                // reports a battle line.
                if (!isDisable && !combatInfo.IsAttackerDead && combatInfo.IsDefenderDead)
                    hasBattleLine = this.Duel.CanMakeBattleLineAfterMove(out damageBonus, start.SlotEnum, end.SlotEnum);

                end.Character.SetCombatInfo(combatInfo, hasBattleLine, damageBonus);
            }
            else if (!isDisable && this.DuelModule.Duel.CanMakeBattleLineAfterMove(out damageBonus, start.SlotEnum, end.SlotEnum))
            {
                end.SetRecommendationState(Slot.RecommendationState.RecommendMatching);
                end.SetRecomendDamage(damageBonus);
            }
            else
            {
                end.SetRecommendationState(Slot.RecommendationState.NoRecommendation);
            }
        }

        void DisableCharacterGlow()
        {
            this.Battlefield.ForEachCharacter((index, character) =>
            {
                character.TurnOffSelectedGlow();
            });
        }

        void DisableSlotGlow()
        {
            this.Battlefield.ForEachSlot(slot =>
            {
                slot.SetGlowState(Slot.GlowState.NoGlow);
                slot.SetRecommendationState(Slot.RecommendationState.NoRecommendation);
                // Also sets the badge damage back to 0, so a stale bonus does not reappear when
                // the slot is recommended again.
                slot.SetRecomendDamage(0);
            });
        }

        void DisableGradientAll()
        {
            this.Battlefield.ForEachSlot(slot =>
            {
                TurnOffGradient(slot);
            });
        }

        /// <summary>
        /// Splits every battlefield slot into exactly one of two lists. If the card's trigger data
        /// has an EventCard trigger, DuelModule computes the affected area around mainTarget.
        /// Otherwise only mainTarget itself is in range.
        /// </summary>
        private void GetEffectRange(SlotEnum mainTarget, string cardname, int cardId, out List<Slot> effectRange, out List<Slot> noEffectRange)
        {
            // Trigger data is looked up by card name, not by card id.
            List<TriggerData> triggerData = TriggerDataRepository.GetTriggerDatas(cardname);

            effectRange = new List<Slot>();
            noEffectRange = new List<Slot>();

            TriggerData eventCardData = this.FindEventCardData(triggerData);
            if (eventCardData != null)
            {
                var results = this.DuelModule.GetTargettingFilterEffectRange(MyPlayerNo, mainTarget, cardId, eventCardData);
                var slotsOnField = this.Battlefield.GetSlotAll();
                foreach (var slot in slotsOnField)
                {
                    if (results.Contains(slot.SlotEnum))
                    {
                        effectRange.Add(slot);
                    }
                    else
                    {
                        noEffectRange.Add(slot);
                    }
                }
            }
            else
            {
                foreach (var slot in this.Battlefield.GetSlotAll())
                {
                    //이벤트 카드가 인챈트 카드라면, SkillRange 형태이므로 Unmovable단일 타겟만 빛나게 하면된다.
                    if (mainTarget == slot.SlotEnum)
                    {
                        effectRange.Add(slot);
                    }
                    else
                    {
                        noEffectRange.Add(slot);
                    }
                }
            }
        }

        /// <summary>
        /// Starts with every slot marked invalid and moves each slot DuelModule approves into the
        /// valid list. Slots the logic never mentions stay invalid.
        /// </summary>
        private void GetValidatedSlotList(int cardID, out List<Slot> validSlots, out List<Slot> invalidSlots)
        {
            validSlots = new List<Slot>();
            invalidSlots = new List<Slot>(this.Battlefield.GetSlotAll());

            var validatedSlotList = this.DuelModule.GetValidatedSlotList(MyPlayerNo, cardID);
            foreach (var slot in validatedSlotList)
            {
                var item = this.Battlefield.GetSlot(slot.SlotEnum);
                validSlots.Add(item);
                invalidSlots.Remove(item);
            }
        }

        /// <summary>
        /// Asks the duel logic for reachable slots and converts them into battlefield Slot objects.
        /// </summary>
        private List<Slot> GetMovableSlotList(SlotEnum slotEnum)
        {
            List<EvtaRel.Duel.Slot> movableSlotList = this.DuelModule.GetMovableSlotList(MyPlayerNo, slotEnum);
            return GetBattlefieldSlots(movableSlotList);
        }

        /// <summary>
        /// Matches logic slots to battlefield slots by SlotEnum and keeps the order the logic
        /// returned.
        /// </summary>
        private List<Slot> GetBattlefieldSlots(List<EvtaRel.Duel.Slot> logicSlots)
        {
            var ret = new List<Slot>();
            foreach (var slot in logicSlots)
            {
                ret.Add(this.Battlefield.GetSlot(slot.SlotEnum));
            }
            return ret;
        }

        /// <summary>
        /// Accepts either a slot object or a character object. For a character, it uses the slot
        /// that character occupies.
        /// </summary>
        Slot FindSlot(GameObject obj)
        {
            Slot targetSlot = obj.GetComponent<Slot>();

            if (targetSlot == null)
                targetSlot = obj.GetComponent<Character>().Slot;

            return targetSlot;
        }

        TriggerData FindEventCardData(List<TriggerData> triggerData)
        {
            // Returns null when the list is null or has no EventCard trigger. Otherwise it returns
            // the first matching entry.
            var eventCard = triggerData?.Find(t => t.Trigger == TriggerType.EventCard);
            return eventCard;
        }

        /// <summary>
        /// Returns null unless the object sits under a HandCardElement whose card is in my hand, is
        /// available and is not marked for discard.
        /// </summary>
        HandCard FindAvaliableHandCard(GameObject obj)
        {
            var script = obj.GetComponentInParent<HandCardElement>();
            if (script == null)
                return null;

            var handCard = myPlayerHand.GetCard(script.GetCardID());
            if (handCard == null)
                return null;

            if (!handCard.IsAvailable)
                return null;

            if (handCard.IsMarkedDiscard)
                return null;

            return handCard;
        }

        private bool IsSame(Slot start, Slot end)
        {
            return start.SlotEnum == end.SlotEnum;
        }

        /// <summary>
        /// Neutral slots are never enemies. For example, Player1 against Player2 is true, but
        /// Player1 against Neutral is false.
        /// </summary>
        private bool IsEnemy(Slot start, Slot end)
        {
            return !IsNeutral(start) && !IsNeutral(end) && start.PlayerNo != end.PlayerNo;
        }

        private bool IsNeutral(Slot slot)
        {
            return slot.PlayerNo == PlayerNo.Neutral;
        }

        /// <summary>
        /// Queries DuelModule again on every call instead of using a cached list.
        /// </summary>
        private bool IsMovable(Slot start, Slot end)
        {
            var movableSlotList = GetMovableSlotList(start.SlotEnum);
            return movableSlotList.Contains(end);
        }

        private bool IsMySlot(Slot slot)
        {
            return slot.Character != null && slot.Character.Card.Owner == MyPlayerNo;
        }

        void TurnOnGradient(Slot slot, Character.GradientType type)
        {
            if (slot.HasCharacter && slot.Character.IsAppear)
                slot.Character.Gradient.TurnOn(type);
        }

        void TurnOffGradient(Slot slot)
        {
            if (slot.HasCharacter && slot.Character.IsAppear)
                slot.Character.Gradient.TurnOff();
        }

        [Handler("CardSprite")]
        void OnCardSpriteDrag(MVUIInputModule.MVUIDrag msg)
        {
            // The current pointer position is rebuilt as the drag origin plus the accumulated
            // delta.
            this.CardSpriteDrag(msg.GameObject, msg.Origin + msg.Delta);
        }

        [Handler]
        void OnCardSpriteDrag(DragByDetail msg)
        {
            // A detail-view drag has no delta, so the live mouse position is used.
            this.CardSpriteDrag(msg.GameObject, Input.mousePosition);
        }

        void CardSpriteDrag(GameObject obj, Vector2 screenPos)
        {
            // Observe mode, locked input and a duel that has not started all stop the drag before
            // any state changes.
            if (myPlayerHand.IsObserveMode)
                return;

            if (myPlayerHand.IsInputLocked())
                return;

            if (!duelSceneMainModule.DuelStarted)
                return;

            if (obj == null)
                return;

            this.HasNoInputAfterActionCard = false;

            var handCard = this.FindAvaliableHandCard(obj);
            if (handCard == null)
                return;

            Slot targetSlot = FindSlotAtMousePoint(screenPos);

            // Repaints only when the hover target changes, either to a new slot or from a slot to
            // nothing. Moving within one slot repaints nothing and plays no sound.
            if (targetSlot != null && selectedSlot != targetSlot)
            {
                selectedSlot = targetSlot;
                UpdateSlotGlow(handCard);
            }

            if (targetSlot == null && selectedSlot != null)
            {
                selectedSlot = null;
                UpdateSlotGlow(handCard);
            }
        }

        /// <summary>
        /// Runs at early priority. Drops are ignored while the detail popup is open or in move or
        /// use mode.
        /// </summary>
        [Handler("CardSprite", HandlerPriority.Early)]
        void OnCardSpriteUp(MVUIInputModule.MVUIUp msg)
        {
            if (myPlayerHand.IsInputLocked())
                return;

            if (detailCardModule.IsOpen() || detailCardModule.IsMoveMode() || detailCardModule.IsUseMode())
                return;

            if (msg.GameObject == null)
                return;

            var script = msg.GameObject.GetComponentInParent<HandCardElement>();
            var handCard = myPlayerHand.GetCard(script.GetCardID());

            if (!duelSceneMainModule.DuelStarted)
                return;

            if (handCard == null)
            {
                Trace.Error("해당 핸드카드는 존재하지 않습니다: " + msg.GameObject.transform.GetFullName());
                return;
            }

            var player = this.Duel.GetPlayer(this.Duel.MyPlayerNo);

            // An unavailable card is never used. If the card is held above the hand and its cost
            // is more than the player's resources, the leader says an insufficient-shards line
            // instead.
            if (!handCard.IsAvailable)
            {
                if (!myPlayerHand.IsAboveHand(handCard.CardId))
                    return;

                // The card's listed cost goes through the player's GetCardCost before it is
                // compared with ResourceCount.
                var cost = player.GetCardCost(handCard.CardCost);

                if (cost > player.ResourceCount)
                {
                    new LeaderNormalSpeech
                    {
                        SpeechType = SpeechType.InsufficientShards,
                        Duration = 2.5f,
                        BubbleType = SpeechBubbleType.Talk,
                        SpeechTarget = SpeechTarget.MyLeader,
                        LeaderName = this.Duel.GetLeader(this.Duel.MyPlayerNo).Name
                    }.Dispatch();
                };

                return;
            }

            // Glow is cleared and the put-down sound plays before the target checks, so dropping
            // anywhere clears the highlights.
            this.DisableSlotGlow();

            SoundModule.PlaySoundGroup("Bf_Card_PutDown");

            if (selectedSlot == null)
                return;

            if (!myPlayerHand.IsAvailable(handCard.CardId))
                return;

            // The action is validated again at drop time, because the game state may have changed
            // during the drag.
            var action = this.CreateUseCardAction(handCard, selectedSlot);
            if (!this.DuelModule.IsValidAction(action))
                return;

            this.AddAction(action, true);

            new UseCard
            {
                CardID = handCard.CardId,
            }.Dispatch();

            // Hides the dragged card view once its action is queued.
            msg.GameObject.SetActive(false);

            var isSpellCard = action is DuelActionUseActionCard || action is BlitzPvpUseActionCard;
            // Input locks after any non-spell use unless the player has RecruitUnlimited. For
            // example, recruiting a character locks input, but casting an action card does not.
            if (!isSpellCard && !player.HasFlag(PlayerFlag.RecruitUnlimited))
            {
                new InputLock { Value = true }.Dispatch();
            }

            handCard.IsBeingUsed = true;
            selectedSlot = null;

            this.duelSceneMainModule.CheckAndShowInfinitySkipButton(true);
        }

        /// <summary>
        /// Runs every frame while in Default. A left click whose ray hits no collider within the
        /// far clip plane clears every highlight, resets the detail mode and forgets the drag
        /// slots. After that, the current detail-card mode decides what to paint or submit.
        /// </summary>
        [FSM]
        void Default(Updating e)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
                if (!Physics.Raycast(ray, gameCamera.farClipPlane))
                {
                    DisableCharacterGlow();
                    DisableSlotGlow();
                    DisableGradientAll();
                    detailCardModule.ResetMode();
                    endSlot = null;
                    startSlot = null;
                }
            }


            if (detailCardModule.IsUseMode() && myPlayerHand.IsAvailable(detailCardModule.GetCardId()))
            {
                int cardId = detailCardModule.GetCardId();

                // A non-targeting event card is submitted at once and the mode is reset, so this
                // branch runs only once per use.
                if (this.DuelModule.IsNonTargetingEventCardUsable(MyPlayerNo, cardId))
                {
                    var card = myPlayerHand.GetCard(detailCardModule.GetCardId());
                    IDuelAction action = CreateUseNonTargettingAction(card);

                    detailCardModule.ResetMode();
                    AddAction(action, true);
                    return;
                }

                // Otherwise, valid and invalid slots are repainted every frame while use mode
                // lasts, the same way as the non-hover branch of UpdateSlotGlow.
                this.GetValidatedSlotList(cardId, out var validSlots, out var invalidSlots);

                var needCardType = detailCardModule.GetCardType();
                var isCharacterCard = needCardType.IsCharacterCard();

                foreach (var slot in validSlots)
                {
                    slot.SetGlowState(Slot.GlowState.MoveTarget);

                    if (this.recommendMatching.ContainsKey(slot) == true)
                    {
                        slot.SetRecommendationState(Slot.RecommendationState.RecommendMatching);
                        slot.SetRecomendDamage(this.recommendMatching[slot]);
                    }
                    else
                    {
                        slot.SetRecommendationState(Slot.RecommendationState.NoRecommendation);
                    }
                }

                foreach (var slot in invalidSlots)
                {

                    if (isCharacterCard == true)
                    {
                        var hasMyCharacter = slot.Character != null && slot.Character.Card.Owner == MyPlayerNo;
                        slot.SetCannotTargetWhenRecruit(hasMyCharacter);
                    }
                    else
                    {
                        slot.SetGlowState(Slot.GlowState.CanNotTarget);
                    }
                }
            }
            else if (detailCardModule.IsMoveMode())
            {
                // Blitz duels show no move highlights.
                if (Duel.DuelType.IsBlitzMode())
                    return;

                // In move mode, the detail card id is used to find the slot its character stands
                // on.
                var slot = this.Battlefield.GetSlot(detailCardModule.GetCardId());
                SetMovableSlotGlow(slot);
                SetGradientAll(slot);
                return;
            }
            else if (detailCardModule.IsDiscardMode())
            {
                // Discard is queued with isYieldContinue false. Resetting the mode straight after
                // means it is queued only once.
                var action = CreateReplaceCardAction(detailCardModule.GetCardId());
                AddAction(action, false);
                detailCardModule.ResetMode();
            }
        }

        [FSM, Handler("Slot")]
        void Default(BeginState e)
        {
            // Before the duel starts, entering Default keeps whatever highlights and slots are
            // present.
            if (!duelSceneMainModule.DuelStarted)
                return;

            startSlot = null;
            endSlot = null;

            DisableCharacterGlow();
            DisableSlotGlow();
            DisableGradientAll();

            // The Unity object check skips the pointer if it was never created or has been
            // destroyed.
            if (mousePointer)
                mousePointer.SetActive(false);
        }

        [FSM, Handler("Slot")]
        void Default(MVUIInputModule.MVUIDown msg)
        {
            if (duelSceneMainModule.IsInputBlocked)
                return;

            this.HasNoInputAfterActionCard = false;

            var slot = FindSlot(msg.GameObject);

            // Only an occupied slot becomes startSlot, but the state still moves to Pushed for
            // empty slots, so a click on them is still handled.
            if (slot.HasCharacter)
                startSlot = slot;

            slotEventFSM.SwitchTo(SlotEventState.Pushed);
        }

        /// <summary>
        /// Handles a click that completes a press. It clears all highlights, then handles the first
        /// matching case: remove mode, card use, detail-view move, or opening the detail popup. If
        /// the early guards return, the state stays Pushed.
        /// </summary>
        [FSM, Handler("Slot")]
        void Pushed(MVUIInputModule.MVUIClick msg)
        {
            if (this.DuelModule == null)
                return;

            if (duelSceneMainModule.IsFinished)
                return;

            var slot = FindSlot(msg.GameObject);

            DisableCharacterGlow();
            DisableSlotGlow();
            DisableGradientAll();

            if (isRemoveMode)
            {
                var action = CreateRemoveCharacterDebug(slot);

                isRemoveMode = false;

                AddAction(action);
            }
            else if (detailCardModule.IsUseMode() && this.myPlayerHand.IsAvailable(detailCardModule.GetCardId()))
            {
                var card = this.myPlayerHand.GetCard(detailCardModule.GetCardId());
                var action = CreateUseCardAction(card, slot);

                detailCardModule.ResetMode();
                AddAction(action);

                duelSceneMainModule.CheckAndShowInfinitySkipButton(true);
            }
            else if (detailCardModule.IsMoveMode())
            {
                // This local startSlot hides the field. It comes from the detail card's character,
                // not from the press.
                var startSlot = this.Battlefield.GetSlot(detailCardModule.GetCardId());

                // Clicking the character's own slot just leaves move mode without issuing an
                // action.
                if (!IsSame(startSlot, slot))
                {
                    var action = CreateMoveCharacterAction(startSlot, slot);
                    AddAction(action);
                }

                detailCardModule.ResetMode();

                duelSceneMainModule.CheckAndShowInfinitySkipButton(true);
            }
            else if (detailCardModule.IsOpen() == false)
            {
                var character = slot.Character;
                var notice = slot.Notice;

                bool isDetailCardPopupPermitted = this.DuelModule.Duel.HasFlag(DuelFlag.DisableDetailCardPopup) == false && this.isDetailCardPopupPermitted;
                if (isDetailCardPopupPermitted == true)
                {
                    if (character != null)
                    {
                        var card = character.Card;

                        // The popup's move option is offered only when the logic says the
                        // character can move and the user is not observing.
                        var left = this.DuelModule.IsCharacterMovable(MyPlayerNo, slot.SlotEnum);
                        detailCardModule.Open(card, false, left && !this.myPlayerHand.IsObserveMode, false, false);

                        // Prefers HP and attack from the duel logic, and falls back to the view
                        // character's values when the logic has no entry.
                        var data = this.DuelModule.FindCharacter(card.CardId);
                        if (data != null)
                        {
                            detailCardModule.SetParameters(data.GetHp(), data.GetAttack());
                        }
                        else
                        {
                            detailCardModule.SetParameters(character.GetHp(), character.GetAtk());
                        }
                    }
                    else if (notice != null && notice.Card != null)
                    {
                        var card = notice.Card;

                        detailCardModule.Open(card, false, false, false, false);

                        // Notice cards show parameters only when they carry an Option.
                        if (notice.Option != null)
                            detailCardModule.SetParameters(notice.Option.Hp, notice.Option.BaseAtk);
                    }
                }
            }

            slotEventFSM.SwitchTo(SlotEventState.Default);
        }

        [FSM]
        void Drag(BeginState e)
        {
            EnablePointer();
        }

        [FSM, Handler("Slot")]
        void Pushed(MVUIInputModule.MVUIBeginDrag msg)
        {
            detailCardModule.ResetMode();

            // In Blitz duels, the state stays Pushed, so no slot drag can start.
            if (Duel.DuelType.IsBlitzMode())
                return;

            var slot = FindSlot(msg.GameObject);

            // Dragging from a slot that is not mine, or from one already showing
            // SelectedCharacter, cancels back to Default.
            if (slot.PlayerNo != MyPlayerNo || slot.IsState(Slot.GlowState.SelectedCharacter))
            {
                slotEventFSM.SwitchTo(SlotEventState.Default);
                return;
            }

            if (slot.HasCharacter)
            {
                SetMovableSlotGlow(slot);
                if (startSlot != null)
                    SetGradientAll(startSlot);

                SetMoveRecommendation(slot);
            }

            // Switching to Drag runs Drag(BeginState), which shows the pointer.
            slotEventFSM.SwitchTo(SlotEventState.Drag);
        }

        [FSM, Handler("Slot")]
        void Drag(MVUIInputModule.MVUIDrag msg)
        {
            if (mousePointer)
                mousePointer.UpdatePosition(msg.Origin, msg.Delta);
        }

        [FSM, Handler("Slot")]
        void Drag(MVUIInputModule.MVUIEnter msg)
        {
            // Only on my turn, and only when the press started on a slot that still has a
            // character.
            if (this.DuelModule.Duel.TurnSide != MyPlayerNo || startSlot == null || startSlot.Character == null)
                return;

            var slot = FindSlot(msg.GameObject);
            endSlot = slot;

            if (!IsSame(startSlot, endSlot))
            {
                // Repaints the movable set first so the previous hover target loses its focus
                // glow.
                SetMovableSlotGlow(startSlot);
                startSlot.SetGlowState(Slot.GlowState.SelectedCharacter);

                if (!IsMovable(startSlot, endSlot))
                {
                    // endSlot remains set even when the target cannot be reached. Only the
                    // gradient marks it.
                    TurnOnGradient(endSlot, Character.GradientType.Unreachable);
                    return;
                }

                // Here, arrow orientation follows the start slot's owner rather than the local
                // player.
                endSlot.SetArrowState(startSlot.SlotEnum, endSlot.SlotEnum, startSlot.PlayerNo == PlayerNo.Player1);

                if (IsNeutral(endSlot))
                {
                    endSlot.SetGlowState(Slot.GlowState.FocusedTarget);
                }
                else if (IsEnemy(startSlot, endSlot))
                {
                    TurnOnGradient(endSlot, Character.GradientType.Attackable);
                    endSlot.SetGlowState(Slot.GlowState.FocusedTarget);
                }

                SoundModule.PlaySoundGroup("Bf_Stage_CharDrag");
            }
            else
            {
                SetMovableSlotGlow(startSlot);
            }
        }

        [FSM, Handler("Slot")]
        void Drag(MVUIInputModule.MVUIExit msg)
        {
            if (startSlot)
            {
                var slot = FindSlotAtMousePoint(Input.mousePosition);
                // Back over empty space or the start slot, the board-wide gradient is restored.
                if (slot == null || IsSame(startSlot, slot))
                {
                    SetGradientAll(startSlot);

                    if (!startSlot.HasCharacter)
                        DisableSlotGlow();
                }

                if (startSlot.HasCharacter)
                    SetMovableSlotGlow(startSlot);
            }

            // Clearing endSlot means a release after leaving a slot issues no move.
            endSlot = null;
        }

        [FSM, Handler("Slot")]
        void Drag(MVUIInputModule.MVUIUp msg)
        {
            // A move is queued only when a drag both started and ended on different slots.
            if (startSlot != null && endSlot != null && startSlot != endSlot)
            {
                var action = CreateMoveCharacterAction(startSlot, endSlot);

                AddAction(action);
            }

            this.duelSceneMainModule.CheckAndShowInfinitySkipButton(true);
            // Going back to Default runs Default(BeginState), which clears slots, highlights and
            // the pointer.
            slotEventFSM.SwitchTo(SlotEventState.Default);
        }

        public void EnableRemoveMode()
        {
            this.isRemoveMode = true;
        }

        /// <summary>
        /// Highlights every occupied slot with AttackTarget.
        /// </summary>
        public void UpdateSlotGlowForForceRemoveCharacter()
        {
            this.Battlefield.ForEachSlot(slot =>
            {
                if (slot.HasCharacter)
                    slot.SetGlowState(Slot.GlowState.AttackTarget);
            });
        }

        /// <summary>
        /// Highlights every empty slot with MoveTarget.
        /// </summary>
        public void UpdateSlotGlowForForceCharacter()
        {
            this.Battlefield.ForEachSlot(slot =>
            {
                if (slot.HasCharacter == false)
                    slot.SetGlowState(Slot.GlowState.MoveTarget);
            });
        }
    }
}
