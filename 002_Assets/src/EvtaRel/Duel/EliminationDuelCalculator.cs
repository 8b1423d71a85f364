/*
 * Simulates one combat round in the elimination mode and returns the executions that replay it.
 * CreateCombatExecutions works on a clone of the duel. For each occupied slot, in shuffled order,
 * AttackTarget picks the nearest occupied slot in the opposing front lane and CreateCombat builds
 * the clash. Every execution runs on the clone at once, so later attackers see damage and removals
 * from earlier ones. When a side has no characters left, CreateBattlelineAttack lets the other
 * side strike the leader directly, and the gravity helpers and FindNearestBackup are separate
 * lookups on lane occupancy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    static class EliminationDuelCalculator
    {
        /// <summary>
        /// Returns an empty list when the duel has already ended; otherwise every execution built
        /// here is applied to the clone, not to the passed duel.
        /// </summary>
        public static List<IExecution> CreateCombatExecutions(Duel duel)
        {
            var executions = new List<IExecution>();
            if (duel.IsDuelEnd)
            {
                return executions;
            }

            // The clone absorbs each execution as it is built, so a failed cast to Duel is treated
            // as fatal rather than continuing without a working copy.
            var cloned = duel.Clone() as Duel;
            if (cloned == null)
            {
                throw new Exception("Duel Clone Failure");
            }

            // Slot order comes from the original board, but occupancy is read from the clone, so a
            // character removed earlier in this round is skipped by the null check below.
            var slots = duel.Battlefield.GetShuffledSlotEnumList();
            foreach (var slot in slots)
            {
                var atkCharacter = cloned.Battlefield.GetSlot(slot).GetCharacter();
                if (atkCharacter == null)
                    continue;

                // Null means the target lane is empty or no occupied slot was met within the
                // search limit, so this character does not attack.
                var allyTargetPoint = AttackTarget(cloned, slot);

                //攻撃対象がいる場合
                if (allyTargetPoint != null)
                {
                    var atk = cloned.Battlefield.GetSlot(slot).GetCharacter();
                    var def = cloned.Battlefield.GetSlot(allyTargetPoint.Value).GetCharacter();

                    var executionList = executions;
                    var cExecutions = CreateCombat(cloned, atk, def);

                    EliminationCombatCharacter attackerCharacter = null;
                    // CreateCombat puts the EliminationCombatCharacter first; it is remembered so
                    // its flag can be changed if the defender dies. Each execution is run
                    // immediately, so the HP check below reads the post-combat value.
                    foreach (var exe in cExecutions)
                    {
                        if (exe is EliminationCombatCharacter)
                        {
                            attackerCharacter = exe as EliminationCombatCharacter;
                        }
                        executionList.Add(exe);
                        exe.Execute(cloned);
                    }

                    // A defender at zero HP or below is removed through the shared removal path
                    // with AttackedType.Battle, and its removal executions follow the combat in
                    // the returned list.
                    if (def.GetHp() <= 0)
                    {
                        // The combat execution is already in the list, so clearing
                        // OverrideDuration here changes the entry that will be replayed.
                        if (attackerCharacter != null)
                            attackerCharacter.OverrideDuration = false;

                        //撃破(消滅)
                        var removeExecutions =
                            DuelCalculator.CreateRemoveCharacterExecutions(cloned, def, def.Owner, AttackedType.Battle);

                        foreach (var exe in removeExecutions)
                        {
                            executionList.Add(exe);
                            exe.Execute(cloned);
                        }
                    }
                }
            }

            //守っているキャラがいなくなった場合にバトルラインに攻撃が通る
            if (cloned.Battlefield.GetCharacterSlots(cloned.MyPlayerNo).Count == 0)
            {
                // If the local player's side is empty after the round, the opponent strikes the
                // local leader.
                executions.AddRange(CreateBattlelineAttack(cloned,cloned.MyPlayerNo.GetOppositePlayerNo()));
            }

            // Checked independently of the branch above, so when both sides are empty two
            // battleline attacks are appended, the opponent's first.
            if ( cloned.Battlefield.GetCharacterSlots(cloned.MyPlayerNo.GetOppositePlayerNo()).Count == 0)
            {
                executions.AddRange(CreateBattlelineAttack(cloned, cloned.MyPlayerNo));
            }
            return executions;
        }

        /// <summary>
        /// Every remaining character of attackerPlayer strikes the opposing leader once, in random
        /// order. Each strike produces a SetLeaderHp execution built from its attack value and runs
        /// it on the duel immediately. One AllOutAttack carrying all per-slot results and attacker
        /// names is appended after them, so it always comes last.
        /// </summary>
        private static List<IExecution> CreateBattlelineAttack(Duel duel, PlayerNo attackerPlayer)
        {
            var executions = new List<IExecution>();
            var defanderPlayer = attackerPlayer.GetOppositePlayerNo();

            List<String>                  attackerName                  = new List<string>();
            List<CombatPerSlotLeaderResult> combatPerSlotLeaderResultList = new List<CombatPerSlotLeaderResult>();

            var characterSlots = duel.Battlefield.GetCharacterSlots(attackerPlayer);
            //ゲーム内では攻撃判定時のキャラクターには並び順にランダム性を与える
            characterSlots = characterSlots.OrderBy(x => RandomEx.Random.Next()).ToList();
            
            //たたきつける
            foreach (var attackerSlot in characterSlots)
            {
                var attacker = attackerSlot.GetCharacter();
                attackerName.Add(attacker.Name);

                // The leader result carries the attacker's attack value, while the character
                // result wraps the attacker's own slot and current HP.
                var attackLeaderResult  = new CombatLeaderResult(attacker.GetAttack(),0);
                var defenceDuelDamage   = new DuelCalculatedDamage(attacker.GetHp());
                var defenceCharacterResult = new CombatCharacterResult(attackerSlot, defenceDuelDamage);

                var attackExecutions    = new List<IExecution>();
                attackExecutions.Add(new SetLeaderHp(defanderPlayer, 0, attacker.GetAttack(), false, false));

                var combatPerSlotLeaderResult = new CombatPerSlotLeaderResult(attackerPlayer,defanderPlayer, defenceCharacterResult, attackLeaderResult, attackExecutions);

                combatPerSlotLeaderResultList.Add(combatPerSlotLeaderResult);

                //ダメージ計算
                foreach ( var exe in combatPerSlotLeaderResult.SlotExecutions )
                {
                    // Run against the passed duel, which is the clone from CreateCombatExecutions,
                    // so any change it makes is in place before the next attacker is processed.
                    exe.Execute(duel);
                    executions.Add(exe);
                }
            }

            executions.Add(new AllOutAttack(attackerPlayer, combatPerSlotLeaderResultList, attackerName, true, false, true, false, false, false));
            return executions;
        }

        /// <summary>
        /// バックアップ待機時、相手の主人公に攻撃された場合に参照
        /// </summary>
        public static SlotEnum? FindNearestBackup(Duel duel, SlotEnum slotEnum)
        {
            var line = EliminationSlotHelper.GetEliminationLine(slotEnum);
            var lane = EliminationSlotHelper.GetEliminationLane(slotEnum) != 1 ? 3 : 0;

            var slots = duel.Battlefield.GetEliminationLaneCharacterSlots(lane);
            if (slots.Count == 0) return null;

            var slotEnums = slots.Select(slot => slot.SlotEnum).ToList();
            slotEnums.Sort(new SlotEnumComparer(line));
            return slotEnums[0];
        }

        /// <summary>
        /// Builds one combat from the two characters' card ids. The EliminationCombatCharacter
        /// wrapper goes first and the combat's own slot executions follow, which is the order
        /// CreateCombatExecutions relies on to find it.
        /// </summary>
        private static List<IExecution> CreateCombat(Duel duel, Character from, Character to)
        {
            var executions = new List<IExecution>();
            var combat     = DuelCalculator.MoveCombatResult(duel, from.CardId, to.CardId, 0, true);
            executions.Add(new EliminationCombatCharacter(combat));
            executions.AddRange(combat.SlotExecutions);
            return executions;
        }

        /// <summary>
        /// Attackers in lanes above 1 target EliminationMyFrontLane and the rest target
        /// EliminationOpponentFrontLane. The search starts on the attacker's own line and steps one
        /// line at a time, to higher line numbers when the attacker sits below EliminationRow / 2
        /// and to lower ones otherwise, returning the first occupied slot it meets.
        /// </summary>
        private static SlotEnum? AttackTarget(Duel duel, SlotEnum slotEnum)
        {
            var line = EliminationSlotHelper.GetEliminationLine(slotEnum);
            var lane = EliminationSlotHelper.GetEliminationLane(slotEnum) > 1
                ? Battlefield.EliminationMyFrontLane
                : Battlefield.EliminationOpponentFrontLane;
            var isUpper = line < Battlefield.EliminationRow / 2;

            var target = EliminationSlotHelper.GetEliminationSlotEnum(line, lane);

            var slots = duel.Battlefield.GetEliminationLaneCharacterSlots(lane);
            if (slots.Count == 0) return null;

            var point = slots.Select(slot => slot.SlotEnum).ToList();

            var count = 0;
            while (!point.Contains(target))
            {
                line += isUpper ? 1 : -1;
                target = EliminationSlotHelper.GetEliminationSlotEnum(line, lane);
                count++;

                // Stops after 100 steps, so a walk that never meets an occupied slot ends with no
                // target instead of looping forever.
                if (count > 100)
                {
                    return null;
                }
            }

            return target;
        }

        /// <summary>
        /// 与えられたレーンのスロットにあるキャラクターたちに起きている重力値を計算する
        /// 戻り値はキャラクター列の重力値の合計
        /// </summary>
        public static int CalculateMinimumPossibleGravity(Duel duel, int lane)
        {
            int result = 0;

            var slots = duel.Battlefield.GetEliminationLaneCharacterSlots(lane);

            // Depends only on how many slots are occupied, not which: the first two count -2 each,
            // the next two -1 each, and any further 0. Example: three characters give -2 -2 -1 =
            // -5.
            for ( int i = 0; i < slots.Count; i++ )
            {
                if (i < 2)
                {
                    result += -2;
                }
                else if ( i < 4 )
                {
                    result += -1;
                }
            }

            return result;
        }

        /// <summary>
        /// 現在の重力
        /// </summary>
        public static int CalculateCurrentGravity(Duel duel, int lane)
        {
            // Sums the per-line value of each occupied slot, so unlike the minimum it depends on
            // where the characters stand.
            var slots = duel.Battlefield.GetEliminationLaneCharacterSlots(lane);
            return slots.Sum(slot => GetSlotGravity(slot.SlotEnum));
        }

        /// <summary>
        /// Lines mirror around the board's middle: the two edge lines give 0, the next lines inward
        /// give -1 and the next give -2. Any other line throws IndexOutOfRangeException.
        /// </summary>
        private static int GetSlotGravity(SlotEnum slotEnum)
        {
            var line = EliminationSlotHelper.GetEliminationLine(slotEnum);
            if (line == 0 || line == Battlefield.EliminationRow - 1) return 0;
            if (line == 1 || line == Battlefield.EliminationRow - 2) return -1;
            if (line == 2 || line == Battlefield.EliminationRow - 3) return -2;
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Orders slots by how far their line is from pivotLine, nearest first; flip reverses the
        /// whole order.
        /// </summary>
        private class SlotEnumComparer : IComparer<SlotEnum>
        {
            private readonly int pivotLine;
            private readonly bool flip;

            public SlotEnumComparer(int pivotLine, bool flip = false)
            {
                this.pivotLine = pivotLine;
                this.flip = flip;
            }

            public int Compare(SlotEnum slotEnum1, SlotEnum slotEnum2)
            {
                var line1 = EliminationSlotHelper.GetEliminationLine(slotEnum1);
                var line2 = EliminationSlotHelper.GetEliminationLine(slotEnum2);
                var range1 = Math.Abs(pivotLine - line1);
                var range2 = Math.Abs(pivotLine - line2);
                if (range1 < range2) return -1 * (!flip ? 1 : -1);
                if (range1 > range2) return 1 * (!flip ? 1 : -1);
                // On equal distance, a pivot in the upper half puts the smaller line first and a
                // pivot in the lower half puts the larger line first, so ties go toward the board
                // edge nearest the pivot.
                if (pivotLine < Battlefield.EliminationRow / 2)
                {
                    return (line1 >= line2 ? 1 : -1) * (!flip ? 1 : -1);
                }

                return (line1 >= line2 ? -1 : 1) * (!flip ? 1 : -1);
            }
        }
    }
}
