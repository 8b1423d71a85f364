/*
 * Chooses the targets of triggers and action cards. Each trigger's TargettingData is a sequence of
 * stages, and GetTargets walks them in order. For each stage it resolves a source, filters every
 * battlefield slot not yet chosen through FilterFactory, then narrows or reorders the survivors
 * with the stage's TargetOrders before appending them. Leader stages instead add a leader
 * TargetInfo directly when their leader filters pass. GetTriggerTargets adds an Overlap mode that
 * picks one target at a time on a cloned Duel, running the trigger's actions there between picks.
 * Ordering helpers use the shared RANDOM unless a RandomSeed parameter requests a seeded Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel
{
    public static class Targetting
    {
        /// <summary>
        /// Shared generator used by GetOrderSlot whenever the parameters carry no RandomSeed, so
        /// unseeded picks across all callers draw from one sequence.
        /// </summary>
        public static Random RANDOM = new Random();
        
        /// <summary>
        /// Returns the targets for a trigger fired by the card sourceId, using the parameter set
        /// stored under that card's Level in trigger.Parameters.
        /// </summary>
        public static List<TargetInfo> GetTriggerTargets(Duel duel, int sourceId, PlayerNo attackPlayerNo, Character attacker, TriggerData trigger)
        {
            var card = duel.FindCardDesc(sourceId);
            var parameters = trigger.Parameters[card.Level];

            // Only the presence of the Overlap key matters; its value is never read.
            if (parameters.ContainsKey(ParamType.Overlap.ToString()))
            {
                var resultTargetInfos = new List<TargetInfo>();
                // All picks and their actions run on this clone, so the executions below act on
                // tempDuel rather than on the duel passed in.
                var tempDuel = duel.Clone() as Duel;
                // TargetCount is required in Overlap mode: a missing key throws
                // KeyNotFoundException and a non-numeric value throws FormatException. A count of
                // 0 or less skips the loop and returns an empty list.
                var count = int.Parse(parameters[ParamType.TargetCount.ToString()]);
                for (int i = 0; i < count; i++)
                {
                    // A separate TriggerData is built each pass, holding the CopyCollection.Clone
                    // result of the parameters under the same Level, so TargetCount can be
                    // overwritten there.
                    var tempTrigger = new TriggerData(trigger.Name, trigger.Trigger, trigger.TargettingData, trigger.Action, 
                        new Dictionary<int, Dictionary<string, string>> { { card.Level, CopyCollection.Clone(parameters) } });
                    // Forcing TargetCount to 1 makes each pass choose a single target, and the
                    // loop supplies the repetition. Nothing removes earlier picks from later
                    // passes, so the same slot can appear several times in the result.
                    tempTrigger.Parameters[card.Level][ParamType.TargetCount.ToString()] = "1";
                    var targetInfo = GetTargets(tempDuel, attackPlayerNo, attacker, tempTrigger.TargettingData, tempTrigger.Parameters[card.Level]);
                    // Stops at the first pass that finds nothing but keeps earlier picks. For
                    // example, with TargetCount 3 and the second pass empty, only one target is
                    // returned.
                    if (targetInfo == null || targetInfo.Count == 0)
                        break;
                    // The action is attributed to the clone's last used event card, whose name and
                    // id are passed to TriggerProcessor.
                    var eventCardInfo = tempDuel.LastUsedEventCardInfo;
                    var eventCardDesc = tempDuel.FindCardDesc(eventCardInfo.cardId);
                    var executions = TriggerProcessor.ProcessTriggerAction(tempDuel, tempTrigger, 
                        targetInfo, attackPlayerNo, eventCardDesc.Name, eventCardDesc.CardId);
                    // Running the executions on tempDuel before the next pass means the following
                    // GetTargets call filters and orders against the state left by this pick's
                    // action.
                    foreach (var execution in executions)
                    {
                        execution.Execute(tempDuel);
                    }
                    resultTargetInfos.AddRange(targetInfo);
                }
                return resultTargetInfos;
            }

            // Without Overlap, targets are chosen once on the live duel with the full parameter
            // set.
            return GetTargets(duel, attackPlayerNo, attacker, trigger.TargettingData, parameters);
        }

        /// <summary>
        /// Resolves action-card targets. The acting player comes from info.playerNo, and no source
        /// character is given. Passing info lets the SelectedSlot, SelectedCharacter and
        /// NeedPrevTarget stages use the player's chosen slot, character and player number.
        /// </summary>
        public static List<TargetInfo> GetActionCardTargets(Duel duel, int sourceId, PlayerNo usedPlayerNo, TriggerData trigger, UsedEventCardInfo info)
        {
            var card = duel.FindCardDesc(sourceId);
            return GetTargets(duel, info.playerNo, null, info, trigger.TargettingData, trigger.Parameters[card.Level]);
        }

        /// <summary>
        /// Entry point for callers without event card info. With info null, SelectedSlot and
        /// SelectedCharacter stages resolve no source and end the stage loop.
        /// </summary>
        public static List<TargetInfo> GetTargets(Duel duel, PlayerNo usePlayerNo, Character source, TargettingData targettingData, Dictionary<string, string> parameters)
        {
            return GetTargets(duel, usePlayerNo, source, null, targettingData, parameters);
        }

        /// <summary>
        /// Stages run in TargettingInfos order, and candidates collects every slot chosen so far. A
        /// stage whose source cannot be resolved stops the loop but keeps earlier results. A failed
        /// MinimumTarget check discards everything, leader entries included. The returned list
        /// holds leader entries first, then slots in the order they were chosen.
        /// </summary>
        private static List<TargetInfo> GetTargets(Duel duel, PlayerNo usePlayerNo, Character source, UsedEventCardInfo info, TargettingData targettingData, 
            Dictionary<string, string> parameters)
        {
            var result = new List<TargetInfo>();
            // Accumulated picks across stages; later stages exclude these slots and NeedPrevTarget
            // reads the last one.
            var candidates = new List<SlotEnum>();
            foreach (var targettingInfo in targettingData.TargettingInfos)
            {
                // 전투 액션 카드의 대상 결정일 경우 : 이전 대상을 대상으로 액션 카드 사용
                SourceInfo sourceInfo = null;
                if (targettingInfo.TargettingBase == TargettingBase.NeedPrevTarget)
                {
                    // With no earlier pick, sourceInfo stays null and the loop ends at the null
                    // check below.
                    if (candidates.Count > 0)
                    {
                        // The source is the most recently appended candidate, i.e. the last slot
                        // kept by the previous stage that produced any.
                        var slotEnum = candidates.ToList()[candidates.Count - 1];
                        var slot = duel.Battlefield.GetSlot(slotEnum);
                        var character = slot.GetCharacter();
                        // Action cards keep the acting player as the source player; otherwise the
                        // slot's owner is used.
                        var playerNo = info != null ? info.playerNo : slot.PlayerNo;
                        sourceInfo = new SourceInfo(playerNo, slot, character);
                    }
                }
                else if (targettingInfo.TargettingBase.IsLeaderTargetBase())
                {
                    // Any leader base other than MyLeader is treated as the opponent's leader.
                    var isMyLeader = targettingInfo.TargettingBase == TargettingBase.MyLeader;
                    var leaderPlayerNo = isMyLeader ? usePlayerNo : usePlayerNo.GetOppositePlayerNo();
                    var targetName = isMyLeader ? "MyLeader" : "EnemyLeader";
                    
                    // Every leader-type filter on the stage must pass; filters not of leader type
                    // are skipped here and leader filters without a case below never fail.
                    var meetsConditions = true;
                    foreach (var targetFilter in targettingInfo.Filters)
                    {
                        if (!targetFilter.IsLeaderFilterType())
                            continue;

                        switch (targetFilter)
                        {
                            // Passes only if the leader's library holds at least one card with
                            // RecruitCount above zero.
                            case TargettingFilter.HasRecruitCharacterInLibrary:
                                var player = duel.GetPlayer(leaderPlayerNo);
                                var library = player.GetLibrary();
                                var cards = library.GetCardList();
                                var recruitCharacterList = new List<CardDesc>();
                                foreach (var card in cards)
                                {
                                    if (card.RecruitCount > 0)
                                        recruitCharacterList.Add(card);
                                }

                                if (recruitCharacterList.Count == 0)
                                    meetsConditions = false;
                                    
                                break;
                            
                            // Passes if the leader's hand holds an available character card whose
                            // base HP does not exceed LowerThanTargetHP. For example, with a limit
                            // of 3 and hand HPs 2 and 5, the 2 remains and the filter passes. An
                            // HP equal to the limit is kept.
                            case TargettingFilter.OutsidetheBoxFilter:
                                var player4 = duel.GetPlayer(leaderPlayerNo);
                                var hand = player4.GetHand();
                                var cardIdList = hand.CardIdList.ToList();
                                // This filter requires the LowerThanTargetHP parameter to be
                                // present and numeric.
                                var lowerThanTargetHp = int.Parse(parameters[ParamType.LowerThanTargetHP.ToString()]);
                                
                                // Walking backwards lets RemoveAt drop entries without shifting
                                // indices not yet visited.
                                for (var i = cardIdList.Count - 1; i >= 0; i--)
                                {
                                    var cardId = cardIdList[i];
                                    var desc = duel.FindCardDesc(cardId);

                                    if (!desc.IsCardAvailable)
                                    {
                                        cardIdList.RemoveAt(i);
                                        continue;
                                    }

                                    var data = duel.CardFactory.GetCardData(desc);
                                    if (!data.cardType.IsCharacterCard())
                                    {
                                        cardIdList.RemoveAt(i);
                                        continue;
                                    }

                                    // HP is the base value computed from the card description, its
                                    // data and the duel's enhance table, not the state of a
                                    // character on the field.
                                    var hp = Character.CalculateBaseHp(duel.DuelType, desc, data, duel.CardEnhanceTable.EnhanceTable);
                                    if (hp > lowerThanTargetHp)
                                        cardIdList.RemoveAt(i);
                                }
                                
                                if (cardIdList.Count <= 0)
                                    meetsConditions = false;
                                    
                                break;
                            
                            // Passes only if the leader's player has at least one resource.
                            case TargettingFilter.PlayerHasResource:
                                var player2 = duel.GetPlayer(leaderPlayerNo);
                                if (player2.ResourceCount <= 0)
                                    meetsConditions = false;

                                break;
                        }
                    }
                    // A leader entry carries no slot or character, only the player number and the
                    // fixed name.
                    if (meetsConditions)
                    {
                        result.Add(new TargetInfo(leaderPlayerNo, null, null, targetName));
                    }
                    
                    // Leader stages skip source resolution and slot filtering, so they add no
                    // candidates and never end the loop even when their filters fail.
                    continue;

                }
                else
                {
                    switch (targettingInfo.TargettingBase)
                {
                    // The slot picked with the action card is the source unless it is flagged
                    // DisableActionCard, in which case the loop ends.
                    case TargettingBase.SelectedSlot:
                    {
                        if (info != null)
                        {
                            var slot = duel.Battlefield.GetSlot((SlotEnum) info.slotEnum);
                            if (!slot.Flags.Contains(SlotFlag.DisableActionCard))
                            {
                                sourceInfo = new SourceInfo(usePlayerNo, slot, slot.GetCharacter());
                            }
                        }

                        break;
                    }
                    case TargettingBase.SelectedCharacter:
                    {
                        // Needs both event card info and a chosen character id. The source slot is
                        // wherever that character currently sits, and DisableActionCard blocks it
                        // as with SelectedSlot.
                        if (info != null && info.targetCharacterId != null)
                        {
                            var slot = duel.Battlefield.FindSlot(info.targetCharacterId.Value);
                            if (slot != null && !slot.Flags.Contains(SlotFlag.DisableActionCard))
                            {
                                sourceInfo = new SourceInfo(usePlayerNo, slot, slot.GetCharacter());
                            }
                        }

                        break;
                    }
                    case TargettingBase.NonTarget:
                    {
                        // Supplies only the player, so filters see no source slot or character but
                        // still run over every slot.
                        sourceInfo = new SourceInfo(usePlayerNo, null, null);
                        break;
                    }
                    case TargettingBase.SourceSlot:
                    {
                        // Locates the source character's slot by card id. The source player is the
                        // slot's owner, not usePlayerNo.
                        var slot = duel.Battlefield.FindSlot(source.CardId);
                        if (slot != null && !slot.Flags.Contains(SlotFlag.DisableActionCard))
                        {
                            sourceInfo = new SourceInfo(slot.PlayerNo, slot, slot.GetCharacter());
                        }

                        break;
                    }
                    // The source becomes the slot of the character last added to the source
                    // character's RecruitMarkCondition list. An empty list, a missing condition or
                    // a character no longer on the field leaves sourceInfo null.
                    case TargettingBase.RecruitMarkCondition:
                    {
                        var character = duel.Battlefield.FindCharacter(source.CardId);
                        if (character != null)
                        {
                            var condition = character.GetCondition<RecruitMarkCondition>();
                            if (condition != null && condition.RecruitCharacterIdList.Any())
                            {
                                var recruitCharacterIdList = condition.RecruitCharacterIdList;
                                var lastRecruitCharacterId = recruitCharacterIdList.Last();
                                var lastRecruitSlot = duel.Battlefield.FindSlot(lastRecruitCharacterId);
                                if (lastRecruitSlot != null)
                                {
                                    sourceInfo = new SourceInfo(lastRecruitSlot.PlayerNo, lastRecruitSlot, lastRecruitSlot.GetCharacter());
                                }
                            }
                        }

                        break;
                    }
                }
                }

                // Ends all remaining stages, including any bases not handled above. Leaders and
                // slots gathered so far are still returned.
                if (sourceInfo == null)
                    break;

                // Starts from every battlefield slot minus those chosen by earlier stages, so one
                // slot is not picked twice across stages.
                var candidateSlotEnumList = duel.Battlefield.GetSlotEnumList().ToList();
                foreach (var slot in candidates)
                {
                    candidateSlotEnumList.Remove(slot);
                }

                // Filters apply in sequence, each narrowing the list left by the previous one, and
                // each is built with this stage's source and the shared parameters.
                foreach (var filter in targettingInfo.Filters)
                {
                    var filterFunc = FilterFactory.CreateFilterFunc(filter, duel, sourceInfo, parameters);
                    candidateSlotEnumList = candidateSlotEnumList.Where(candidate =>
                        filterFunc(duel.Battlefield.GetSlot(candidate))).ToList();
                }

                // Orders also apply in listed order, so a MinimumTarget check sees the count left
                // by the filters and any earlier orders. For example, with MinimumTargetCount 2
                // and one candidate left, the whole call returns an empty list.
                foreach (var targetOrder in targettingInfo.TargetOrders)
                {
                    if (targetOrder == TargetOrder.MinimumTarget)
                    {
                        var minimumCount = int.Parse(parameters[ParamType.MinimumTargetCount.ToString()]);
                        if (candidateSlotEnumList.Count < minimumCount)
                        {
                            result.Clear();
                            return result;
                        }
                       
                    }
                    else
                    {
                        // Each other order replaces the list with its selection or reordering for
                        // the next order to work on.
                        candidateSlotEnumList = GetOrderSlot(candidateSlotEnumList, targetOrder, duel, source, parameters);    
                    }
                }

                // Whatever survives, possibly with duplicates from RandomAllowOverlap, becomes
                // this stage's picks.
                candidates.AddRange(candidateSlotEnumList);
            }

            var slotList = ConvertSlotEnumListToSlotList(duel, candidates.ToList());
            result.AddRange(ConvertSlotToTargetInfo(slotList));

            return result;
        }

        /// <summary>
        /// Builds the Random for one order step and dispatches on the order. TargetCount defaults
        /// to 1 when absent.
        /// </summary>
        private static List<SlotEnum> GetOrderSlot(List<SlotEnum> candidates, TargetOrder targetOrder, Duel duel, Character source, Dictionary<string, string> parameters)
        {
            var random = RANDOM;
            if (parameters.ContainsKey(ParamType.RandomSeed.ToString()))
            {
                // A seeded order is offset by the source card's CardId, RecruitCount and
                // KnockoutCount. For example, seed 100 with CardId 7, RecruitCount 1 and
                // KnockoutCount 0 gives 108, so results shift as those counts change.
                var seed = int.Parse(parameters[ParamType.RandomSeed.ToString()]);
                if (source != null)
                {
                    var card = duel.FindCardDesc(source.CardId);
                    seed += card.CardId + card.RecruitCount + card.KnockoutCount;
                }
                // A fresh Random is created on every call, so two seeded orders in one stage
                // replay the same sequence.
                random = new Random(seed);
            }

            var targetCount = 1;
            if (parameters.ContainsKey(ParamType.TargetCount.ToString()))
            {
                targetCount = int.Parse(parameters[ParamType.TargetCount.ToString()]);
            }
            
            switch (targetOrder)
            {
                case TargetOrder.All:
                    // All ignores TargetCount and keeps every candidate.
                    return candidates;
                case TargetOrder.Random:
                    // GetRandomTargets removes picked entries from the list passed in, which here
                    // is the stage's working list that this call's result replaces.
                    return GetRandomTargets(candidates, random, targetCount);
                case TargetOrder.RandomAllowOverlap:
                    return GetRandomTargetsAllowOverlap(candidates, random, targetCount);
                case TargetOrder.MinimumAttack:
                    return GetMinimumAttackTarget(duel, candidates, random, targetCount);
                case TargetOrder.MaximumAttack:
                    return GetMaximumAttackTarget(duel, candidates, random, targetCount);
                case TargetOrder.MinimumHp:
                    return GetMinimumHpTarget(duel, candidates, random, targetCount);
                case TargetOrder.MaximumHp:
                    return GetMaximumHpTarget(duel, candidates, random, targetCount);
                case TargetOrder.Nearest:
                    var targetSlot = duel.Battlefield.FindSlot(source.CardId);
                    // Distance is measured from the source character's current slot, so these
                    // orders need a source.
                    return GetNearestTarget(duel, targetSlot, candidates, random, targetCount);
                case TargetOrder.NearFirst:
                    var neafTargetSlot = duel.Battlefield.FindSlot(source.CardId);
                    // NearFirst and FarFirst only reorder; they keep every candidate regardless of
                    // TargetCount.
                    return SortSlotNearFirst(duel, neafTargetSlot, candidates, random);
                case TargetOrder.FarFirst:
                    var farTargetSlot = duel.Battlefield.FindSlot(source.CardId);
                    return SortSlotFarFirst(duel, farTargetSlot, candidates, random);
            }

            // Orders with no case here leave the list unchanged.
            return candidates;
        }

        /// <summary>
        /// Wraps each slot with TargetInfo.ConvertSlotToTargetInfo, keeping order and duplicates.
        /// </summary>
        private static List<TargetInfo> ConvertSlotToTargetInfo(IEnumerable<Slot> slots)
        {
            var list = new List<TargetInfo>();
            foreach (var slot in slots)
            {
                list.Add(TargetInfo.ConvertSlotToTargetInfo(slot));
            }
            return list;
        }

        /// <summary>
        /// Picks up to targetCount distinct entries at random, in pick order. It removes them from
        /// the caller's candidates list. For example, 5 candidates and a targetCount of 2 yield 2
        /// picks and leave 3 in the list.
        /// </summary>
        public static List<SlotEnum> GetRandomTargets(List<SlotEnum> candidates, Random random, int targetCount)
        {
            var result = new List<SlotEnum>();
            while (candidates.Count > 0 && targetCount > 0)
            {
                var index = random.Next(candidates.Count);
                result.Add(candidates[index]);
                candidates.RemoveAt(index);
                targetCount--;
            }
            
            return result;
        }

        /// <summary>
        /// Each draw keeps the candidate in the list, so the result repeats slots freely and holds
        /// exactly targetCount entries whenever candidates is non-empty. The caller's list is left
        /// unchanged.
        /// </summary>
        private static List<SlotEnum> GetRandomTargetsAllowOverlap(List<SlotEnum> candidates, Random random, int targetCount)
        {
            var result = new List<SlotEnum>();
            while (candidates.Count > 0 && targetCount > 0)
            {
                var index = random.Next(candidates.Count);
                result.Add(candidates[index]);
                targetCount--;
            }
            
            return result;
        }

        /// <summary>
        /// compareFunc returns true once a later value is strictly above the lowest, marking the
        /// end of the tied group.
        /// </summary>
        public static List<SlotEnum> GetMinimumAttackTarget(Duel duel, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            return GetTargetByAttack(duel, candidates, true, (attack, minAttack) => attack > minAttack, random, targetCount);
        }

        /// <summary>
        /// Mirrors the minimum version: sorted descending, and the tie group ends at the first
        /// strictly lower attack.
        /// </summary>
        public static List<SlotEnum> GetMaximumAttackTarget(Duel duel, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            return GetTargetByAttack(duel, candidates, false, (attack, maxAttack) => attack < maxAttack, random, targetCount);
        }
        
        private static List<SlotEnum> GetTargetByAttack(Duel duel, List<SlotEnum> candidates, bool isAscending, Func<int, int, bool> compareFunc, Random random, int targetCount)
        {
            // The same function serves as sort key and tie comparison value, so every candidate
            // slot must hold a character.
            Func<Slot, int> func = slot => slot.GetCharacter().GetAttack();
            return GetTargetByOption(duel, candidates, func, isAscending, func, compareFunc, random, targetCount);
        }

        /// <summary>
        /// Ascending by HP, with ties ending at the first strictly higher HP.
        /// </summary>
        public static List<SlotEnum> GetMinimumHpTarget(Duel duel, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            return GetTargetByHp(duel, candidates, true, (hp, minHp) => hp > minHp, random, targetCount);
        }

        /// <summary>
        /// Descending by HP, with ties ending at the first strictly lower HP.
        /// </summary>
        public static List<SlotEnum> GetMaximumHpTarget(Duel duel, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            return GetTargetByHp(duel, candidates, false, (hp, maxHp) => hp < maxHp, random, targetCount);
        }

        private static List<SlotEnum> GetTargetByHp(Duel duel, List<SlotEnum> candidates, bool isAscending, Func<int, int, bool> compareFunc, Random random, int targetCount)
        {
            Func<Slot, int> func = slot => slot.GetCharacter().GetHp();
            return GetTargetByOption(duel, candidates, func, isAscending, func, compareFunc, random, targetCount);
        }

        public static List<SlotEnum> GetNearestTarget(Duel duel, Slot targetSlot, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            // Distance comes from DuelCalculator.GetSlotDistance between each candidate and
            // targetSlot. Ascending order puts the closest slots first, and equal distances are
            // broken at random.
            Func<Slot, float> func = slot => DuelCalculator.GetSlotDistance(slot.SlotEnum, targetSlot.SlotEnum);
            return GetTargetByOption(duel, candidates, func, true, func, (distance, nearestDistance) => distance > nearestDistance, random, targetCount);
        }

        /// <summary>
        /// Slot-based wrapper that converts to SlotEnum values, selects, and converts the picks
        /// back through the duel's battlefield.
        /// </summary>
        public static List<Slot> GetNearestTarget(Duel duel, Slot targetSlot, List<Slot> candidates, Random random, int targetCount = 1)
        {
            var slotEnumList = ConvertSlotListToSlotEnumList(candidates);
            var result = GetNearestTarget(duel, targetSlot, slotEnumList, random, targetCount);
            return ConvertSlotEnumListToSlotList(duel, result);
        }

        private static List<SlotEnum> GetFarthestTarget(Duel duel, Slot targetSlot, List<SlotEnum> candidates, Random random, int targetCount = 1)
        {
            // Same as nearest but sorted descending, with ties ending at the first strictly
            // shorter distance.
            Func<Slot, float> func = slot => DuelCalculator.GetSlotDistance(slot.SlotEnum, targetSlot.SlotEnum);
            return GetTargetByOption(duel, candidates, func, false, func, (distance, farthestDistance) => distance < farthestDistance, random, targetCount);
        }

        private static List<SlotEnum> SortSlotNearFirst(Duel duel, Slot targetSlot, List<SlotEnum> candidates, Random random)
        {
            return SortSlotByDistance(duel, targetSlot, candidates, random, true);
        }

        private static List<SlotEnum> SortSlotFarFirst(Duel duel, Slot targetSlot, List<SlotEnum> candidates, Random random)
        {
            return SortSlotByDistance(duel, targetSlot, candidates, random, false);
        }

        /// <summary>
        /// A plain full sort by distance with no random tie-break and no trimming, converted
        /// through Slot objects and back.
        /// </summary>
        private static List<SlotEnum> SortSlotByDistance(Duel duel, Slot targetSlot, List<SlotEnum> candidates, Random random, bool isAscending)
        {
            Func<Slot, float> func = slot => DuelCalculator.GetSlotDistance(slot.SlotEnum, targetSlot.SlotEnum);
 
            var slotList = ConvertSlotEnumListToSlotList(duel, candidates);
            var result = DuelCalculator.GetSortedList(slotList, func, isAscending);
            return ConvertSlotListToSlotEnumList(result);
        }
        
        /// <summary>
        /// Takes the list from DuelCalculator.GetSortedList and repeats up to targetCount times.
        /// Each round picks uniformly among the head entry and the run of following entries that
        /// compareFunc does not mark as worse, then removes the pick.
        /// </summary>
        private static List<SlotEnum> GetTargetByOption<T>(Duel duel, List<SlotEnum> candidates, Func<Slot, T> sortFunc, bool isAscending, Func<Slot, T> compareValue, Func<T, T, bool> compareFunc, Random random, int targetCount) where T : IComparable<T>
        {
            var slotList = ConvertSlotEnumListToSlotList(duel, candidates);
            var result = new List<Slot>();

            var sortedList = DuelCalculator.GetSortedList(slotList, sortFunc, isAscending);
            while (sortedList.Count > 0 && targetCount > 0)
            {
                // count is the number of entries after the head that tie with it. For example, HPs
                // [2,2,5] give count 1 in the first round, and the second round, on [2,5], gives
                // count 0.
                var count = 0;
                var referenceValue = compareValue(sortedList[0]);
                for (var i = 1; i < sortedList.Count; i++)
                {
                    if (compareFunc(compareValue(sortedList[i]), referenceValue))
                        break;
                    count++;
                }

                // The upper bound of Next is exclusive, so index ranges over the head and its
                // count ties.
                var index = random.Next(0, count + 1);

                result.Add(sortedList[index]);
                targetCount--;

                // Removing the pick lets the next round treat the new head as the reference, so
                // repeated rounds keep taking the best remaining value.
                sortedList.RemoveAt(index);
            }

            return ConvertSlotListToSlotEnumList(result);
        }

        /// <summary>
        /// Maps slots to their SlotEnum values one for one, keeping order and duplicates.
        /// </summary>
        public static List<SlotEnum> ConvertSlotListToSlotEnumList(List<Slot> slotList)
        {
            var result = new List<SlotEnum>();
            foreach (var slot in slotList)
            {
                result.Add(slot.SlotEnum);
            }

            return result;
        }
        
        /// <summary>
        /// Looks each SlotEnum up on the duel's battlefield, keeping order and duplicates.
        /// </summary>
        public static List<Slot> ConvertSlotEnumListToSlotList(Duel duel, List<SlotEnum> slotEnumList)
        {
            var result = new List<Slot>();
            foreach (var slotEnum in slotEnumList)
            {
                result.Add(duel.Battlefield.GetSlot(slotEnum));
            }

            return result;
        }
    }
}
