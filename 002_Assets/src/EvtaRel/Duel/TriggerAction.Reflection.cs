/*
 * Builds IExecution lists for trigger effects: reflecting stored damage, redirecting or dividing
 * damage, removing, silencing, splitting, recombining and swapping characters, filling empty slots
 * from libraries, absorbing slot resources and changing hand costs. The methods read the duel and
 * return executions for the caller to run. Where a later step must see an earlier one's effect, a
 * method clones the duel, runs the earlier executions on the clone and builds the rest from it.
 * Most parameters are read by ParamType name without a presence check and parsed on use, so a
 * missing key or a non-numeric value throws.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Melvezo;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public static partial class TriggerAction
    {       
        /// <summary>
        /// Pays out damage stored in the character's ReflectionConditions. For each condition with
        /// nonzero SavedDamage it queues a reset of that condition. If an attacker was recorded, it
        /// then picks targets by ReflectTargetType and deals ReflectDamage to them through
        /// ProcessDamage. targets is passed by ref and cleared only once, before the loop, so
        /// entries added for one condition stay in the list for later conditions, and the caller
        /// receives the final list.
        /// </summary>
        public static List<IExecution> Reflection(Duel duel, ref List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            DebugEx.Assert(targets != null);
            targets.Clear();

            // id must name a character on the battlefield, because its condition list is read
            // without a null check.
            Character reflectCharacter = duel.Battlefield.FindCharacter(id);

            List<Condition> conditionList = reflectCharacter.GetConditionList();
            foreach (var condition in conditionList)
            {
                ReflectionCondition reflectionCondition = condition as ReflectionCondition;
                if (reflectionCondition == null)
                    continue;
                if (reflectionCondition.SavedDamage == 0)
                    continue;
                // The reset is queued before the attacker check, so stored damage is cleared even
                // when there is nobody to reflect it onto.
                executions.Add(new SetReflectionConditionValue(id, reflectionCondition.ConditionId, null, 0));
                if (!reflectionCondition.AttackerId.HasValue)
                    continue;
            
                string reflectTargetType = reflectionCondition.ReflectTargetType;
                int attackerId = reflectionCondition.AttackerId.Value;
                TargetInfo targetInfo = null;
                switch (reflectTargetType)
                {
                    // If the attacker is a character card, its slot becomes the target. Otherwise,
                    // when the id resolves to a card or is a leader id, the target is that
                    // controller's leader, with no slot and no card id.
                    case "Attacker":
                        {
                            if(DuelCalculator.IsCharacterCard(duel, attackerId))
                            {
                                Slot attackerSlot = duel.Battlefield.FindSlot(attackerId);
                                if (attackerSlot != null)
                                {
                                    Character attackerCharacter = attackerSlot.GetCharacter();
                                    targetInfo = new TargetInfo(attackerCharacter.Controller, attackerSlot.SlotEnum, attackerCharacter.CardId, attackerCharacter.Name);
                                }
                            }
                            else
                            {
                                CardDesc cardDesc = duel.FindCardDesc(attackerId);
                                if(cardDesc != null || Duel.IsLeaderId(attackerId))
                                {
                                    PlayerNo controller = duel.GetController(attackerId);

                                    targetInfo = new TargetInfo(controller, null, null, "Leader");
                                }
                            }

                            // This continue applies to the foreach, so a condition whose attacker
                            // cannot be resolved deals no damage.
                            if(targetInfo == null)
                                continue;
                            targets.Add(targetInfo);
                        }
                        break;
                    // Targets the attacker plus each slot that FindSurroundAllyCharacter returns
                    // for it. A missing attacker slot only leaves the switch, so damage is still
                    // processed against whatever targets already holds.
                    case "AttackerAndNeighbor":
                        {
                            Slot attackerSlot = duel.Battlefield.FindSlot(attackerId);
                            if (attackerSlot == null)
                                break;

                            Character attackerCharacter = attackerSlot.GetCharacter();
                            targetInfo = new TargetInfo(attackerCharacter.Controller, attackerSlot.SlotEnum, attackerCharacter.CardId, attackerCharacter.Name);
                            targets.Add(targetInfo);

                            List<Slot> neighborList = duel.Battlefield.FindSurroundAllyCharacter(attackerId);
                            foreach (var neighborSlot in neighborList)
                            {
                                Character neighborCharacter = neighborSlot.GetCharacter();
                                targetInfo = new TargetInfo(neighborCharacter.Controller, neighborSlot.SlotEnum, neighborCharacter.CardId, neighborCharacter.Name);
                                targets.Add(targetInfo);
                            }
                        }

                        break;
                }

                // A ReflectTargetType other than the two cases adds no target but still reaches
                // this damage step with the current list.
                int damage = reflectionCondition.ReflectDamage();

                executions.AddRange(TriggerHelper.ProcessDamage(duel, id, targets, damage));
            }           

            return executions;
        }

        /// <summary>
        /// Redirects damage when this character was hit in the way named by the AttackedType
        /// parameter by a card that another player controls. The first entry of targets is dropped,
        /// and the caller sees this through ref. Each remaining target takes the Damage parameter.
        /// Nothing is queued when no attacker is recorded.
        /// </summary>
        public static List<IExecution> ReflectToOthers(Duel duel, ref List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            
            Character reflectCharacter = duel.Battlefield.FindCharacter(id);
            int? attackerId = reflectCharacter.AttackedResult.AttackerId;
            if (!attackerId.HasValue)
                return executions;
            
            PlayerNo attackerOwner = duel.GetController(attackerId.Value);
            AttackedType attackedType = reflectCharacter.AttackedResult.Type;
            AttackedType reflecttargetType = parameters[ParamType.AttackedType.ToString()].Parse<AttackedType>();

            if (attackedType == reflecttargetType
                && reflectCharacter.Controller != attackerOwner) //제외대상
            {
                // RemoveAt needs a nonempty list; an empty targets list throws here.
                targets.RemoveAt(0); //이 카드(자기자신)은 빼고
                int damage = int.Parse(parameters[ParamType.Damage.ToString()]); //파라미터 설정대로 다른 캐릭터에게 입힌다.
                executions.AddRange(TriggerHelper.ProcessDamage(duel, id, targets, damage));
            }

            return executions;
        }

        /// <summary>
        /// Removes the source character together with each target character. The source's removal
        /// is built with null as its second argument, and the target's with the source card's
        /// controller. A target is skipped unless both it and the source are on the field. The
        /// source's removal executions are built once per target, so several targets queue them
        /// several times. Every target needs a CharacterId.
        /// </summary>
        public static List<IExecution> GoneTogether(Duel duel, int sourceId, List<TargetInfo> targets)
        {
            List<IExecution> executions = new List<IExecution>();

            CardDesc sourceCardDesc = duel.FindCardDesc(sourceId);

            foreach (TargetInfo targetInfo in targets)
            {
                Character targetCharacter = duel.Battlefield.FindCharacter(targetInfo.CharacterId.Value);
                Character sourceCharacter = duel.Battlefield.FindCharacter(sourceId);
                if (targetCharacter == null
                    || sourceCharacter == null)
                    continue;
                executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, sourceCharacter, null, AttackedType.Trigger));
                executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, targetCharacter, sourceCardDesc.Controller, AttackedType.Trigger));
            }
            return executions;
        }
        


        /// <summary>
        /// Recruits tokens through TokenRecruit only when the source is pno's single character on
        /// the battlefield. pno is expected to hold at least one character slot: with an empty list
        /// the Count test passes and slotList[0] is evaluated.
        /// </summary>
        public static List<IExecution> RecruitTokenInEmptyBattlefield(Duel duel, int sourceId, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno)
        {
            List<IExecution> executions = new List<IExecution>();
            List<Slot> slotList = duel.Battlefield.GetCharacterSlots(pno);
            if (slotList.Count > 1 || slotList[0].GetCharacter().CardId != sourceId)
                return executions;
            executions.AddRange(TokenRecruit(duel, sourceId, parameters, targets,pno));

            return executions;
        }


        /// <summary>
        /// Makes the targets disappear, then recruits up to Count random character cards from both
        /// libraries into empty slots, alternating between playerNo's library and the opponent's.
        /// Each recruit is queued as a script followed by flag clears. Of everything built here,
        /// only the disappearances are run on the clone.
        /// </summary>
        public static List<IExecution> CalamitousPortalAction(Duel duel, PlayerNo playerNo, int sourceId, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {            
            List<IExecution> executions = new List<IExecution>();
            // The disappearances run on this clone so that the library and empty-slot queries
            // below see the freed slots. The original duel is not used for these queries, and the
            // same executions are returned for the real run.
            Duel simulated = duel.Clone() as Duel;

            List<IExecution> disappearExecutions = DisappearCharacter(simulated, sourceId, targets);
            foreach (var execution in disappearExecutions)
            {
                execution.Execute(simulated);
            }

            executions.AddRange(disappearExecutions);

            // Collects the ids of the character cards in one player's library, read from the
            // simulated duel.
            Func<PlayerNo, List<int>> searchCharacter = (targetPlayerNo) =>
              {
                  List<int> characterCardId = new List<int>();
                  Player targetPlayer = simulated.GetPlayer(targetPlayerNo);
                  foreach (var cardDesc in targetPlayer.GetLibrary().GetCardList())
                  {
                      CardData cardData = simulated.CardFactory.GetCardData(cardDesc);
                      if (cardData.cardType.IsCharacterCard())
                      {
                          characterCardId.Add(cardDesc.CardId);
                      }
                  }
                  return characterCardId;
              };

            // Queues the recruit of one card into one slot and clears its ProcessEtb and
            // leader-ability flags. An action log is added only when playerNo is the side whose
            // turn it is. These executions are not run on the clone, so used slots and cards are
            // tracked by removing them from the lists instead.
            Action<SlotEnum, int> recruitAction = (slotEnum, cardId) =>
                 {
                     executions.Add(new RecruitCharacterScript(slotEnum, cardId));
                     if (playerNo == simulated.TurnSide)
                     {
                         RecruitActionLog actionLog = new RecruitActionLog(duel.Turn, cardId, slotEnum);
                         executions.Add(new AddActionLog(playerNo, actionLog));
                     }

                     executions.Add(new UnsetCharacterFlag(cardId, CharacterFlag.ProcessEtb));
                     executions.Add(new UnsetCharacterFlag(cardId, CharacterFlag.ProcessMyLeaderAbility));
                     executions.Add(new UnsetCharacterFlag(cardId, CharacterFlag.ProcessOpponentLeaderAbility));
                 };

            List<int> leftCharacterList = searchCharacter(playerNo);
            List<int> rightCharacterList = searchCharacter(playerNo.GetOppositePlayerNo());
            // Empty slots on the clone, counted after the disappearances have freed theirs.
            List<Slot> leftBattleFieldSlot = simulated.Battlefield.GetCharacterNotExistSlots();
            int count = int.Parse(parameters[ParamType.Count.ToString()]);

            // Places one random card from idList into one random slot and removes both, so neither
            // can be used again; it returns remainCount plus one. If either list is empty it
            // places nothing and returns remainCount unchanged. Despite its name, remainCount
            // counts cards already placed.
            Func<List<int>, List<Slot>, int, int> fillCharacterAction = (idList, slotList, remainCount)
                    =>
                {
                    if (idList.Count > 0 && slotList.Count > 0)
                    {
                        int randomCardId = idList[RANDOM.Next(0, idList.Count)];
                        Slot randomSlot = slotList[RANDOM.Next(0, slotList.Count)];
                        slotList.Remove(randomSlot);
                        idList.Remove(randomCardId);
                        recruitAction(randomSlot.SlotEnum, randomCardId);
                        remainCount++;
                    }
                    return remainCount;
                };

            // Cards alternate between the own library and the opponent's. Once count - 1 cards are
            // placed, the last one comes from a random side, or from the only side with characters
            // left, and the loop ends. For count 3: own (1), opponent (2), then 2 == 2, so a
            // random side places the third. For count 2: own (1), then 1 == 1, and the second
            // comes from a random side.
            int remainingCount = 0;

            // Ends when slots run out, count is reached or both libraries lack characters.
            // Otherwise every pass places at least one card, so the loop terminates.
            while (leftBattleFieldSlot.Count > 0 && count > remainingCount && (rightCharacterList.Count > 0 || leftCharacterList.Count > 0))
            {
                remainingCount = fillCharacterAction(leftCharacterList, leftBattleFieldSlot, remainingCount);
                if (remainingCount == count - 1)
                {
                    if (leftCharacterList.Count == 0)
                        fillCharacterAction(rightCharacterList, leftBattleFieldSlot, remainingCount);
                    else if (rightCharacterList.Count == 0)
                        fillCharacterAction(leftCharacterList, leftBattleFieldSlot, remainingCount);
                    else
                    {
                        int random = RANDOM.Next(0, 2);
                        fillCharacterAction(random == 0 ? leftCharacterList : rightCharacterList, leftBattleFieldSlot, remainingCount);
                    }
                    break;

                }
                remainingCount = fillCharacterAction(rightCharacterList, leftBattleFieldSlot, remainingCount);
                if (remainingCount == count - 1)
                {
                    if (leftCharacterList.Count == 0)
                        fillCharacterAction(rightCharacterList, leftBattleFieldSlot, remainingCount);
                    else if (rightCharacterList.Count == 0)
                        fillCharacterAction(leftCharacterList, leftBattleFieldSlot, remainingCount);
                    else
                    {
                        int random = RANDOM.Next(0, 2);
                        fillCharacterAction(random == 0 ? leftCharacterList : rightCharacterList, leftBattleFieldSlot, remainingCount);
                    }
                    break;
                }
            }

            return executions;
        }

        /// <summary>
        /// Destroys the resource in each target slot, so every target needs a SlotEnum. By
        /// actionType it then either enhances the source or advances its stack toward a transform;
        /// any other action type stops after the destruction.
        /// </summary>
        public static List<IExecution> AbsorbResourceTranslate(Duel duel, PlayerNo pno, ActionType actionType, int sourceId, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();

            foreach(var target in targets)
            {
                executions.AddRange(TriggerHelper.ProcessDestroySlotResource(duel, target.SlotEnum.Value));
            }
            if (actionType == ActionType.AbsorbResourceAndEnhance)
            {

                // Amounts scale with the number of absorbed slots: AttackEnhance 2 and HpEnhance 1
                // with 3 targets give +6 attack and +3 hp.
                int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]) * targets.Count;
                int hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]) * targets.Count;

                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, sourceId, attackEnhance));
                executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, sourceId, hpEnhance));
                executions.Add(new EnhanceAttackAndHpExecution(sourceId, attackEnhance, hpEnhance));

                
            }
            else if (actionType == ActionType.AbsorbResourceAndTransform)
            {
                // The source must carry a ResourceStackCondition, because it is dereferenced
                // without a check. Its count grows by one per target.
                Character character = duel.Battlefield.FindCharacter(sourceId);
                ResourceStackCondition resourceCondition = character.GetCondition<ResourceStackCondition>();
                int newCount = resourceCondition.StackCount + targets.Count;
                executions.Add(new SetStackConditionValue(sourceId, resourceCondition.ConditionId, newCount));
                int? stackMaxCount = resourceCondition.StackMaxCount;

                //해방 조건 만족
                if (stackMaxCount.HasValue && newCount >= stackMaxCount.Value)
                {
                    // Example: StackCount 2, 2 targets and StackMaxCount 4 give 4, which reaches
                    // the maximum and transforms the source into TransformTargetName. Without a
                    // StackMaxCount no transform happens here.
                    string targetTransformName = parameters[ParamType.TransformTargetName.ToString()];
                    executions.AddRange(TriggerHelper.ProcessTransformCharacter(duel, pno, sourceId, sourceId, targetTransformName));
                }
            }

            return executions;
        }
        
        /// <summary>
        /// Deals random damage through RandomDamageEach, then lowers each target character's attack
        /// by AttackEnhance. A Duration is passed only when that key is present; otherwise it is
        /// null.
        /// </summary>
        public static List<IExecution> RandomDamageEachAndReduceAttack(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();

            executions.AddRange(RandomDamageEach(duel, parameters, targets, id));

            int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            int? duration = null;
            if (parameters.ContainsKey(ParamType.Duration.ToString()))
            {
                duration = int.Parse(parameters[ParamType.Duration.ToString()]);
            }

            foreach(var target in targets)
            {
                // Targets without a character id, such as a leader entry, get no attack change.
                if (!target.CharacterId.HasValue )
                    continue;

                Character character = duel.Battlefield.FindCharacter(target.CharacterId.Value);
                // The reduction is capped at the current attack, so attack goes down at most to
                // zero: attack 3 with AttackEnhance 5 gives -3, and attack 7 gives -5. Attack is
                // read from the duel as passed, before the queued damage runs.
                int attackCorrection = character.GetAttack() < attackEnhance ? character.GetAttack() * -1 : attackEnhance * -1;
                executions.AddRange(TriggerHelper.ProcessEnhanceAttack(duel, target, id, attackCorrection, duration));
            }

            return executions;
        }
        
        /// <summary>
        /// Concatenates the ProcessCharacterDisappear results for each target, in target order.
        /// CalamitousPortalAction calls it against a cloned duel.
        /// </summary>
        public static List<IExecution> DisappearCharacter(Duel duel, int sourceId, List<TargetInfo> targets)
        {
            List<IExecution> executions = new List<IExecution>();
            foreach(var target in targets)
            {
                executions.AddRange(TriggerHelper.ProcessCharacterDisappear(duel, sourceId, target));
            }
            return executions;
        }

        /// <summary>
        /// Splits the Damage parameter across the targets at random, giving each target at least 1
        /// point and making the total equal Damage. Empty targets yield an empty list.
        /// </summary>
        public static List<IExecution> DivideDamage(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();

            int damage = int.Parse(parameters[ParamType.Damage.ToString()]);
            int calculateDamage = 0; //지금까지 계산한 데미지 양
            for(int i = 0; i < targets.Count;i++)
            {
                int stackDamage;
                if (i == targets.Count - 1)
                {
                    // The last target takes whatever is left, which keeps the sum exact.
                    stackDamage = damage - calculateDamage;
                    executions.AddRange(TriggerHelper.ProcessDamage(duel, id, new List<TargetInfo>() { targets[i] }, stackDamage));
                }
                else
                {
                    // totalRemain is Damage minus one point reserved for each target after i, so
                    // this draw still leaves the later targets at least 1 each. Example with
                    // Damage 5 and 3 targets: i=0 has limit 3 and draws 2; i=1 has limit 4 - 2 = 2
                    // and draws 1; the last target gets 5 - 3 = 2. The reservation only holds when
                    // Damage is at least targets.Count.
                    int totalRemain = damage - targets.Count+1+i;
                    stackDamage = RANDOM.Next(1, totalRemain - calculateDamage+1);
                    executions.AddRange(TriggerHelper.ProcessDamage(duel, id, new List<TargetInfo>() { targets[i] }, stackDamage));
                    calculateDamage += stackDamage;

                }
                
            }
            return executions;
        }
        /// <summary>
        /// Gives every target the same share of Damage, rounded half up, so the total can differ
        /// from Damage. 5 over 2 targets gives 3 each (2.5 + 0.5, floored); 5 over 3 targets gives
        /// 2 each.
        /// </summary>
        public static List<IExecution> DistributedDamage(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();

            int damage = int.Parse(parameters[ParamType.Damage.ToString()]);
            int individualDamage = (int)Math.Floor(((float)damage /(float) targets.Count + 0.5f));
            executions.AddRange(TriggerHelper.ProcessDamage(duel, id, targets, individualDamage));

            return executions;
        }
        
        /// <summary>
        /// Keeps the BattleLineTwice flag in step with whether this character is in a battle-line
        /// attack of the kind BattleLineType names. "Any" and unrecognised values use the plain
        /// check. Line, Lane and Cross each pass true in one of the three flag positions. The flag
        /// is set when the check matches, and is cleared only if it is currently set, so no
        /// redundant execution is queued.
        /// </summary>
        public static List<IExecution> BattleLineTwice(Duel duel, int id, List<TargetInfo> targets,Dictionary<string,string> parameters, PlayerNo pno)
        {
            List<IExecution> executions = new List<IExecution>();

            bool isAttackedBattleLine = false;
            string battleLineType = parameters[ParamType.BattleLineType.ToString()];
            switch(battleLineType)
            {
                case "Any":
                default:
                    isAttackedBattleLine = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id);
                    break;
                case "Line":
                    isAttackedBattleLine = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id,true,false,false);
                    break;
                case "Lane":
                    isAttackedBattleLine = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id, false, true, false);
                    break;
                case "Cross":
                    isAttackedBattleLine = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id, false, false, true);
                    break;
            }

            if (isAttackedBattleLine)
            {
                executions.Add(new SetCharacterFlag(id, CharacterFlag.BattleLineTwice, true));
            }
            else
            {
                Character character = duel.Battlefield.FindCharacter(id);
                if (character.HasFlag(CharacterFlag.BattleLineTwice))
                {
                    executions.Add(new SetCharacterFlag(id, CharacterFlag.BattleLineTwice, false));
                }
            }

            return executions;
        }

        /// <summary>
        /// Silences the targets, then deals Damage to them. The silence executions are built from
        /// the real duel and also run on duelCopy. Damage is computed on that copy, so it sees the
        /// targets after their conditions are removed and the silence is applied.
        /// </summary>
        public static List<IExecution> RemoveCharacterTriggerAndDamage(Duel duel, int id,List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();

            Duel duelCopy = duel.Clone() as Duel;
            List<IExecution> triggerExecution = RemoveCharacterTrigger(duel, id, targets);

            executions.AddRange(triggerExecution); //트리거 무효화 처리

            foreach(var execution in triggerExecution)
            {
                execution.Execute(duelCopy);
            }
            
            int damage = int.Parse(parameters[ParamType.Damage.ToString()]);
            List<IExecution> damageExecution = TriggerHelper.ProcessDamage(duelCopy, id, targets, damage);

            executions.AddRange(damageExecution);

            return executions;
        }

        /// <summary>
        /// For each target character, queues removal of its own conditions' triggers and of the
        /// area conditions it is the source of, then gives it a new SilenceCondition from
        /// sourceCardId. Each target needs a CharacterId and must be on the field.
        /// </summary>
        public static List<IExecution> RemoveCharacterTrigger(Duel duel, int sourceCardId, List<TargetInfo> targets)
        {
            List<IExecution> executions = new List<IExecution>();

            foreach(var target in targets)
            {
                int targetId = target.CharacterId.Value;
                Character targetCharacter = duel.Battlefield.FindCharacter(targetId);

                targetCharacter.ForeachCondition((condition) =>
                {
                    executions.AddRange(condition.ProcessRemoveTriggerCondition(duel, targetId));
                });

                duel.Battlefield.ForeachAreaCondition((areaCondition) =>
                {
                    if (areaCondition.SourceId == targetId)
                    {
                        executions.AddRange(areaCondition.ProcessRemoveTriggerCondition(duel));
                    }
                });


                // The new id is registered by an execution queued ahead of the condition that
                // carries it.
                int conditionId = duel.GetNextConditionId();
                executions.Add(new RegisterConditionId(conditionId));
                SilenceCondition silenceCondition = new SilenceCondition(sourceCardId, conditionId);
                executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, targetId, silenceCondition));
            }

            return executions;
        }

        /// <summary>
        /// Changes the cost of every card in each target player's hand according to Count and
        /// ModifyType. "Set" replaces the cost, and "Add" adds to it: cost 4 with Add -1 gives 3.
        /// Any other ModifyType keeps the cost but is reported as Set. Costs start from each card's
        /// CardCost in the duel as passed, so a player listed twice gets the same result twice
        /// rather than a stacked one.
        /// </summary>
        public static List<IExecution> ChangeHandCardCost(Duel duel, int sourceCardId, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();
            CardDesc sourceCardDesc = duel.FindCardDesc(sourceCardId);
            foreach (var target in targets)
            {
                Player targetPlayer = duel.GetPlayer(target.PlayerNo);
                Hand targetHand = targetPlayer.GetHand();
                List<CardDesc> handCardList = targetHand.GetCardList();
                foreach(var handCardDesc in handCardList)
                {
                    int cost = handCardDesc.CardCost;

                    int changeCost = int.Parse(parameters[ParamType.Count.ToString()]);

                    HandCardCostModifyType type = HandCardCostModifyType.Set;
                    switch(parameters[ParamType.ModifyType.ToString()])
                    {
                        case "Set":
                            cost = changeCost;
                            type = HandCardCostModifyType.Set;
                            break;
                        case "Add":
                            cost += changeCost;
                            type = HandCardCostModifyType.Add;
                            break;
                    }

                    // The same UI execution is handed to SetHandCardCost and is also queued right
                    // after it.
                    HandCardCostUIExecution uiExecution = new HandCardCostUIExecution(sourceCardId, sourceCardDesc.Name, handCardDesc.CardId, type, changeCost);

                    executions.Add(new SetHandCardCost(target.PlayerNo, handCardDesc.CardId, cost, uiExecution));
                    executions.Add(uiExecution);
                }

            }

            return executions;
        }

        /// <summary>
        /// Splits the source character into each target slot. A token named TokenName is recruited
        /// there with the source's attack and half its hp, and gets a SplitCondition that points
        /// back at the source. The source then loses hp equal to its hp minus that half. Everything
        /// is built against a clone, and an empty list is returned if the source is not on it.
        /// </summary>
        public static List<IExecution> SplitCharacter(Duel duel, int sourceId, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            List<IExecution> executions = new List<IExecution>();
            
            Duel simulated = duel.Clone() as Duel;
            Slot sourceSlot = simulated.Battlefield.FindSlot(sourceId);
            if (sourceSlot == null)
                return executions;

            Character sourceCharacter = sourceSlot.GetCharacter();
            string tokenCardName = parameters[ParamType.TokenName.ToString()];
            int attack = sourceCharacter.GetAttack();
            int hp = DuelCalculator.MultiplyDecimal(sourceCharacter.GetHp(), 0.5m);

            // The recruit executions are run on the clone at once, so the slot lookup below finds
            // the new token.
            Action<TargetInfo> summonAction = (targetInfo) =>
            {
                List<IExecution> summonExecutions =  TriggerHelper.RecruitTokenCharacters(simulated, sourceCharacter.Controller, targetInfo, tokenCardName, attack, hp, sourceCharacter.Level, true);
                foreach(var execution in summonExecutions)
                {
                    execution.Execute(simulated);
                }
                executions.AddRange(summonExecutions);
            };

            // Condition ids are taken from the clone, and each is registered by an execution
            // queued ahead of the SplitCondition that uses it.
            Action<int,bool> splitAction = (targetCardId, isOriginal) => 
            {
                int conditionId = simulated.GetNextConditionId();
                executions.Add(new RegisterConditionId(conditionId));
                SplitCondition splitCondition = new SplitCondition(sourceId, conditionId);
                executions.AddRange(ConditionFactory.CreateSetConditionExecution(simulated, targetCardId, splitCondition));

            };

            foreach (var target in targets)
            {
                summonAction(target);
             
                // Each target needs a SlotEnum. The character read from that slot is the token
                // just recruited there.
                Character targetCharacter = simulated.Battlefield.GetSlot(target.SlotEnum.Value).GetCharacter();
                splitAction(targetCharacter.CardId, false);

                //HP -절반 처리
                int hpSubtract =  sourceCharacter.GetHp() - hp;
                // If a source with hp 10 gives the token hp 5, hpSubtract is 5: the source is
                // enhanced by -5 and keeps the other half. The EnhanceAttackAndHpExecution that
                // follows carries the same -5 and no attack change.
                executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(simulated, sourceId, -hpSubtract));

                executions.Add(new EnhanceAttackAndHpExecution(sourceId, 0, -hpSubtract));
            }



            return executions;
        }

        /// <summary>
        /// Reverses a split. When this character carries a SplitCondition whose SourceCardId is
        /// still on the field in a neighbouring slot, candidates is replaced with that source
        /// alone, this character is removed and its current hp is added to the source. In every
        /// other case nothing is queued and candidates is left unchanged.
        /// </summary>
        public static List<IExecution> CombineCharacter(Duel duel,int sourceId, ref List<TargetInfo> candidates)
        {
            List<IExecution> executions = new List<IExecution>();

            Slot cardSlot = duel.Battlefield.FindSlot(sourceId);
            if(cardSlot == null)
                return executions;

            Character myCharacter = cardSlot.GetCharacter();
            SplitCondition splitCondition = myCharacter.GetCondition<SplitCondition>();
            if (splitCondition != null)
            {
                Slot destinationSlot = duel.Battlefield.FindSlot(splitCondition.SourceCardId);
                Character destinationCharacter = destinationSlot == null ? null : destinationSlot.GetCharacter();
                if (destinationCharacter != null)
                {
                    if (cardSlot.IsNeighborSlot(destinationSlot))
                    {
                        candidates.Clear();
                        candidates.Add(new TargetInfo(destinationCharacter.Controller, destinationSlot.SlotEnum, destinationCharacter.CardId, destinationCharacter.Name));

                        int myCharacterHp = myCharacter.GetHp();

                        executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, myCharacter, null, AttackedType.None));
                        executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, destinationCharacter.CardId, myCharacterHp, true));
                    }
                }
            }
           
            return executions;
        }
        /// <summary>
        /// Swaps the source character with each target, first clearing the target slot's Recruited
        /// flag. The source slot is read only once, so with several targets every swap names the
        /// same original source slot. Nothing is queued if the source is not on the field. Each
        /// target needs both a SlotEnum and a CharacterId.
        /// </summary>
        public static List<IExecution> NovaAction(Duel duel, int sourceId, List<TargetInfo> targets)
        {
            List<IExecution> executions = new List<IExecution>();


            Slot swapSourceSlot = duel.Battlefield.FindSlot(sourceId);
            if(swapSourceSlot == null)
            {
                return executions;
            }

            foreach (var target in targets)
            {
                Slot destSlot = duel.Battlefield.GetSlot(target.SlotEnum.Value);
                executions.Add(new SetSlotFlag(destSlot.SlotEnum, SlotFlag.Recruited, false));
                executions.Add(new SwapCharacter(sourceId, target.CharacterId.Value, swapSourceSlot.SlotEnum, destSlot.SlotEnum));
            }
            
            return executions;
        }

    }
    
}
