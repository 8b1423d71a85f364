/*
 * Turns card trigger actions in a duel into lists of IExecution objects, which each method builds
 * in order and returns for the caller to run. Each public method reads integer settings from a
 * string dictionary keyed by ParamType names and inspects the Duel's battlefield, characters and
 * players to size its effects. Some methods are built from others: MirrorImageAndEnhanceStatus
 * reuses EnhanceAttack and EnhanceHp, and both absorb entry points feed the private
 * AbsorbHpAndTranslate. ForcePincerAttack and UltronAction run their executions on a Duel.Clone()
 * copy, because later steps must read state that earlier executions produce. Random values come
 * from RANDOM, and one method also uses a locally seeded System.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using Silvervine;
using Silvervine.Client;
using UnityEngine;
using EvtaRel.Duel;


namespace EvtaRel.Duel
{
    public static partial class TriggerAction
    {
        /// <summary>
        /// Deals damage as a random percentage of each damaged character's current HP. The
        /// percentage range is read once, but the lambda rolls again on each call, so targets can
        /// take different ratios. Example: HP 40 and a roll of 25 give MultiplyDecimal(1000,
        /// 0.01M), which is 10.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> DamageRandomHpByRatio(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var minRatio = int.Parse(parameters[ParamType.RamdomMinRatio.ToString()]);
            var maxRatio = int.Parse(parameters[ParamType.RandomMaxRatio.ToString()]);

            executions.AddRange(TriggerHelper.ProcessDamageTrigger(duel, id, targets, (targetDuel, targetInfo) =>
            {
                var characterId = targetInfo.CharacterId.Value;
                var characterHp = targetDuel.Battlefield.FindCharacter(characterId).GetHp();

                // Next excludes its upper bound, so the +1 makes maxRatio a possible roll.
                var ratio = RANDOM.Next(minRatio, maxRatio + 1);
                var damage = DuelCalculator.MultiplyDecimal(characterHp * ratio, 0.01M);
                return damage;
            }));

            return executions;
        }

        /// <summary>
        /// For each target, computes new attack and HP from percentages and emits negative
        /// enhancements of that size. Example: HP 10 with HpRatio 30 gives decreaseHp 3 and setHp
        /// 7, so the HP enhancement passed is -7. Attack follows the same steps with AttackRatio.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> SetCharacterAttackAndHpByRatio(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var hpRatio = int.Parse(parameters[ParamType.HpRatio.ToString()]);
            var attackRatio = int.Parse(parameters[ParamType.AttackRatio.ToString()]);

            foreach (var target in targets)
            {
                var characterId = target.CharacterId.Value;

                var character = duel.Battlefield.FindCharacter(characterId);
                var hp = character.GetHp();
                var decreaseHp = DuelCalculator.MultiplyDecimal(hp, hpRatio / 100M);
                var setHp = hp - decreaseHp;

                var attack = character.GetAttack();
                var decreasedAttack = DuelCalculator.MultiplyDecimal(attack, attackRatio / 100M);
                var setAttack = attack - decreasedAttack;

                executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, -setHp));
                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, characterId, -setAttack));

                // Records both negative deltas in one execution, next to the separate attack and
                // HP enhancement lists built just above.
                executions.Add(new EvtaRel.Duel.Execution.EnhanceAttackAndHpExecution(characterId, -setAttack, -setHp));
            }
            return executions;
        }

        /// <summary>
        /// Order is fixed: the mirror image first, then the attack boost, then the HP boost, all
        /// for the same targets. The parameters must hold the keys that EnhanceAttack and EnhanceHp
        /// parse, or the dictionary lookup throws.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> MirrorImageAndEnhanceStatus(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            executions.AddRange(TriggerHelper.CreateMirrorImage(duel, targets, sourceId, parameters, false));
            executions.AddRange(EnhanceAttack(duel, targets, sourceId, parameters));
            executions.AddRange(EnhanceHp(duel, targets, sourceId, parameters));

            return executions;

        }

        /// <summary>
        /// Only the first target's surroundings are checked, so an empty target list throws. Any
        /// damage still goes to every target.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> PunisherAction(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var damage = int.Parse(parameters[ParamType.Damage.ToString()]);

            var battlefield = duel.Battlefield;
            var surroundCharacter = battlefield.FindSurroundCharacter(targets[0].CharacterId.Value);
            // With no surrounding characters, AdditionalDamage replaces Damage rather than adding
            // to it. Example: Damage 2 and AdditionalDamage 5 give an isolated target 5.
            if (surroundCharacter.Count == 0)
            {
                damage = int.Parse(parameters[ParamType.AdditionalDamage.ToString()]);
            }
            executions.AddRange(TriggerHelper.ProcessDamage(duel, sourceId, targets, damage));

            return executions;
        }

        /// <summary>
        /// Spends the player's whole resource count and scales damage by it. Example: 3 resources
        /// and Damage 2 remove 3 resources and deal 6. With zero resources the list stays empty and
        /// Damage is never parsed.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> GwenPoolAction(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters, PlayerNo pno)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var resource = duel.GetPlayer(pno);
            var resourceCount = resource.ResourceCount;
            if (resourceCount > 0)
            {
                // The removal is added as a negative amount, and it comes before the damage
                // executions in the list.
                executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, pno, -resourceCount, sourceId));

                var damage = int.Parse(parameters[ParamType.Damage.ToString()]);
                damage *= resourceCount;

                executions.AddRange(TriggerHelper.ProcessDamage(duel, sourceId, targets, damage));
            }
            return executions;
        }

        /// <summary>
        /// Lowers each target's attack by a fixed amount, clamped so the result never drops below
        /// zero.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> ReduceAttack(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var attackBase = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            foreach (var t in targets)
            {
                var attack = duel.Battlefield.FindCharacter(t.CharacterId.Value).GetAttack();
                // abs holds the negative delta. Attack 3 with a base of 5 gives -3 and a result of
                // 0. Attack 8 gives -5 and a result of 3.
                int abs = (attack < attackBase) ? attack * -1 : attackBase * -1;
                int attackAfter = attack + abs;

                executions.Add(new EvtaRel.Duel.Execution.SetCharacterAtk(t.CharacterId.Value, attackAfter, abs));
            }

            return executions;

        }

        /// <summary>
        /// Lowers attack by a percentage. With a positive attack the clamp only matters when the
        /// ratio is above 100. Example: attack 10 and ratio 150 give reduce 15, which is clamped to
        /// -10, so the attack ends at 0.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> ReduceAttackByRatio(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var ratio = int.Parse(parameters[ParamType.AttackRatio.ToString()]);

            foreach (var t in targets)
            {
                var attack = duel.Battlefield.FindCharacter(t.CharacterId.Value).GetAttack();
                var reduce = DuelCalculator.MultiplyDecimal(attack, ratio / 100M);
                int abs = (attack < reduce) ? attack * -1 : reduce * -1;
                int attackAfter = attack + abs;

                executions.Add(new EvtaRel.Duel.Execution.SetCharacterAtk(t.CharacterId.Value, attackAfter, abs));
            }

            return executions;

        }

        /// <summary>
        /// One roll from RANDOM in [0, 9999] seeds a local generator. Each target then draws its
        /// own reduction from that generator in [baseMin, baseMax], so targets can lose different
        /// amounts.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> RandomReduceAttackEach(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var baseMin = int.Parse(parameters[ParamType.RandomMinAttackEnhance.ToString()]);
            var baseMax = int.Parse(parameters[ParamType.RandomMaxAttackEnhance.ToString()]);
            var randomBaseMax = RANDOM.Next(0, 10000);
            var random = new System.Random(randomBaseMax);


            foreach (var t in targets)
            {
                var attack = duel.Battlefield.FindCharacter(t.CharacterId.Value).GetAttack();

                
                var abs = random.Next(baseMin, baseMax+1);
                // Uses the same zero floor as ReduceAttack. Attack 4 against a roll of 6 gives -4.
                var reduceAbs = (attack < abs) ? attack * -1 : abs * -1;

                var attackAfter = attack + reduceAbs;

                executions.Add(new EvtaRel.Duel.Execution.SetCharacterAtk(t.CharacterId.Value, attackAfter, reduceAbs));
            }

            return executions;

        }

        /// <summary>
        /// Character targets get a lasting HpEnhanceCondition. Leader targets get their HP set
        /// directly. Other target types are ignored.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> EnhanceHp(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var hpBase = int.Parse(parameters[ParamType.HpEnhance.ToString()]);

            foreach (var target in targets)
            {
                if (target.TargetType == TargetInfo.Type.Character)
                {
                    // Each character target takes a new condition id. Its RegisterConditionId is
                    // queued before the execution that attaches the condition.
                    var nextConditionId = duel.GetNextConditionId();
                    executions.Add(new EvtaRel.Duel.Execution.RegisterConditionId(nextConditionId));
                    var condition = new HpEnhanceCondition(sourceId, nextConditionId, hpBase);
                    executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, target.CharacterId.Value, condition));
                }
                else if (target.TargetType == TargetInfo.Type.Leader)
                {
                    var commander = duel.GetPlayer(target.PlayerNo);

                    // Caps the leader's gain at MaxHp. HP 18, MaxHp 20 and HpEnhance 5 give a gain
                    // of 2 and a new HP of 20.
                    var leaderEnhance = commander.HP + hpBase <= commander.MaxHp ? hpBase : commander.MaxHp - commander.HP;

                    int leaderHp = commander.HP + leaderEnhance;
                    executions.Add(new EvtaRel.Duel.Execution.SetLeaderHp(target.PlayerNo, leaderHp, leaderEnhance));
                }

            }
            return executions;
        }

        /// <summary>
        /// Targets only act as a gate: any number of targets above zero adds Count resources
        /// exactly once.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> MistyKnightAction(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters, PlayerNo pno)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var count = int.Parse(parameters[ParamType.Count.ToString()]);

            if (targets.Count > 0)
            {
                executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, pno, count, sourceId));
            }

            return executions;
        }

        /// <summary>
        /// Adds the same flat AttackEnhance amount to every target through the shared helper.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> EnhanceAttack(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var attackBase = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            foreach (var target in targets)
            {
                executions.AddRange(TriggerHelper.ProcessEnhanceAttack(duel, target, sourceId, attackBase));
            }

            return executions;
        }

        /// <summary>
        /// The percentage is read from the same AttackEnhance key that EnhanceAttack treats as a
        /// flat amount. Example: attack 6 and ratio 50 give MultiplyDecimal(300, 0.01M), which is
        /// 3.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> EnhanceAttackByRatio(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var ratio = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            foreach (var target in targets)
            {
                var character = duel.Battlefield.FindCharacter(target.CharacterId.Value);
                var attack = character.GetAttack();
                var attackBase = DuelCalculator.MultiplyDecimal(attack * ratio, 0.01M);

                executions.AddRange(TriggerHelper.ProcessEnhanceAttack(duel, target, sourceId, attackBase));
            }

            return executions;
        }

        /// <summary>
        /// Only passes the bounds on. The random amount for each target comes from
        /// ProcessEnhanceRandomAttack.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> EnhanceRandomAttack(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var minValue = int.Parse(parameters[ParamType.RandomMinAttackEnhance.ToString()]);
            var maxValue = int.Parse(parameters[ParamType.RandomMaxAttackEnhance.ToString()]);

            foreach (var target in targets)
            {
                executions.AddRange(TriggerHelper.ProcessEnhanceRandomAttack(duel, target, sourceId, minValue, maxValue));
            }

            return executions;
        }


        /// <summary>
        /// Each target slot passes its own probability roll. A slot that passes gives up its cosmic
        /// cube: the condition is removed, the drop is marked Consumed, and its shards are added to
        /// a running total.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> OccupyResourceByRatio(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters, PlayerNo pno)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var probability = int.Parse(parameters[ParamType.TargetProbability.ToString()]);
            var totalShardCount = 0;
            foreach (var target in targets)
            {
                // The roll comes before the cube check, so slots without a cube still use up a
                // random draw.
                var result = DuelCalculator.CalculateRandomByProbability(probability);

                if (!result)
                {
                    continue;
                }

                var slotEnum = target.SlotEnum.Value;
                var slot = duel.Battlefield.GetSlot(slotEnum);

                var cosmiccube = slot.GetSlotCondition<CosmicCubeCondition>();

                if (cosmiccube == null)
                {
                    continue;
                }

                var shardCount = cosmiccube.ShardCount;
                var conditionId = cosmiccube.ConditionId;


                executions.Add(new EvtaRel.Duel.Execution.RemoveSlotCondition(slotEnum, conditionId));
                executions.Add(
                    new EvtaRel.Duel.Execution.DropCosmicCube(slotEnum, shardCount,
                        EvtaRel.Duel.Execution.DropCosmicCube.CubeState.Consumed));

                totalShardCount += shardCount;
            }

            // All shards are granted in one resource gain at the end. Example: two taken cubes
            // with 2 and 3 shards add 5.
            if (totalShardCount > 0)
            {
                executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, pno, totalShardCount, sourceId));
            }

            return executions;
        }

        /// <summary>
        /// Flat variant: the amount comes from the Damage key, and trigger.Action picks which stat
        /// the source gains.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> AbsorbHpAndTranslate(Duel duel, TriggerData trigger, Dictionary<string, string> parameters, List<TargetInfo> targets, int sourceId)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var absorbBase = int.Parse(parameters[ParamType.Damage.ToString()]);

            executions.AddRange(AbsorbHpAndTranslate(duel, targets, sourceId, absorbBase, trigger.Action));

            return executions;
        }

        /// <summary>
        /// One roll is shared by every target, unlike RandomReduceAttackEach, which rolls again for
        /// each target.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> AbsorbRandomHpAndTranslate(Duel duel, List<TargetInfo> targets, int id, TriggerData trigger, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var minValue = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
            var maxValue = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
            var absorbBase = RANDOM.Next(minValue, maxValue + 1);

            executions.AddRange(AbsorbHpAndTranslate(duel, targets, id, absorbBase, trigger.Action));

            return executions;
        }

        /// <summary>
        /// ProcessAbsorbHp fills totalValue through ref with the total actually absorbed. That
        /// total becomes a condition on the source itself.
        /// </summary>
        private static List<EvtaRel.Duel.Execution.IExecution> AbsorbHpAndTranslate(Duel duel, List<TargetInfo> targets, int sourceId, int absorbValue,
            ActionType type)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var totalValue = 0;
            executions.AddRange(TriggerHelper.ProcessAbsorbHp(duel, targets, absorbValue, ref totalValue));

            var nextConditionId = duel.GetNextConditionId();
            executions.Add(new EvtaRel.Duel.Execution.RegisterConditionId(nextConditionId));
            // VenomAction and AbsorbRandomHp turn the total into HP, and BladeAction turns it into
            // attack. For any other type the list ends with the RegisterConditionId.
            if (type == ActionType.VenomAction ||
                type == ActionType.AbsorbRandomHp)
            {
                var condition = new HpEnhanceCondition(sourceId, nextConditionId, totalValue);
                executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, sourceId, condition));
            }
            else if (type == ActionType.BladeAction)
            {
                var condition = new AttackEnhanceCondition(sourceId, nextConditionId, null, totalValue);
                executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, sourceId, condition));
            }

            return executions;
        }

        /// <summary>
        /// Takes attack (Damage key) and HP (HpValue key) from the targets. The totals come back
        /// through ref and are added to the source at once.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> AbsorbAttackAndHp(Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var atkAbs = int.Parse(parameters[ParamType.Damage.ToString()]);
            var totalAtkValue = 0;
            var hpAbs = int.Parse(parameters[ParamType.HpValue.ToString()]);
            var totalHpValue = 0;

            executions.AddRange(TriggerHelper.ProcessAbsorbHpAndAttack(duel, targets, atkAbs, hpAbs, ref totalAtkValue, ref totalHpValue));

            // The source is located by its slot and wrapped as a TargetInfo, because the enhance
            // helper takes a target rather than a character id.
            var slot = duel.Battlefield.FindSlot(sourceId);
            var sourceTarget = new TargetInfo(slot);
            executions.AddRange(TriggerHelper.ProcessEnhanceAttackAndHp(duel, sourceTarget, totalAtkValue, totalHpValue));

            return executions;
        }

        /// <summary>
        /// targets[0] is the defender and every later entry is an attacker, so the list must not be
        /// empty or GetRange throws. Each attacker's combat is computed and then applied to
        /// copyDuel straight away. That way the next attacker fights the defender as earlier hits
        /// left it, while the real duel stays unchanged.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> ForcePincerAttack(Duel duel, List<TargetInfo> targets)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            var copyDuel = duel.Clone() as Duel;
            var perSlotResults = new List<CombatPerSlotCharacterResult>();
            var finishingExecution = new List<EvtaRel.Duel.Execution.IExecution>();
            var defenderId = targets[0].CharacterId.Value;
            var attackTarget = targets.GetRange(1, targets.Count - 1);
             var defender = duel.Battlefield.FindCharacter(defenderId);

            foreach (var t in attackTarget)
            {
                var attacker = t.CharacterId.Value;
                var perSlotResult = DuelCalculator.MoveCombatResult(copyDuel, attacker, defender.CardId, 0, true);
                perSlotResults.Add(perSlotResult);

                foreach (var e in perSlotResult.SlotExecutions)
                {
                    e.Execute(copyDuel);
                    finishingExecution.Add(e);
                }
            }

            // The defender's state after every hit, read from the copy.
            var finalDefender = copyDuel.Battlefield.FindCharacter(defenderId);

            // Attackers that no longer exist in the copy after combat get no engage result. The
            // others have theirs rebuilt using the defender's final HP.
            foreach (var t in attackTarget)
            {
                var attacker = copyDuel.Battlefield.FindCharacter(t.CharacterId.Value);
                if (attacker == null)
                {
                    continue;
                }

                var attackerResult = attacker.EngageResult;
                var enhanceResult = new CombatCharacterResult(attackerResult.CardID, attackerResult.CardName, attackerResult.SlotEnum, attackerResult.Damage, finalDefender.GetHp());

                finishingExecution.Add(new EvtaRel.Duel.Execution.SetCharacterEngageResult(t.CharacterId.Value, enhanceResult));
            }

            // Final order: one PincerAttack holding every per-slot result, then all slot
            // executions in the order they ran on the copy, then the rebuilt engage results.
            executions.Add(new EvtaRel.Duel.Execution.PincerAttack(perSlotResults));
            executions.AddRange(finishingExecution);

            return executions;
        }

        /// <summary>
        /// Sets each target's HP to 0. It also records an attacked result built from attackedType
        /// and id, passing int.MaxValue, and tags it with the player that controls id.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> KnockOut(Duel duel, List<TargetInfo> targets, int id, AttackedType attackedType)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var playerNo = duel.GetController(id);

            foreach (var target in targets)
            {
                executions.Add(new EvtaRel.Duel.Execution.SetCharacterHp(target.CharacterId.Value, 0, 0, false));
                executions.Add(new EvtaRel.Duel.Execution.SetCharacterAttackedResult(target.CharacterId.Value, new CharacterAttackedResult(attackedType, id, int.MaxValue, false), playerNo));
            }
            return executions;
        }

        /// <summary>
        /// For each target, takes the newest character card in the opponent's use history and
        /// recruits it as a token, with isLastowner set. Every target gets the same card. When the
        /// history is empty the target is skipped.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> RecruitOpponentLastUseCharacter(Duel duel, PlayerNo usePlayerNo, List<TargetInfo> targets)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();
            foreach (var t in targets)
            {
                var opponentPlayer = duel.GetPlayer(usePlayerNo.GetOppositePlayerNo());
                var history = opponentPlayer.UseCardRecords.GetList(new List<string> { UseCardEnum.CharacterCard.ToString() });
                if (history.Count <= 0)
                {
                    continue;
                }

                var lastUsedCharacterId = history[history.Count - 1];
                executions.AddRange(TriggerHelper.RecruitTokenCharacters(duel, usePlayerNo, t, lastUsedCharacterId, isLastowner: true));
            }
            return executions;
        }

        /// <summary>
        /// Acts only when the source has an attacker id, that attacker's controller differs from
        /// the source's, and the source still has HP above 0.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> UltronAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int sourceId, PlayerNo pno)
        {
            var executions =  new List<EvtaRel.Duel.Execution.IExecution>();

            var self = duel.Battlefield.FindCharacter(sourceId);
            var attackerId = self.AttackedResult.AttackerId;
            if (attackerId.HasValue)
            {
                var attackerPlayer = duel.GetController(attackerId.Value);
                if (attackerPlayer != self.Controller)
                {
                    var cardId = parameters[ParamType.TokenName.ToString()];
                    var baseAttack = self.GetAttack();
                    var baseHp = self.GetHp();

                    if (baseHp > 0)
                    {
                        // The recruit executions run on a clone at once, so the new token can be
                        // read from its slot and its stats compared.
                        var loopDuel = duel.Clone() as Duel;
                        foreach (var target in targets)
                        {
                            var tmpExecutions = TriggerHelper.RecruitTokenCharacters(loopDuel, pno, target, cardId, level: self.Level);
                            foreach (var execution in tmpExecutions)
                            {
                                execution.Execute(loopDuel);
                            }

                            executions.AddRange(tmpExecutions);

                            var createdCharacter = loopDuel.Battlefield.GetSlot(target.SlotEnum.Value).GetCharacter();
                            // Enhances the token by the gap to the source's stats so that the two
                            // match. Example: source 5/7 and token 2/3 give +3 attack and +4 HP.
                            var enhanceAttack = baseAttack - createdCharacter.GetAttack();
                            var enhanceHp = baseHp - createdCharacter.GetHp();

                            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(loopDuel, createdCharacter.CardId, enhanceAttack));
                            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(loopDuel, createdCharacter.CardId, enhanceHp));

                            executions.Add(new EvtaRel.Duel.Execution.EnhanceAttackAndHpExecution(createdCharacter.CardId, enhanceAttack, enhanceHp));

                        }
                    }
                }
            }

            return executions;
        }

        /// <summary>
        /// Stores the engaged enemy's current attack as the stack value of the source's
        /// DamageSaveCondition, but only when that enemy belongs to another controller. The source
        /// must hold that condition.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> MordoDamageSaveAction(Duel duel, int sourceId)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();

            var self = duel.Battlefield.FindCharacter(sourceId);
            var enemy = duel.Battlefield.FindCharacter(self.EngageResult.CardID);

            var damage = enemy.GetAttack();

            if (enemy.Controller != self.Controller)
            {
                var condition = self.GetCondition<DamageSaveCondition>();
                executions.Add(new EvtaRel.Duel.Execution.SetStackConditionValue(sourceId, condition.ConditionId, damage));
            }

            return executions;
        }

        /// <summary>
        /// Does nothing if the source has the Moved flag.
        /// </summary>
        public static List<EvtaRel.Duel.Execution.IExecution> MordoAction(Duel duel, List<TargetInfo> targets, int sourceId)
        {
            var executions = new List<EvtaRel.Duel.Execution.IExecution>();


            var self = duel.Battlefield.FindCharacter(sourceId);
            if (self.HasFlag(CharacterFlag.Moved))
            {
                return executions;
            }

            var condition = self.GetCondition<DamageSaveCondition>();
            var damage = condition.StackCount;

            // Deals the stored amount to all targets, then queues a reset of the stack value to 0
            // after the damage.
            if (damage > 0)
            {
                executions.AddRange(TriggerHelper.ProcessDamage(duel, sourceId, targets, damage));
                executions.Add(new EvtaRel.Duel.Execution.SetStackConditionValue(sourceId, condition.ConditionId, 0));
            }

            return executions;

        }
    }
}
