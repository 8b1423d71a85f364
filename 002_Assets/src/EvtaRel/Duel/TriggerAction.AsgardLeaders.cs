/*
 * Builds the ordered lists of IExecution steps for several leader skills and named trigger
 * effects, and returns them for the caller to apply. Numeric settings come from the string
 * dictionary keyed by ParamType names and are parsed with int.Parse, so a missing key or
 * non-numeric value throws. StarLord and Loki first check the cost stored under the player's
 * RecentUsedCardCost flag through GetRecentUsedCardCost. Several skills hand their work to other
 * TriggerAction members such as BlackWidowLeaderSkill, RandomDamageEach, RemoveHandCardsAndDraw
 * and Condition.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public static partial class TriggerAction
    {
        /// <summary>
        /// One Random instance held statically and shared by every caller of this partial class.
        /// </summary>
        private static readonly Random RANDOM = new System.Random();

        /// <summary>
        /// Damages the target built from playerNo alone, then runs the card exchange on the
        /// caller's targets, and finally appends that damage target to the caller's list.
        /// </summary>
        public static List<IExecution> RedSkullLeaderSkill(
            Duel duel,
            PlayerNo playerNo, 
            List<TargetInfo> targets,
            int leaderId,
            Dictionary<string, string> parameters)
        {
            var executionList = new List<IExecution>();

            // ダメージ量
            var damage = int.Parse(parameters[ParamType.Damage.ToString()]);

            // 到達値算出と結果反映
            TargetInfo target = new TargetInfo(playerNo);
            // The damage target is wrapped in its own one-item list, so ProcessDecreaseHp never
            // sees the incoming targets.
            executionList.AddRange(TriggerHelper.ProcessDecreaseHp(duel, new List<TargetInfo> {target}, damage));

            // カード交換
            executionList.AddRange(RandomRecruitFromSelectedCollectionTeam(duel, playerNo, targets, leaderId, parameters));
            // This append comes after the recruit call, so the exchange sees only the original
            // targets while the caller's list ends up also holding the damaged target.
            targets.Add(target);
            return executionList;
        }

        
        public static List<IExecution> DoctorStrangeLeaderSkill(
            Duel duel,
            int leaderId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            // リーダスキル適応
            var executionList = new List<IExecution>();

            // Duration is the turn count passed to every ShieldCondition.
            var turn = int.Parse(parameters[ParamType.Duration.ToString()]);

            foreach (var target in targets)
            {
                // シールド付与
                var conditionId = duel.GetNextConditionId();
                // RegisterConditionId is queued before the set-condition steps, so the fresh id is
                // registered ahead of the condition that uses it.
                executionList.Add(new RegisterConditionId(conditionId));
                var condition = new ShieldCondition(leaderId, conditionId, turn: turn);

                executionList.AddRange(ConditionFactory.CreateSetConditionExecution(
                    duel, target.CharacterId.Value, condition));
            }
            return executionList;
        }

        public static List<IExecution> CaptainMarvelLeaderSkill(
            Duel duel, 
            PlayerNo playerNo, 
            int leaderId, 
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            // リーダスキル適応
            var executionList = new List<IExecution>();

            // 攻撃力上昇値
            var status = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            // Each target gets its own condition id, so two targets never share one
            // AttackEnhanceCondition.
            foreach (var target  in targets)
            {
                // ステータス変化を付与
                var conditionId = duel.GetNextConditionId();
                executionList.Add(new RegisterConditionId(conditionId));
                var condition = new AttackEnhanceCondition(leaderId, conditionId, null, status, false);
                executionList.AddRange(ConditionFactory.CreateSetConditionExecution(
                    duel, target.CharacterId.Value, condition));
            }
            
            return executionList;
        }

        public static List<IExecution> ThorOdinsonLeaderSkill(
            Duel duel, 
            PlayerNo playerNo, 
            int leaderId, 
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            // リーダスキル適応
            var executionList = new List<IExecution>();
            // The whole skill is RandomDamageEach over the given targets.
            executionList.AddRange(RandomDamageEach(duel, parameters, targets, leaderId));

            return executionList;
        }

        public static List<IExecution> StarLordLeaderSkill(
            Duel duel, 
            PlayerNo playerNo, 
            int leaderId, 
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executionList = new List<IExecution>();
            var player = duel.GetPlayer(playerNo);

            // 使用されたカードの対価を取得
            var cardCost = GetRecentUsedCardCost(player);

            // Count is the least card cost the skill needs.
            var count = int.Parse(parameters[ParamType.Count.ToString()]);

            // 対価を満たしていない場合は処理終了
            if (cardCost == null || count > cardCost) return executionList;

            // ブラックウィドウリーダスキルと同じ処理へ流す
            executionList.AddRange(BlackWidowLeaderSkill(
                duel, playerNo, leaderId, targets, parameters));

            return executionList;
        }

        public static List<IExecution> LokiLeaderSkill(
            Duel duel,
            PlayerNo playerNo,
            int leaderId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executionList = new List<IExecution>();
            var player = duel.GetPlayer(playerNo);
            
            // 使用されたカードの対価を取得
            var cardCost = GetRecentUsedCardCost(player);
            var count = int.Parse(parameters[ParamType.Count.ToString()]);
            
            // Same cost gate as StarLordLeaderSkill; when it passes, the targets' hands are
            // swapped for new draws.
            if (cardCost == null || count > cardCost) return executionList;
            
            // 手札を入れ替える
            executionList.AddRange(RemoveHandCardsAndDraw(duel, targets));
            
            return executionList;
        }

        /// <summary>
        /// Returns null when the flag is absent, otherwise the value of the first
        /// RecentUsedCardCost entry, or 0 if no entry matches.
        /// </summary>
        private static int? GetRecentUsedCardCost(Player player)
        {
            if (!player.HasFlag(PlayerFlag.RecentUsedCardCost))
            {
                return null;
            }

            int cost = 0;
            foreach (var flags in player.GetFlags())
            {
                if (flags.Key != PlayerFlag.RecentUsedCardCost) continue;
                // The break after the first match means cost is just that entry's value, not a sum
                // of several entries.
                cost += flags.Value;
                break;
            }

            return cost;
        }

        public static List<IExecution> TheEternalFlame(Duel duel, PlayerNo playerNo)
        {
            List<IExecution> executionList = new List<IExecution>();
            // LivingFlameExecution is queued before any Ymir condition removal steps.
            executionList.Add(new LivingFlameExecution());

            List<Slot> slots = duel.Battlefield.GetCharacterSlots(playerNo);

            foreach (Slot slot in slots)
            {
                Character character = slot.GetCharacter();
                List<Condition> conditions = character.GetConditionList();
                // The list is walked from the end, so indices stay valid if it shrinks during the
                // loop.
                for (int i = conditions.Count - 1; i >= 0; i--)
                {
                    if (conditions[i] is YmirLeaderSkillCondition condition)
                    {
                        // Only YmirLeaderSkillCondition instances are removed; other conditions on
                        // the character stay.
                        executionList.AddRange(condition.ProcessRemoveCondition(duel, character.CardId));
                    }
                }
            }

            return executionList;
        }

        public static List<IExecution> OdinForce()
        {
            List<IExecution> executionList = new List<IExecution>();
            // Returns just one OdinForceExecution and reads no duel state.
            executionList.Add(new OdinForceExecution());

            return executionList;
        }

        /// <summary>
        /// 彼は全てを見通していた
        /// </summary>
        public static List<IExecution> HeimdallsClairvoyance()
        {
            List<IExecution> executionList = new List<IExecution>();
            // Returns a single HeimdallsClairvoyanceExecution and nothing else.
            executionList.Add(new HeimdallsClairvoyanceExecution());

            return executionList;
        }

        /// <summary>
        /// 死の恐怖
        /// </summary>
        public static List<IExecution> FearOfDeath(Duel duel, List<TargetInfo> targets, int id)
        {
            List<IExecution> executionList = new List<IExecution>();
            // The FearOfDeathExecution step is queued before the per-target HP and result steps.
            executionList.Add(new FearOfDeathExecution());

            // Every attacked result is credited to the controller of the card with this id.
            PlayerNo attackerPlayerNo = duel.GetController(id);

            foreach (TargetInfo target in targets)
            {
                // Each target's HP is set to 0 whatever its current value.
                executionList.Add(new SetCharacterHp(target.CharacterId.Value, 0, -9999, true));
                // The result records int.MaxValue as the damage and LeaderSkill as the attack
                // type.
                executionList.Add(new SetCharacterAttackedResult(
                    target.CharacterId.Value,
                    new CharacterAttackedResult(AttackedType.LeaderSkill, id, int.MaxValue)
                    , attackerPlayerNo
                    ));
            }

            return executionList;
        }

        /// <summary>
        /// ヘラ
        /// </summary>
        public static List<IExecution> HelaLeaderSkill(
            Duel duel,
            PlayerNo playerNo,
            Leader leader,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            List<IExecution> executionList = new List<IExecution>();

            foreach (TargetInfo target in targets)
            {
                Player player = duel.GetPlayer(target.PlayerNo);
                // A target whose player is already at MaxHp adds no step.
                if (player.HP < player.MaxHp)
                {
                    // Casts the given leader to HelaLeader, so any other leader type throws here.
                    int healPoint = ((HelaLeader)leader).HealPoint;
                    // Heal is capped at the missing HP: MaxHp 30, HP 25, HealPoint 10 gives
                    // min(10, 5) = 5 and a resultHp of 30.
                    healPoint = System.Math.Min(healPoint, player.MaxHp - player.HP);

                    int resultHp = player.HP + healPoint;
                    // The amount comes from the target's player, but the SetLeaderHp step is
                    // written for playerNo.
                    executionList.Add(new SetLeaderHp(playerNo, resultHp, healPoint, true, false));
                }
            }

            return executionList;
        }

        /// <summary>
        /// ユミル
        /// </summary>
        public static List<IExecution> YmirLeaderSkill(
            Duel duel,
            PlayerNo playerNo,
            int leaderId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            List<IExecution> executionList = new List<IExecution>();

            // The whole skill comes from the shared Condition helper, using leaderId as the
            // source.
            executionList.AddRange(Condition(duel, targets, leaderId, parameters));

            return executionList;
        }
    }
}
