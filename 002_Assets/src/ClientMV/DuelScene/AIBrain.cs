/*
 * Picks one duel action for an AI-controlled player by running an ordered list of tasks that is
 * chosen by the AI mode. Some tasks only gather candidate actions into a shared list; others
 * filter that list or choose one action from it. The candidate list and the score list are fields,
 * so a choosing task sees every candidate that the build tasks run before it added. The run stops
 * as soon as any task leaves a selected action. Each method is a coroutine that yields between
 * candidates, so the work is spread over many steps instead of done all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using static ClientMV.Data.DB;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AIBrain
    {
        private readonly Duel duel;
        private readonly PlayerNo playerNo;

        /// <summary>
        /// Result of a Think run; the task loop stops on the first task that leaves it non-null.
        /// Only the DoNothing task sets it back to null, so a value left here carries over into the
        /// next Think call on the same instance.
        /// </summary>
        public IDuelAction SelectedAction { get; private set; }

        /// <summary>
        /// Collects candidates from every build task in the order those tasks ran; it is never
        /// cleared in this class, and the FilterRecentAction task replaces it outright.
        /// </summary>
        private List<IDuelAction> availableActions = new List<IDuelAction>();
        /// <summary>
        /// Filled by CalculateActionScore with one entry per candidate and then read by the
        /// ChooseBestAction task; nothing here clears it.
        /// </summary>
        private List<AIActionScorePair> actionScorePairs = new List<AIActionScorePair>();

        private readonly AIPlayer aiPlayer;
        /// <summary>
        /// Percentage of this player's own HP that a threatened battle-line attack must exceed
        /// before DefendDanger(true) reacts.
        /// </summary>
        private readonly int lethalRate;

        public AIBrain(Duel duel, PlayerNo playerNo, AIPlayer aiPlayer)
        {
            this.duel = duel;
            this.playerNo = playerNo;
            this.aiPlayer = aiPlayer;
            // System.Random.Next has an exclusive upper bound, so the rate falls between 80 and
            // 100 inclusive.
            lethalRate = new System.Random().Next(80, 101);
            Debug.LogWarning("Letha Rate : " + lethalRate);
        }

        /// <summary>
        /// Turns every card in the hand into candidates: character cards become a recruit into each
        /// empty slot, and event cards become a use on every slot. Other card types add nothing,
        /// and only actions that pass Validate are kept.
        /// </summary>
        private IEnumerator BuildCardActionList()
        {
            var emptySlots = duel.Battlefield.GetCharacterNotExistSlots();
            var slots = duel.Battlefield.GetSlots().Values;

            var hand = duel.GetPlayer(playerNo).GetHand();
            foreach (var card in hand.GetCardList())
            {
                var cardData = duel.CardFactory.GetCardData(card);
                switch (cardData.cardType)
                {
                    case CardType.MeleeCharacterCard:
                    case CardType.RangeCharacterCard:
                        {
                            foreach (var slot in emptySlots)
                            {
                                // A recruit option from the AI profile switches the card to a
                                // scripted recruit that carries that option; without one, a plain
                                // recruit by card id is used.
                                var option = aiPlayer.GetRecruitOption(card.Name);
                                if (option != null)
                                {
                                    var action = new DuelActionRecruitCharacterScript(playerNo, slot.SlotEnum, card.Name, false, option, true,  1);
                                    if (action.Validate(duel))
                                    {
                                        availableActions.Add(action);
                                    }
                                }
                                else
                                {
                                    var action = new DuelActionRecruitCharacter(playerNo, card.CardId, slot.SlotEnum);
                                    if (action.Validate(duel))
                                    {
                                        availableActions.Add(action);
                                    }
                                }

                                // Yields once per slot tried, whether or not the action was valid.
                                yield return WaitFor.Update();
                            }
                        }
                        break;

                    case CardType.EventCard:
                        {
                            // Event cards are tried against all slots, occupied or empty, and
                            // Validate decides which targets are legal.
                            foreach (var slot in slots)
                            {
                                var action = new DuelActionUseActionCard(playerNo, card.CardId, slot.SlotEnum);
                                if (action.Validate(duel))
                                {
                                    availableActions.Add(action);
                                }

                                yield return WaitFor.Update();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a candidate move from each slot holding one of this player's characters to every
        /// slot on the field, keeping only moves that pass Validate.
        /// </summary>
        private IEnumerator BuildMoveMoveActionList()
        {
            foreach (var characterSlot in duel.Battlefield.GetCharacterSlots(playerNo))
            {
                foreach (var slotEnum in duel.Battlefield.GetSlotEnumList())
                {
                    // With this flag set, moves into occupied slots (which would be attacks) are
                    // skipped, so only moves into empty slots remain.
                    if (duel.Flags.Contains(DuelFlag.DisableCharacterMoveAttackAIOnly))
                    {
                        var slot = duel.Battlefield.GetSlot(slotEnum);
                        if (slot.GetCharacter() != null)
                        {
                            continue;
                        }
                    }

                    var action = new DuelActionMoveCharacter(playerNo, characterSlot.SlotEnum, slotEnum);
                    if (action.Validate(duel))
                    {
                        availableActions.Add(action);
                    }

                    yield return WaitFor.Update();
                }
            }
        }

        /// <summary>
        /// Looks for lines of three or more slots where this player holds every slot but one and a
        /// single enemy holds that last slot. It then chooses among event-card candidates whose
        /// simulated result clears that enemy slot.
        /// </summary>
        private IEnumerator PrepareBattleLineAttack()
        {
            var candidatesSlots = new HashSet<SlotEnum>();
            var candidatesLines = new List<List<EvtaRel.Duel.Slot>>();
            var lines = duel.Battlefield.GetAllLines();
            foreach (var line in lines)
            {
                // Lines shorter than three slots cannot form a battle line, so they are skipped.
                if (line.Count < 3)
                {
                    continue;
                }
                
                var allyCount = 0;
                var enemyCount = 0;
                EvtaRel.Duel.Slot enemySlot = null;
                foreach (var slot in line)
                {
                    var character = slot.GetCharacter();
                    if (character != null)
                    {
                        if (character.Controller == playerNo)
                        {
                            ++allyCount;
                        }
                        else
                        {
                            ++enemyCount;
                            enemySlot = slot;
                        }
                    }
                }
                
                // Example: in a line of 3 with 2 allies, an empty third slot (enemyCount 0) ends
                // the whole coroutine, while one enemy there makes the line a candidate.
                if (allyCount == line.Count - 1)
                {
                    if (enemyCount == 0)
                    {
                        // Leaves without selecting anything, so the task loop moves on to later
                        // tasks such as the ones that recruit or move into that gap.
                        yield break;
                    }
                    if (enemyCount == 1)
                    {
                        candidatesLines.Add(line);
                        candidatesSlots.Add(enemySlot.SlotEnum);
                    }
                }
                
                yield return WaitFor.Update();
            }
            
            var candidatesActions = new List<IDuelAction>();
            // Iterates over a snapshot of the candidate list rather than the field itself.
            var actions = new List<IDuelAction>(availableActions);
            foreach (var action in actions)
            {
                if (action is DuelActionUseActionCard use && use.targetSlotEnum != null && candidatesSlots.Contains(use.targetSlotEnum.Value))
                {
                    var resultDuel = AICalculator.SimulateActionForAI(duel, action);
                    // Keeps only cards whose simulated outcome leaves the targeted enemy slot
                    // empty.
                    if (resultDuel.Battlefield.GetSlot(use.targetSlotEnum.Value).GetCharacter() == null)
                    {
                        candidatesActions.Add(action);
                    }
                    yield return WaitFor.Update();
                }
            }

            if (candidatesActions.Any())
            {
                SelectedAction = AICalculator.CalculateAction(duel, playerNo, aiPlayer, ref candidatesActions);
            }
        }
        
        /// <summary>
        /// Simulates each candidate in list order and selects the first one that leaves the
        /// opponent at 0 HP or below. It is first-found, not best-scored.
        /// </summary>
        private IEnumerator FindLethalAction()
        {
            var actions = new List<IDuelAction>(availableActions);
            foreach (var action in actions)
            {
                if (action == null)
                {
                    continue;
                }

                // Actions are validated again against the current duel before they are simulated.
                if (action.Validate(duel) == false)
                {
                    continue;
                }

                var resultDuel = AICalculator.SimulateActionForAI(duel, action);
                var playerHp = resultDuel.GetPlayer(playerNo.GetOppositePlayerNo()).HP;
                if (playerHp <= 0)
                {
                    SelectedAction = action;
                    break;
                }
                
                // No yield happens for null or invalid actions, or after a lethal action is found,
                // because the loop breaks first.
                yield return WaitFor.Update();
            }
        }


        /// <summary>
        /// Estimates the strongest battle-line attack the opponent could make next, either by
        /// moving an existing character or by recruiting into an empty slot, and remembers the slot
        /// where it would land. If that threat warrants a response, it picks a recruit or move into
        /// that slot, or an action that clears a slot that would complete the line.
        /// </summary>
        private IEnumerator DefendDanger(bool lethalOnly)
        {
            var attackMax = 0;
            SlotEnum? attackSlot = null;
            var isBattleLineWin = false;
            var enemySlots = duel.Battlefield.GetCharacterSlots(playerNo.GetOppositePlayerNo());
            foreach (var slot in enemySlots)
            {
                // Once the named character's line win is found, the remaining enemy characters are
                // not examined.
                if (!isBattleLineWin)
                {
                    var movableList = duel.Battlefield.FindSurroundEnemyAndEmptySlots(slot.GetCharacter().CardId);
                    foreach (var movable in movableList)
                    {
                        var damage = 0;
                        if (movable.GetCharacter() != null)
                        {
                            var result = DuelCalculator.MoveCombatResult(duel, slot.GetCharacter().CardId, movable.GetCharacter().CardId, DuelConstant.DefenderCounterRatio, true);
                            // A move into an occupied slot counts as a threat only if the
                            // simulated combat kills the defender and the attacker survives.
                            if (result.Defender.Hp > 0)
                            {
                                continue;
                            }

                            if (result.Attacker.Hp <= 0)
                            {
                                continue;
                            }
                        }

                        // The damage value comes back through the out parameter; the slot with the
                        // highest damage seen so far wins, and ties keep the earlier slot.
                        if (DuelCalculator.CanMakeBattleLineAfterMove(duel, out damage, slot.SlotEnum, movable.SlotEnum))
                        {
                            if (damage > attackMax)
                            {
                                attackMax = damage;
                                attackSlot = movable.SlotEnum;
                            }
                            // For this one named card, any line it can make is treated as a win:
                            // the slot is taken regardless of damage, and the search stops.
                            if (slot.GetCharacter().Name == "SquirrelGirlDoreenAlleneGreen")
                            {
                                isBattleLineWin = true;
                                attackSlot = movable.SlotEnum;
                                break;
                            }
                        }
                    }
                    yield return WaitFor.Update();
                }
            }

            // 라인 공격 막는게 효율아 아닐경우에만
            if (isBattleLineWin == false)
            {
                // 라인 만드는데 가장 중요한 위치
                var dummy = duel.CardFactory.GetCardData("Dummy");
                var id = duel.GetNextTokenId(playerNo.GetOppositePlayerNo());
                // A token from the Dummy card data is placed as the opponent's card, so each empty
                // slot can be tested as a possible opponent recruit.
                var cardDesc = new CardDesc(dummy.name, id, 1, playerNo.GetOppositePlayerNo(), dummy.cost, true, false, false);
                var emptySlots = duel.Battlefield.GetCharacterNotExistSlots();
                foreach (var slot in emptySlots)
                {
                    var resultDuel = duel.Clone() as Duel;
                    // Each slot is measured against the result of Clone rather than the live duel,
                    // and a higher damage value replaces the slot chosen by the move scan.
                    var attack = DuelCalculator.GetBattleLineAttackDamageAfterRecruit(resultDuel, playerNo.GetOppositePlayerNo(), cardDesc, slot.SlotEnum);
                    if (attack > attackMax)
                    {
                        attackMax = attack;
                        attackSlot = slot.SlotEnum;
                    }

                    yield return WaitFor.Update();
                }
            }


            // With lethalOnly, the player defends only if the threat exceeds this share of its HP
            // or is a named line win; for example, HP 20 and rate 90 give a threshold of 18.
            // Without lethalOnly, any threat slot is defended.
            var defense = lethalOnly ? attackMax > duel.GetPlayer(playerNo).HP * (lethalRate * 0.01f) || isBattleLineWin : true;
            if (defense && attackSlot != null)
            {
                // 라인 공격 막는게 효율적이지 않더라도 현 라인상에 내가 갈만한 위치에 최대한 가자
                var slots = new HashSet<SlotEnum>();
                // Only lines that pass through the threatened slot are inspected here.
                var lines = duel.Battlefield.GetAllLines(attackSlot.Value);
                foreach (var line in lines)
                {
                    if (line.Count < 3)
                    {
                        continue;
                    }

                    // Despite its name, the flag stays true only when every slot in the line other
                    // than the threatened one is occupied; those other slots are then gathered as
                    // places where removing a character would break the line.
                    var allEmpty = true;
                    foreach (var slot in line)
                    {
                        if (slot.GetCharacter() == null && slot.SlotEnum != attackSlot.Value)
                        {
                            allEmpty = false;
                            break;
                        }
                    }

                    if (allEmpty == true)
                    {
                        foreach (var slot in line)
                        {
                            if (slot.SlotEnum != attackSlot.Value)
                            {
                                slots.Add(slot.SlotEnum);
                            }
                        }
                    }
                }

                // Recruits and moves that land exactly on the threatened slot qualify; moves into
                // the gathered slots qualify only if they would kill the occupant.
                var candidates = new List<IDuelAction>();
                var actions = new List<IDuelAction>(availableActions);
                foreach (var action in actions)
                {
                    yield return WaitFor.Update();

                    if (action is DuelActionRecruitCharacter recruit)
                    {
                        // Each action type is matched here and then continues, so an action is
                        // never checked against a later type test.
                        if (recruit.slotEnum == attackSlot)
                        {
                            candidates.Add(action);
                        }

                        continue;
                    }

                    if (action is DuelActionRecruitCharacterScript recruitScript)
                    {
                        if (recruitScript.slotEnum == attackSlot)
                        {
                            candidates.Add(action);
                        }

                        continue;
                    }

                    if (action is DuelActionMoveCharacter move)
                    {
                        if (move.endSlotEnum == attackSlot)
                        {
                            candidates.Add(action);
                        }
                        else if (slots.Contains(move.endSlotEnum))
                        {
                            // The gathered slots are all occupied, so the end character exists
                            // whenever a move into one of them reaches this point.
                            var startCharacter = duel.Battlefield.GetSlot(move.startSlotEnum).GetCharacter();
                            var endCharacter = duel.Battlefield.GetSlot(move.endSlotEnum).GetCharacter();
                            // Example: a mover with attack 4 into an occupant with 3 HP qualifies,
                            // while attack 3 against 3 HP does not.
                            if (startCharacter.GetAttack() > endCharacter.GetHp())
                            {
                                candidates.Add(action);
                            }
                        }

                        continue;
                    }

                    if (action is DuelActionUseActionCard use)
                    {
                        if (use.targetSlotEnum != null && slots.Contains(use.targetSlotEnum.Value))
                        {
                            var name = duel.GetCardName(use.cardId);
                            var cardData = duel.CardFactory.GetCardData(name);
                            // Only cards tagged to attack on entry are simulated, and they are
                            // kept only if the targeted slot ends up empty.
                            if (cardData.AbilityTag != null && (cardData.AbilityTag.Value == AbilityTag.AttackOnEntered || cardData.AbilityTag.Value == AbilityTag.MultiAttackOnEntered))
                            {
                                var resultDuel = AICalculator.SimulateActionForAI(duel, action);
                                if (resultDuel.Battlefield.GetSlot(use.targetSlotEnum.Value).GetCharacter() == null)
                                {
                                    candidates.Add(action);
                                }
                            }
                        }
                    }
                }


                if (candidates.Any())
                {
                    SelectedAction = AICalculator.CalculateAction(duel, playerNo, aiPlayer, ref candidates);
                }
            }
        }

        /// <summary>
        /// Simulates every candidate and scores the result against the current duel using the score
        /// table for this AI mode; one pair per action is appended for the best-action selection.
        /// </summary>
        private IEnumerator CalculateActionScore()
        {
            var actions = new List<IDuelAction>(availableActions);
            foreach (var action in actions)
            {
                var resultDuel = AICalculator.SimulateActionForAI(duel, action);
                var aiScore = AIDataRepository.GetAIScore(aiPlayer.AIMode);
                var score = AICalculator.CalculateDuelScore(duel, resultDuel, playerNo, aiScore);
                actionScorePairs.Add(new AIActionScorePair(action, score));
                yield return WaitFor.Update();
            }
        }

        /// <summary>
        /// Keeps candidates that IsMatchable reports for their landing slot and then lets the
        /// calculator choose among them. Move attacks are kept only when the mover wins outright.
        /// </summary>
        private IEnumerator BattleLineAttack()
        {
            var candidates = new List<IDuelAction>();
            foreach (var action in availableActions)
            {
                yield return WaitFor.Update();

                if (action is DuelActionRecruitCharacter recruit && AICalculator.IsMatchable(duel, playerNo, recruit.slotEnum))
                {
                    candidates.Add(action);
                    continue;
                }

                if (action is DuelActionRecruitCharacterScript recruitScript && AICalculator.IsMatchable(duel, playerNo, recruitScript.slotEnum))
                {
                    candidates.Add(action);
                    continue;
                }

                // Moves pass both the end and the start slot to IsMatchable, while recruits pass
                // only the target slot.
                if (action is DuelActionMoveCharacter move && AICalculator.IsMatchable(duel, playerNo, move.endSlotEnum, move.startSlotEnum))
                {
                    // Example: a mover with attack 5 and HP 4 against a target with HP 3 and
                    // attack 2 is kept, but against a target with attack 4 it is not, because 4 >
                    // 4 is false.
                    var target = duel.Battlefield.GetSlot(move.endSlotEnum).GetCharacter();
                    if (target != null) 
                    {
                        var actioner = duel.Battlefield.GetSlot(move.startSlotEnum).GetCharacter();
                        // 전멸, 서로 꽝인 경우는 서로 Karma 상승 방지
                        if (actioner.GetAttack() > target.GetHp() && actioner.GetHp() > target.GetAttack())
                        {
                            candidates.Add(action);
                        }
                    }
                    else
                    {
                        candidates.Add(action);
                    }
                }
            }

            if (candidates.Any())
            {
                SelectedAction = AICalculator.CalculateAction(duel, playerNo, aiPlayer, ref candidates);
            }
        }

        /// <summary>
        /// Groups every candidate that would land on resource-bearing slots by the amount it would
        /// collect. Starting from the largest amount, it lets the calculator choose within the
        /// first group that has entries.
        /// </summary>
        private IEnumerator TakeResource()
        {
            var candidates = new Dictionary<int, List<IDuelAction>>(); // 받을 수 있는 자원량, 행동
            var actions = new List<IDuelAction>(availableActions);
            foreach (var action in actions)
            {
                yield return WaitFor.Update();

                // A recruit or move onto a slot without resource falls through the later type
                // checks without being added.
                if (action is DuelActionRecruitCharacter recruit)
                {
                    var slot = duel.Battlefield.GetSlot(recruit.slotEnum);
                    if (slot.HasResource())
                    {
                        var takable = slot.GetResource();
                        if (candidates.ContainsKey(takable) == false)
                        {
                            candidates[takable] = new List<IDuelAction>();
                        }
                        candidates[takable].Add(action);
                        continue;
                    }
                }

                if (action is DuelActionRecruitCharacterScript recruitScript)
                {
                    var slot = duel.Battlefield.GetSlot(recruitScript.slotEnum);
                    if (slot.HasResource())
                    {
                        var takable = slot.GetResource();
                        if (candidates.ContainsKey(takable) == false)
                        {
                            candidates[takable] = new List<IDuelAction>();
                        }
                        candidates[takable].Add(action);
                        continue;
                    }
                }

                // A multiple recruit is grouped by the sum of resource over all its target slots,
                // and it is added even when that sum is 0.
                if (action is RecruitMultipleCharacterScript recruitMultipleScript)
                {
                    var takableTotal = 0;
                    foreach (var pair in recruitMultipleScript.recruitList)
                    {
                        var slot = duel.Battlefield.GetSlot(pair.Key);
                        if (slot.HasResource())
                        {
                            takableTotal += slot.GetResource();       
                        }
                    }
                    
                    if (candidates.ContainsKey(takableTotal) == false)
                    {
                        candidates[takableTotal] = new List<IDuelAction>();
                    }
                    candidates[takableTotal].Add(action);
                    continue;
                }

                if (action is DuelActionMoveCharacter move)
                {
                    var slot = duel.Battlefield.GetSlot(move.endSlotEnum);
                    if (slot.HasResource())
                    {
                        var takable = slot.GetResource();
                        if (candidates.ContainsKey(takable) == false)
                        {
                            candidates[takable] = new List<IDuelAction>();
                        }
                        candidates[takable].Add(action);
                        continue;
                    }
                }
            }

            // Keys are visited from highest to lowest, so a group worth 3 is considered before one
            // worth 2; every list created above already has at least one action.
            foreach (var kvp in candidates.OrderByDescending(x => x.Key))
            {
                Debug.Log("orderedCandidates : " + kvp.Key);

                if (kvp.Value.Any())
                {
                    var candidateActions = kvp.Value;
                    SelectedAction = AICalculator.CalculateAction(duel, playerNo, aiPlayer, ref candidateActions);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs TakeResource only while the player holds fewer than 6 resources; otherwise the task
        /// leaves the selection unchanged.
        /// </summary>
        private IEnumerator TakeResourceIfNotFull()
        {
            var player = duel.GetPlayer(playerNo);
            if (player.ResourceCount < 6)
            {
                yield return TakeResource();
            }
        }

        /// <summary>
        /// Same gate with a limit of 3, so at 3 or more resources nothing is selected.
        /// </summary>
        private IEnumerator TakeResourceIfUnder3()
        {
            var player = duel.GetPlayer(playerNo);
            if (player.ResourceCount < 3)
            {
                yield return TakeResource();
            }
        }

        /// <summary>
        /// Builds scripted recruits of the single wave card from the AI profile into each empty
        /// slot, using that card's option and level. It adds nothing if the profile has no wave
        /// deck data.
        /// </summary>
        private IEnumerator BuildCardActionListForSpeciallMission()
        {

            var deckData = aiPlayer.GetWaveDeckData();
            if (deckData == null)
            {
                yield break;
            }

            var emptySlots = duel.Battlefield.GetCharacterNotExistSlots();
            foreach (var slot in emptySlots)
            {
                var action = new DuelActionRecruitCharacterScript(playerNo, slot.SlotEnum, deckData.Name, true, deckData.Option, true, deckData.Level);
                if (action.Validate(duel))
                {
                    availableActions.Add(action);
                }

                yield return WaitFor.Update();
            }
        }

        /// <summary>
        /// Builds multiple-recruit candidates from the deck rather than the hand: both the deck
        /// cards and the empty slots are shuffled, and character cards are assigned to free slots
        /// until the batch size from the AI profile is reached.
        /// </summary>
        private IEnumerator BuildCardActionListForInfinity()
        {
            var recruitList = new Dictionary<SlotEnum, int>();
            // The slot list is shuffled once, so each card tries the slots in the same random
            // order.
            var emptySlots = duel.Battlefield.GetCharacterNotExistSlots().OrderBy(x => Melvezo.RandomEx.Random.Next()).ToList();
            var deck = duel.GetPlayer(playerNo).GetDeck();
            var cards = deck.GetCards().OrderBy(x => Melvezo.RandomEx.Random.Next()).ToList();
            foreach (var card in cards)
            {
                var cardData = duel.CardFactory.GetCardData(card);
                if (cardData.cardType.IsCharacterCard() == false)
                {
                    continue;
                }

                foreach (var slot in emptySlots)
                {
                    var action = new DuelActionRecruitCharacterScript(playerNo, slot.SlotEnum, card.Name, true, null, false, 1);
                    // A slot already used in the current batch is skipped, and each card fills at
                    // most one slot.
                    if (recruitList.ContainsKey(slot.SlotEnum) == false && action.Validate(duel))
                    {
                        recruitList.Add(slot.SlotEnum, card.CardId);
                        break;
                    }
                }

                yield return WaitFor.Update();

                // The batch size is checked after every card, including non-matching ones that
                // added nothing.
                if (recruitList.Count >= aiPlayer.GetRecruitCount())
                {
                    var action = new RecruitMultipleCharacterScript(playerNo, recruitList.Copy());
                    if (action.Validate(duel))
                    {
                        availableActions.Add(action);
                        // Cleared only after a valid batch, so the same slots can be reused by a
                        // later batch that becomes a separate alternative candidate. An invalid
                        // batch keeps growing instead.
                        recruitList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Same as BuildCardActionList but limited to event cards, so no recruit candidates are
        /// produced.
        /// </summary>
        private IEnumerator BuildCardActionListWithoutRecruitCharacter()
        {
            var slots = duel.Battlefield.GetSlots().Values;

            var hand = duel.GetPlayer(playerNo).GetHand();
            foreach (var card in hand.GetCardList())
            {
                var cardData = duel.CardFactory.GetCardData(card);
                switch (cardData.cardType)
                {
                    case CardType.EventCard:
                        {
                            foreach (var slot in slots)
                            {
                                var action = new DuelActionUseActionCard(playerNo, card.CardId, slot.SlotEnum);
                                if (action.Validate(duel))
                                {
                                    availableActions.Add(action);
                                }

                                yield return WaitFor.Update();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Entry point: runs the task list configured for the AI mode, then changes the result if a
        /// campaign flag is set. Callers read SelectedAction after the coroutine finishes.
        /// </summary>
        public IEnumerator Think()
        {
            var tasks = AIDataRepository.GetAIBrainTasks(aiPlayer.AIMode);
            yield return ThinkDifferent(tasks);

            // Under this flag, a plain recruit becomes a notice-by-hand recruit for the same
            // player, slot and card; other action types are left unchanged.
            if (duel.HasFlag(DuelFlag.CampaignOnlyUsedHeimdallsClairvoyance))
            {
                if (SelectedAction is DuelActionRecruitCharacter action)
                {
                    SelectedAction = new RecruitNoticeByHandScript(action.playerNo, action.slotEnum, action.cardId, 3, null);
                }
            }
        }

        /// <summary>
        /// Runs the tasks in the order given. When Unity drives this coroutine, each nested
        /// IEnumerator that is yielded runs to completion before the next statement. Build tasks
        /// must come before the filter, pick and score tasks, because those tasks read only the
        /// shared candidate list.
        /// </summary>
        public IEnumerator ThinkDifferent(List<AITask> processes)
        {
            foreach (var process in processes)
            {
                switch (process)
                {
                    case AITask.ChangeUnusableCards:
                        SelectedAction = AICalculator.CreateReplaceAction(duel, playerNo);
                        break;

                    case AITask.BuildCardActions:
                        yield return BuildCardActionList();
                        break;

                    case AITask.BuildMoveActions:
                        yield return BuildMoveMoveActionList();
                        break;

                    case AITask.BuildCardActionsForSpeciallMission:
                        yield return BuildCardActionListForSpeciallMission();
                        break;

                    case AITask.BuildCardActionsForInfinity:
                        yield return BuildCardActionListForInfinity();
                        break;

                    case AITask.BuildCardActionListWithoutRecruitCharacter:
                        yield return BuildCardActionListWithoutRecruitCharacter();
                        break;

                    // On a notice-recruit wave turn, ending the main phase returns at once and
                    // skips the selection log below.
                    case AITask.CheckNoticeRecruit:
                        if (duel.Wave != null && duel.Wave.IsNoticeRecruitTurn)
                        {
                            SelectedAction = new DuelActionEndMainPhase(playerNo, false);
                            yield break;
                        }
                        break;

                    case AITask.PrepareBattleLineAttack:
                        yield return PrepareBattleLineAttack();
                        break;

                    case AITask.FindLethalAction:
                        yield return FindLethalAction();
                        break;

                    case AITask.DefendLethalBattleLineAttack:
                        yield return DefendDanger(true);
                        break;

                    case AITask.DefendBattleLineAttack:
                        yield return DefendDanger(false);
                        break;

                    case AITask.BattleLineAttack:
                        yield return BattleLineAttack();
                        break;

                    case AITask.TakeResource:
                        yield return TakeResource();
                        break;

                    case AITask.TakeResourceIfNotFull:
                        yield return TakeResourceIfNotFull();
                        break;

                    case AITask.TakeResourceIfUnder3:
                        yield return TakeResourceIfUnder3();
                        break;

                    // Replaces the candidate list itself, so every later task sees only the
                    // filtered actions.
                    case AITask.FilterRecentAction:
                        availableActions = AICalculator.FilterRecentAction(availableActions, aiPlayer);
                        yield return WaitFor.Update();
                        break;

                    // Scores every candidate gathered so far and lets the calculator pick from the
                    // scored pairs.
                    case AITask.ChooseBestAction:
                        yield return CalculateActionScore();
                        SelectedAction = AICalculator.SelectBestAction(actionScorePairs);
                        break;

                    case AITask.TurnEnd:
                        SelectedAction = new DuelActionEndMainPhase(playerNo, false);
                        break;

                    case AITask.DoNothing:
                        SelectedAction = null;
                        yield break;
                }

                // The first task that leaves a selection ends the run, so later tasks in the list
                // never execute.
                if (SelectedAction != null)
                {
                    Debug.Log("AI ACTION : " + process.ToString());
                    break;
                }
            }
        }
    }
}
