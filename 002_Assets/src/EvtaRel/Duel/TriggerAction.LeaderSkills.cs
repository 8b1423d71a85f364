/*
 * Builds lists of IExecution steps for triggered card effects and leader skills in a duel, without
 * changing the duel directly; a caller runs the returned executions. Each method reads the current
 * Duel state (battlefield slots, characters, players and their conditions) and integer values
 * parsed from the string parameters. Most of the actual work is handed to TriggerHelper, the
 * condition factories and DuelCalculator, and many methods return an empty list when a
 * precondition fails. Random picks of slots, hand cards and values all use the class's shared
 * RANDOM. Two methods run the executions they build on a cloned Duel so later steps see the
 * resulting state, and several add to or replace the targets list to tell the caller which slot
 * was picked.
 */
namespace EvtaRel.Duel {
    using EvtaRel.Data;
    using EvtaRel.Duel.Execution;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class TriggerAction {
        /// <summary>
        /// Hits the first target for damage that never kills it, moves it to a random empty slot,
        /// and leaves a slot condition there that records the enemy neighbours of that slot. If no
        /// slot is empty it returns an empty list before any damage is dealt. Only targets[0]
        /// decides the HP cap, the move and the condition, but the whole targets list is passed to
        /// ProcessDecreaseHp.
        /// </summary>
        public static List<IExecution> TacticalHurlAction(Duel duel, PlayerNo pno, int id, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var retModifyExecs = new List<IExecution>();

            var emptySlotList = duel.Battlefield.GetEmptySlots();
            if (emptySlotList.Count <= 0) {
                return retModifyExecs;
            }

            var targetInfo = targets[0];
            var hp = duel.Battlefield.FindCharacter(targetInfo.CharacterId.Value).GetHp();
            var damage = int.Parse(parameters[ParamType.Damage.ToString()]);
            // Caps the damage so at least one HP remains: with hp 3 and Damage 5 the damage
            // becomes 2, leaving 1 HP; with hp 8 and Damage 5 it stays 5.
            damage = hp <= damage ? hp - 1 : damage;
            retModifyExecs.AddRange(
                TriggerHelper.ProcessDecreaseHp(
                    duel,
                    targets,
                    damage
                )
            );

            // RANDOM.Next(0, Count) never returns Count itself, so with three empty slots the
            // index is 0, 1 or 2.
            var desSlot = emptySlotList[RANDOM.Next(0, emptySlotList.Count)];
            // The executions are not applied yet, so FindSlot still returns the character's slot
            // before the move, which is the origin the move flag needs.
            var currentSlot = duel.Battlefield.FindSlot(targetInfo.CharacterId.Value);
            retModifyExecs.Add(
                new SetCharacterMoveFlag(
                    targetInfo.CharacterId.Value,
                    currentSlot.SlotEnum.GetIndex(),
                    desSlot.SlotEnum.GetIndex()
                )
            );

            var source = duel.FindCardDesc(id);
            // Neighbours are taken around the destination slot, not the slot the character is
            // leaving.
            var surroundSlots = duel.Battlefield.GetSurroundSlots(desSlot.SlotEnum);
            var targetInfoList = new List<TargetInfo>();
            foreach (var slot in surroundSlots) {
                var character = slot.GetCharacter();
                if (character == null) {
                    continue;
                }

                // Characters with the same controller as the source card are skipped, so only
                // other players' neighbours go into the condition's target list.
                if (character.Controller == source.Controller) {
                    continue;
                }

                targetInfoList.Add(new TargetInfo(slot));
            }

            // The new condition id is registered as its own execution ahead of the condition that
            // uses it, so it exists before the slot condition refers to it.
            var conditionId = duel.GetNextConditionId();
            retModifyExecs.Add(new RegisterConditionId(conditionId));
            // The character's CardId, RecruitCount and the capped damage, not the raw parameter,
            // are stored in the condition that is placed on the destination slot.
            var character_ = duel.Battlefield.FindCharacter(targetInfo.CharacterId.Value);
            var condition = new NeighborCharacterDamageSlotCondition(
                id,
                conditionId,
                character_.CardId,
                character_.RecruitCount,
                damage,
                targetInfoList
            );
            retModifyExecs.AddRange(
                SlotConditionFactory.CreateSetSlotConditionExecution(
                    duel,
                    desSlot.SlotEnum,
                    condition
                )
            );
            return retModifyExecs;
        }

        /// <summary>
        /// Discards one random card from the hand of the card's controller, then registers a token
        /// event card whose name depends on the discarded card's type. With an empty hand nothing
        /// is discarded and no token is registered. The discard uses the controller found from id,
        /// while the token is registered for pno, which may differ.
        /// </summary>
        public static List<IExecution> DiscardMyHandCardAndToSomething(Duel duel, PlayerNo pno, int id, Dictionary<string, string> parameters, List<TargetInfo> targets) {
            var execList = new List<IExecution>();
            var controllerPno = duel.GetController(id);
            var player = duel.GetPlayer(controllerPno);
            var source = duel.FindCardDesc(id);
            var hand = player.GetHand();
            if (hand.Count <= 0) {
                return execList;
            }

            // RANDOM.Next(hand.Count) gives an index from 0 to Count-1, so each card in the hand
            // can be picked.
            var index = RANDOM.Next(hand.Count);
            var cardId = hand[index];
            execList.Add(
                new DiscardCard(
                    controllerPno,
                    new List<int>() {
                        cardId
                    },
                    false
                )
            );

            // The card type is read from the card data before the discard runs, so the lookup
            // works from the card id alone.
            var cardDesc = duel.FindCardDesc(cardId);
            var cardType = duel.CardFactory.GetCardData(cardDesc).cardType;
            var cardName = string.Empty;
            // Character cards and event cards use two different parameter keys for the token name.
            // For any other type, neither key is read and the registration still runs.
            if (cardType.IsCharacterCard()) {
                cardName = parameters[ParamType.DiscardCharacterTriggerEventCardName.ToString()];
            } else if (cardType == CardType.EventCard) {
                cardName = parameters[ParamType.DiscardActionTriggerEventCardName.ToString()];
            }

            execList.AddRange(
                TriggerHelper.RegisterTokenEventCard(
                    duel,
                    pno,
                    source,
                    cardName,
                    new List<TargetInfo>(),
                    0
                )
            );
            return execList;
        }

        /// <summary>
        /// Pays the Count resource cost and swaps the controller of the targets, but only when the
        /// card controller's resources cover the cost and at least one target exists. For example,
        /// with Count 2 and 3 resources the cost is paid; with 1 resource nothing happens.
        /// Affordability is checked for the controller of id, while the payment is taken from pno.
        /// </summary>
        public static List<IExecution> MaximusAction(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno) {
            var executions = new List<IExecution>();
            var count = int.Parse(parameters[ParamType.Count.ToString()]);
            var desc = duel.FindCardDesc(id);
            var player = duel.GetPlayer(desc.Controller);
            if (player.ResourceCount >= count && targets.Count > 0) {
                executions.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(duel, pno, -count, id)
                );
                executions.AddRange(
                    SwapController(duel, targets, id, parameters)
                );
            }

            return executions;
        }


        /// <summary>
        /// 敵プレイヤー1人の霊物質１つを消費する
        /// 場に霊物質が置く場所がある場合は霊物質を配置する
        /// </summary>
        public static List<IExecution> StealResourceAndDropResource(Duel duel, int id, ref List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            // The victim player is taken from the first target's PlayerNo. There is no separate
            // parameter for it.
            var opTargetInfo = targets[0];
            var pno = opTargetInfo.PlayerNo;
            var player = duel.GetPlayer(pno);
            // Returns early when the victim has no resources or the field has no empty slot, so no
            // resources are removed unless they can also be dropped.
            if (player.ResourceCount <= 0) {
                return execList;
            }

            var emptySlotList = duel.Battlefield.GetEmptySlots();
            if (emptySlotList.Count <= 0) {
                return execList;
            }
            
            // Clamps the amount to what the victim holds: with Count 3 and 2 resources, 2 are
            // removed and 2 are dropped on the chosen slot.
            var count = int.Parse(parameters[ParamType.Count.ToString()]);
            count = Math.Min(count, player.ResourceCount);
            execList.AddRange(
                TriggerHelper.ProcessAddPlayerResource(duel, pno, -count, id)
            );
            var slot = emptySlotList[RANDOM.Next(0, emptySlotList.Count)];
            execList.AddRange(
                TriggerHelper.ProcessDropCosmicCube(duel, id, slot.SlotEnum, count)
            );
            // targets is passed by ref, and the chosen slot is appended so the caller learns where
            // the cube was dropped.
            targets.Add(new TargetInfo(slot));
            return execList;
        }

        /// <summary>
        /// Builds the remove executions against the real duel and replays them on a clone.
        /// ChargeCharacters then works from the state after removal, while the real duel stays
        /// unchanged. The returned list holds the removals first, then the charges.
        /// </summary>
        public static List<IExecution> RemoveCharacterTriggerAndCharged(Duel duel, int id, List<TargetInfo> targets) {
            var execList = new List<IExecution>();
            var clone = duel.Clone() as Duel;
            var execs = RemoveCharacterTrigger(duel, id, targets);
            execList.AddRange(execs);
            foreach (var execution in execs) {
                execution.Execute(clone);
            }

            execList.AddRange(
                ChargeCharacters(clone, targets)
                );

            return execList;
        }

        /// <summary>
        /// Turns character id into a copy of the first character recorded in its
        /// ProcessAfterRecruitCondition, scaled by two percentage parameters. Nothing happens when
        /// the recorded list is empty, when the first entry is this character itself, or when that
        /// character's slot cannot be found. When the copy is made, the recruit's slot is appended
        /// to the ref targets list for the caller.
        /// </summary>
        public static List<IExecution> TalosAction(Duel duel, PlayerNo pno, int id, ref List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();

            var character = duel.Battlefield.FindCharacter(id);
            var condition = character.GetCondition<ProcessAfterRecruitCondition>();
            var recruitIdList = condition.RecruitCharacterIdList;
            if (!recruitIdList.Any()) {
                return execList;
            }

            var recruitId = recruitIdList[0];
            if (recruitId == id) {
                return execList;
            }

            var recruitSlot = duel.Battlefield.FindSlot(recruitIdList[0]);
            if (recruitSlot != null) {
                targets.Add(new TargetInfo(recruitSlot));
                var recruitChar = recruitSlot.GetCharacter();
                var attackRatio = int.Parse(parameters[ParamType.AttackRatio.ToString()]);
                // Divides the ratio by 100 to get a decimal factor: AttackRatio 50 with recruit
                // attack 6 gives MultiplyDecimal(6, 0.5). Any rounding is left to DuelCalculator.
                // HP below is scaled the same way with HpRatio.
                var attack = DuelCalculator.MultiplyDecimal(
                    recruitChar.GetAttack(),
                    new decimal(attackRatio) / new decimal(100));
                var hpRatio = int.Parse(parameters[ParamType.HpRatio.ToString()]);
                var hp = DuelCalculator.MultiplyDecimal(
                    recruitChar.GetHp(),
                    new decimal(hpRatio) / new decimal(100));
                // The character transforms into the recruit's name with the scaled attack and HP.
                // The same id is passed as both the source and the transformed character.
                execList.AddRange(
                    TriggerHelper.ProcessTransformCharacter(
                        duel,
                        pno,
                        id,
                        id,
                        recruitChar.Name,
                        attack,
                        hp
                        ));
            }


            return execList;
        }

        /// <summary>
        /// Moves the character in targets[0] into the slot in targets[1], but only when that slot
        /// has no character. Fewer than two targets gives an empty list.
        /// </summary>
        public static List<IExecution> GridAction(Duel duel, PlayerNo pno, List<TargetInfo> targets) {
            var execList = new List<IExecution>();
            if (targets.Count < 2) {
                return execList;
            }

            var characterInfo = targets[0];
            var slotInfo = targets[1];
            var slot = duel.Battlefield.GetSlot(slotInfo.SlotEnum.Value);
            if (slot.GetCharacter() == null) {
                var characterId = characterInfo.CharacterId.Value;
                var recruitSlot = duel.Battlefield.FindSlot(characterId);
                execList.Add(
                    new SetCharacterMoveFlag(
                        characterId,
                        recruitSlot.SlotEnum.GetIndex(),
                        slot.SlotEnum.GetIndex()
                    )
                );
                // The Moved flag is set to false as part of this move, after the move flag records
                // origin and destination and before the move executions run.
                execList.Add(
                    new SetCharacterFlag(
                        characterId,
                        CharacterFlag.Moved,
                        false
                    )
                );
                execList.AddRange(
                    DuelCalculator.CreateMoveExecutions(
                        duel,
                        recruitSlot.SlotEnum,
                        slot.SlotEnum,
                        false
                    )
                );
            }
            
            return execList;
        }

        /// <summary>
        /// For each target, finds the first HpEnhanceMarkCondition that came from sourceId. Its
        /// stored ChangeValue is then passed to ProcessEnhanceAttackAndHp, with 0 as the second
        /// amount. Marks from other sources are ignored, and a target with no matching mark adds
        /// nothing.
        /// </summary>
        public static List<IExecution> EnhanceAttackWhenHpEnhance(Duel duel, int sourceId, List<TargetInfo> targets) {
            var execList = new List<IExecution>();
            foreach (var targetInfo in targets) {
                var character = duel.Battlefield.FindCharacter(targetInfo.CharacterId.Value);
                var conditionList = character.GetConditionList();
                HpEnhanceMarkCondition hpEnhanceCondition = null;
                foreach (var condition in conditionList) {
                    if (condition is HpEnhanceMarkCondition hpEnhanceMarkCondition) {
                        if (hpEnhanceMarkCondition.SourceCardId != sourceId) {
                            continue;
                        }

                        hpEnhanceCondition = hpEnhanceMarkCondition;
                        break;
                    }
                }

                if (hpEnhanceCondition != null) {
                    var changeValue = hpEnhanceCondition.ChangeValue.Value;
                    execList.AddRange(
                        TriggerHelper.ProcessEnhanceAttackAndHp(duel, targetInfo,
                            changeValue, 0)
                    );
                }
            }

            return execList;
        }

        /// <summary>
        /// Adds one to each target player's StackCosmicExplosionCondition count through a
        /// SetStackCosmicExplosionValue execution. Players without that condition are skipped.
        /// </summary>
        public static List<IExecution> AddCosmicExplosionValue(Duel duel, List<TargetInfo> targets) {
            var execList = new List<IExecution>();
            foreach (var targetInfo in targets) {
                var pno = targetInfo.PlayerNo;
                var player = duel.GetPlayer(pno);
                var stackCosmicExplosionCondition = player.FindCondition<StackCosmicExplosionCondition>();
                if (stackCosmicExplosionCondition != null) {
                    execList.Add(
                        new SetStackCosmicExplosionValue(pno, stackCosmicExplosionCondition.ConditionId, stackCosmicExplosionCondition.Count + 1)
                    );
                }
            }

            return execList;
        }

        /// <summary>
        /// Spends the caster's cosmic explosion stack as damage and removes the stack condition.
        /// Nothing happens if the caster has no such condition.
        /// </summary>
        public static List<IExecution> ProcessCosmicExplosion(Duel duel, PlayerNo pno, int sourceCardId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();

            var player = duel.GetPlayer(pno);
            var stackCosmicExplosionCondition = player.FindCondition<StackCosmicExplosionCondition>();
            if (stackCosmicExplosionCondition == null) {
                return execList;
            }
            // The count is written back unchanged before the condition is removed, so this
            // execution comes first in the list.
            execList.Add(
                new SetStackCosmicExplosionValue(pno, stackCosmicExplosionCondition.ConditionId, stackCosmicExplosionCondition.Count)
            );
            execList.AddRange(
                PlayerConditionFactory.CreateRemoveConditionExecution(duel, pno, stackCosmicExplosionCondition)
            );
            var baseDamage = int.Parse(parameters[ParamType.Damage.ToString()]);
            // Damage grows with the stack: a count of 4 and base Damage 2 deal 8 to every target,
            // and a count of 0 deals 0.
            var damage = stackCosmicExplosionCondition.Count * baseDamage;
            execList.AddRange(
                TriggerHelper.ProcessDamage(duel, sourceCardId, targets, damage)
            );
            return execList;
        }

        /// <summary>
        /// Runs the disappear step on a clone and applies its executions there. TokenRecruit is
        /// then built from that state, so it sees the targets already gone, and the real duel is
        /// left untouched. The returned list holds both groups in order, for the real duel.
        /// </summary>
        public static List<IExecution> DisappearCharacterAndRecruitTokenCharacter(Duel duel, int sourceId, PlayerNo pno, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var afterDuel = duel.Clone() as Duel;
            var execs = DisappearCharacter(afterDuel, sourceId, targets);
            execList.AddRange(execs);
            foreach (var execution in execs) {
                execution.Execute(afterDuel);
            }

            var tokenRecruitExecs =
                TokenRecruit(afterDuel, sourceId, parameters, targets, pno);
            execList.AddRange(tokenRecruitExecs);

            return execList;
        }

        /// <summary>
        /// Deals the Surtur leader's FlameDamage to each targeted slot that holds a character of
        /// another controller. Empty slots and the player's own characters are skipped. The damage
        /// source is the leader id from Duel.GetLeaderId.
        /// </summary>
        public static List<IExecution> SurtLeaderSkill(Duel duel, PlayerNo playerNo, Leader leader, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();

            // The as-cast gives null when leader is not a SurturLeader, and reading FlameDamage
            // then throws.
            var surturLeader = leader as SurturLeader;
            var flameDamage = surturLeader.FlameDamage;
            var leaderId = Duel.GetLeaderId(playerNo);
            foreach (var targetInfo in targets) {
                var slot = duel.Battlefield.GetSlot(targetInfo.SlotEnum.Value);
                if (slot.GetCharacter() == null || slot.GetCharacter().Controller == playerNo) {
                    continue;
                }

                execList.AddRange(
                    TriggerHelper.ProcessDamage(duel, leaderId, new List<TargetInfo>() {targetInfo}, flameDamage)
                );
            }

            // When no slot qualified, a NoFunction is added, so the returned list always holds at
            // least one execution.
            if (execList.Count <= 0) {
                execList.Add(new NoFunction());
            }

            return execList;
        }

        /// <summary>
        /// Deals the Damage parameter to the targets only when the player's own HP is at or below
        /// LowerThanTargetHP. For example, with a threshold of 10, HP 10 triggers it and HP 11 does
        /// not.
        /// </summary>
        public static List<IExecution> BlackPantherLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var player = duel.GetPlayer(playerNo);
            var lowerThanTargetHp = int.Parse(parameters[ParamType.LowerThanTargetHP.ToString()]);
            if (player.HP <= lowerThanTargetHp) {
                execList.AddRange(
                    TriggerHelper.ProcessDamage(
                        duel,
                        leaderId,
                        targets,
                        int.Parse(parameters[ParamType.Damage.ToString()])
                    )
                );
            }

            return execList;
        }

        /// <summary>
        /// Runs ChangeSlotResourceCount on the targets, passing true, when the player has at least
        /// MinCount resources. This method spends none of those resources.
        /// </summary>
        public static List<IExecution> IronmanLeaderSkill(Duel duel, PlayerNo playerNo, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var player = duel.GetPlayer(playerNo);
            var minCount = int.Parse(parameters[ParamType.MinCount.ToString()]);
            if (player.ResourceCount >= minCount) {
                execList.AddRange(
                    ChangeSlotResourceCount(duel, targets, parameters, true));
            }

            return execList;
        }

        /// <summary>
        /// Takes effect when the opponent leads the player in resources by at least MinCount. For
        /// example, opponent 5 and player 2 with MinCount 3 gives 3 &gt;= 3, so it fires. The Count
        /// amount is removed from the opponent without clamping, and one random target slot gains
        /// the same amount.
        /// </summary>
        public static List<IExecution> AntManLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var player = duel.GetPlayer(playerNo);
            var minCount = int.Parse(parameters[ParamType.MinCount.ToString()]);
            var count = int.Parse(parameters[ParamType.Count.ToString()]);
            var oppositPlayerNo = player.PlayerNo.GetOppositePlayerNo();
            var opponent = duel.GetPlayer(oppositPlayerNo);
            var opResourceCount = opponent.ResourceCount;
            if (opResourceCount - player.ResourceCount >= minCount) {
                execList.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(
                        duel,
                        oppositPlayerNo,
                        -count,
                        leaderId
                    )
                );

                //霊物質が３に満たされているエリアを除く
                var targetIndexList = new List<TargetInfo>();
                // Slots whose resource is exactly 3 are filtered out here, as the existing comment
                // says. Only the remaining slots can be picked.
                foreach (var targetInfo in targets) {
                    var slot = duel.Battlefield.GetSlot(targetInfo.SlotEnum.Value);
                    if (slot.GetResource() != 3) {
                        targetIndexList.Add(targetInfo);
                    }
                }

                // The caller's targets list is cleared and then holds only the chosen slot, or
                // stays empty when every slot was filtered out. The opponent's resources are still
                // reduced in that case.
                targets.Clear();
                if (targetIndexList.Count > 0) {
                    var index = RANDOM.Next(0, targetIndexList.Count);

                    var slotEnum = targetIndexList[index].SlotEnum.Value;
                    var slot = duel.Battlefield.GetSlot(slotEnum);
                    // The new count is the slot's current resource plus Count, and it is written
                    // to the slot's existing resource condition by its condition id.
                    var newResourceCount = slot.GetResource() + count;
                    var resourceCondition = slot.GetResourceCondition();

                    execList.Add(
                        new SetCosmicCubeConditionCount(
                            slotEnum,
                            resourceCondition.ConditionId,
                            newResourceCount,
                            true
                        )
                    );

                    targets.Add(targetIndexList[index]);
                }
            }

            return execList;
        }

        /// <summary>
        /// Does nothing with fewer than MinCount targets; the targets themselves are not used
        /// beyond that count. Otherwise it moves up to Count resources from the opponent to the
        /// player. For example, Count 2 with an opponent holding 1 moves exactly 1.
        /// </summary>
        public static List<IExecution> SpidermanLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var minCount = int.Parse(parameters[ParamType.MinCount.ToString()]);
            if (targets.Count < minCount) {
                return execList;
            }

            var oppositPlayerNo = playerNo.GetOppositePlayerNo();
            var opponent = duel.GetPlayer(oppositPlayerNo);
            if (opponent.ResourceCount >= 1) {
                var count = int.Parse(parameters[ParamType.Count.ToString()]);
                // Clamping to the opponent's resources keeps the amount gained equal to the amount
                // taken.
                count = Math.Min(count, opponent.ResourceCount);
                execList.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(
                        duel,
                        oppositPlayerNo,
                        -count,
                        leaderId
                    )
                );

                execList.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(
                        duel,
                        playerNo,
                        count,
                        leaderId
                    )
                );
            }

            return execList;
        }

        /// <summary>
        /// Follows the same steps and parameters as SpidermanLeaderSkill: a MinCount gate on the
        /// number of targets, then a clamped transfer of resources from the opponent to the player.
        /// </summary>
        public static List<IExecution> SpiderGwenLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var minCount = int.Parse(parameters[ParamType.MinCount.ToString()]);
            if (targets.Count < minCount) {
                return execList;
            }

            var oppositPlayerNo = playerNo.GetOppositePlayerNo();
            var opponent = duel.GetPlayer(oppositPlayerNo);
            if (opponent.ResourceCount >= 1) {
                var count = int.Parse(parameters[ParamType.Count.ToString()]);
                count = Math.Min(count, opponent.ResourceCount);
                execList.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(
                        duel,
                        oppositPlayerNo,
                        -count,
                        leaderId
                    )
                );

                execList.AddRange(
                    TriggerHelper.ProcessAddPlayerResource(
                        duel,
                        playerNo,
                        count,
                        leaderId
                    )
                );
            }

            return execList;
        }

        /// <summary>
        /// Gives each target its own HpEnhanceCondition from the leader, with a separately rolled
        /// value. Each target also gets its own newly registered condition id, added to the list
        /// before the condition that uses it.
        /// </summary>
        public static List<IExecution> BlackWidowLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var minHpEnhance = int.Parse(parameters[ParamType.RandomMinHpEnhance.ToString()]);
            var maxHpEnhance = int.Parse(parameters[ParamType.RandomMaxHpEnhance.ToString()]);
            foreach (var targetInfo in targets) {
                // The upper bound is raised by one because RANDOM.Next excludes it. With min 1 and
                // max 3, the rolled value is 1, 2 or 3.
                var enhanceValue = RANDOM.Next(minHpEnhance, maxHpEnhance + 1);

                var condition_ConditionId = duel.GetNextConditionId();
                execList.Add(new RegisterConditionId(condition_ConditionId));
                HpEnhanceCondition enhanceCondition = new HpEnhanceCondition(leaderId, condition_ConditionId, enhanceValue);
                execList.AddRange(
                    ConditionFactory.CreateSetConditionExecution(
                        duel,
                        targetInfo.CharacterId.Value,
                        enhanceCondition
                    )
                );
            }

            return execList;
        }

        /// <summary>
        /// Treats targets by type. NonTarget entries lose a random amount of HP, Character entries
        /// gain a fixed attack boost from AttackEnhance, and all other types are ignored. Each
        /// parameter is parsed only inside its branch, so a key is read only when a target of that
        /// type is present.
        /// </summary>
        public static List<IExecution> VenomLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            foreach (var targetInfo in targets) {
                if (targetInfo.TargetType == TargetInfo.Type.NonTarget) {
                    // The HP loss range uses the RandomMinHpEnhance and RandomMaxHpEnhance keys,
                    // and the bound is made inclusive as in BlackWidowLeaderSkill.
                    var minHpDamage = int.Parse(parameters[ParamType.RandomMinHpEnhance.ToString()]);
                    var maxHpDamage = int.Parse(parameters[ParamType.RandomMaxHpEnhance.ToString()]);
                    var damage = RANDOM.Next(minHpDamage, maxHpDamage + 1);
                    execList.AddRange(
                        TriggerHelper.ProcessDecreaseHp(
                            duel,
                            new List<TargetInfo>() {targetInfo},
                            damage
                        )
                    );
                } else if (targetInfo.TargetType == TargetInfo.Type.Character) {
                    var attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
                    execList.AddRange(
                        TriggerHelper.ProcessEnhanceAttack(
                            duel,
                            targetInfo,
                            leaderId,
                            attackEnhance
                        )
                    );
                }
            }

            return execList;
        }

        /// <summary>
        /// Spends TargetCount resources and knocks out all targets as a LeaderSkill attack.
        /// TargetCount here is the resource cost; the number of targets is not checked against it.
        /// Nothing happens with no targets or when the player cannot pay the full cost.
        /// </summary>
        public static List<IExecution> ThanosLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            if (targets.Count > 0) {
                var player = duel.GetPlayer(playerNo);
                var count = int.Parse(parameters[ParamType.TargetCount.ToString()]);
                if (player.ResourceCount >= count) {
                    execList.AddRange(
                        TriggerHelper.ProcessAddPlayerResource(
                            duel,
                            playerNo,
                            -count,
                            leaderId
                        )
                    );
                    execList.AddRange(KnockOut(duel, targets, leaderId, AttackedType.LeaderSkill));
                }
            }
            
            return execList;
        }

        /// <summary>
        /// Runs EnhanceHp on the player only when HP is below MaxHp. The player is the only target,
        /// and the incoming targets list is not used. EnhanceHp receives the same parameters, so
        /// the amount comes from what it reads there; the HP gap only decides whether the skill
        /// fires.
        /// </summary>
        public static List<IExecution> UltronLeaderSkill(Duel duel, PlayerNo playerNo, int leaderId, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
            var player = duel.GetPlayer(playerNo);
            var hp = player.HP;
            var maxHp = player.MaxHp;
            var diff = maxHp - hp;
            if (diff > 0) {
                var targetInfo = new TargetInfo(playerNo);
                execList.AddRange(
                    EnhanceHp(
                        duel,
                        new List<TargetInfo>() {targetInfo},
                        leaderId,
                        parameters
                    )
                );
            }
            
            return execList;
        }

        /// <summary>
        /// Rolls TargetProbability separately for each target. Each success adds a UseActionCard
        /// for that target's slot and character, passing true for all three flags. Targets whose
        /// roll fails add nothing, so the list can be empty.
        /// </summary>
        public static List<IExecution> WaspLeaderSkill(Duel duel, PlayerNo playerNo, List<TargetInfo> targets, Dictionary<string, string> parameters) {
            var execList = new List<IExecution>();
            var targetProbability = int.Parse(parameters[ParamType.TargetProbability.ToString()]);
            foreach (var targetInfo in targets) {
                var isMove = DuelCalculator.CalculateRandomByProbability(targetProbability);
                if (isMove) {
                    execList.Add(
                        new UseActionCard(
                            playerNo,
                            targetInfo.SlotEnum,
                            targetInfo.CharacterId.Value,
                            true,
                            true,
                            true
                        )
                    );
                }
            }

            return execList;
        }
    }
}
