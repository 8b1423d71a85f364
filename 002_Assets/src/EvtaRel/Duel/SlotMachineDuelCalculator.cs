/*
 * Builds execution lists for a slot machine duel: recruiting cards from each player's card wheel
 * onto that player's slots, resolving the attack phase, and checking event cards in hand. Player1
 * owns Slot4 to Slot6 and Player2 owns Slot1 to Slot3. Combat lanes pair Slot4/Slot1, Slot5/Slot2
 * and Slot6/Slot3. The attack-phase builders clone the Duel and run each execution against that
 * clone as soon as it is built, so each later step is computed from the state the earlier ones
 * leave. One static Random drives both wheel stops and slot choice.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Linq;
using Melvezo.Core;

namespace EvtaRel.Duel
{
    static class SlotMachineDuelCalculator
    {

        //---------------------
        // Recruit From SlotMachine
        //---------------------

        public static bool CheckRecruitAble(Duel duel, PlayerNo playerNo)
        {
            // Recruiting needs a duel that has not ended, at least one empty slot on this player's
            // side and a non-empty card wheel. Both lookups run even after the duel has ended.
            bool hasEmptySlots = HasEmptySlots(duel, playerNo);
            bool hasCardWheelCard = HasCardWheelCard(duel, playerNo);
            return !duel.IsDuelEnd && hasEmptySlots && hasCardWheelCard;
        }

        /// <summary>
        /// Empty slots above Slot6 are dropped first, then the player's side is checked. Any player
        /// value other than Player1 takes the Slot1 to Slot3 branch.
        /// </summary>
        private static bool HasEmptySlots(Duel duel, PlayerNo playerNo)
        {
            List<Slot> emptySlotList = duel.Battlefield.GetEmptySlots();
            List<Slot> emptySlotList2 = emptySlotList.Where(slot => slot.SlotEnum <= SlotEnum.Slot6).ToList();

            if (playerNo == PlayerNo.Player1)
            {
                var emptySlotList3 = emptySlotList2.Where(slot => slot.SlotEnum >= SlotEnum.Slot4).ToList();
                return emptySlotList3.Any();
            }
            else
            {
                var emptySlotList3 = emptySlotList2.Where(slot => slot.SlotEnum <= SlotEnum.Slot3).ToList();
                return emptySlotList3.Any();
            }
        }

        private static bool HasCardWheelCard(Duel duel, PlayerNo playerNo)
        {
            // Card wheels live on SlotMachineDuel, so the duel is cast to that type before the
            // wheel is read.
            SlotMachineDuel slotMachineDuel = duel as SlotMachineDuel;
            CardWheel cardWheel = slotMachineDuel.GetCardWheel(playerNo);
            return cardWheel.Count != 0;
        }

        public static List<IExecution> CreateRecruitFromSlotMachineExecutions(SlotMachineDuel duel)
        {
            List<IExecution> executionList = new List<IExecution>();

            // Player1's picks go in the lower list and Player2's in the upper one, both inside a
            // single SelectCardFromSlotMachine execution. Each call spins its own wheel stop.
            List<SelectedCardInfo> slotCardInfoLower = CreateSelectCardInfo(duel, PlayerNo.Player1);
            List<SelectedCardInfo> slotCardInfoUpper = CreateSelectCardInfo(duel, PlayerNo.Player2);
            executionList.Add(new SelectCardFromSlotMachine(slotCardInfoLower, slotCardInfoUpper));

            return executionList;
        }

        /// <summary>
        /// RuleTypeA uses the rule A pairing, while RuleTypeC and any other rule value use the rule
        /// C pairing.
        /// </summary>
        private static List<KeyValuePair<SlotEnum, int>> CreateRecruitInfo(SlotMachineDuel duel, PlayerNo playerNo)
        {
            switch (duel.BattleConfig.SlotMachineRuleType)
            {
                case SlotMachineDuel.RuleType.RuleTypeA:
                    return CreateRecruitInfoRuleA(duel, playerNo);

                case SlotMachineDuel.RuleType.RuleTypeC:
                    return CreateRecruitInfoRuleC(duel, playerNo);

                default:
                    return CreateRecruitInfoRuleC(duel, playerNo);
            }
        }

        /// <summary>
        /// Pairs cards in wheel-pick order with free slots in ascending order until either list
        /// runs out, with no trimming. For example, picks [left, stop, right] with Slot4 and Slot6
        /// free give (Slot4, left) and (Slot6, stop).
        /// </summary>
        private static List<KeyValuePair<SlotEnum, int>> CreateRecruitInfoRuleA(SlotMachineDuel duel, PlayerNo playerNo)
        {
            List<int> cardList = SelectCards(duel, playerNo);
            List<SlotEnum> candidateSlotList = GetCandidateSlots(duel, playerNo);

            List<KeyValuePair<SlotEnum, int>> recruitInfo = new List<KeyValuePair<SlotEnum, int>>();
            while (cardList.Count > 0 && candidateSlotList.Count > 0)
            {
                var slotCardPair = new KeyValuePair<SlotEnum, int>(candidateSlotList[0], cardList[0]);
                recruitInfo.Add(slotCardPair);
                candidateSlotList.RemoveAt(0);
                cardList.RemoveAt(0);
            }

            return recruitInfo;
        }

        /// <summary>
        /// Same inputs as rule A, but the picks are trimmed first and each remaining card gets a
        /// random free slot instead of the lowest one.
        /// </summary>
        private static List<KeyValuePair<SlotEnum, int>> CreateRecruitInfoRuleC(SlotMachineDuel duel, PlayerNo playerNo)
        {
            List<int> cardList = SelectCards(duel, playerNo);
            List<SlotEnum> candidateSlotList = GetCandidateSlots(duel, playerNo);

            //追加抽選分ぶん、カードを削る
            int maxCardCount = duel.Turn == 1 && duel.TurnSide == PlayerNo.Player1 ? 2 : 1;
            // On turn 1 with Player1 to move, two cards are kept; otherwise one is kept. Cards are
            // removed from the front, so picks [left, stop, right] become [stop, right] or just
            // [right].
            while (cardList.Count > maxCardCount)
            {
                cardList.RemoveAt(0);
            }

            //抽選結果を作る
            List<KeyValuePair<SlotEnum, int>> recruitInfo = new List<KeyValuePair<SlotEnum, int>>();
            while (cardList.Count > 0 && candidateSlotList.Count > 0)
            {
                // The chosen slot is removed from the candidates so no two cards share a slot.
                // Cards left when the slots run out are not placed.
                int randomSlotIndex = random.Next(0, candidateSlotList.Count);

                var slotCardPair = new KeyValuePair<SlotEnum, int>(candidateSlotList[randomSlotIndex], cardList[0]);
                recruitInfo.Add(slotCardPair);
                candidateSlotList.RemoveAt(randomSlotIndex);
                cardList.RemoveAt(0);
            }

            return recruitInfo;
        }

        /// <summary>
        /// Produces the recruit picks that are actually used. Each kept card is resolved by id to
        /// its card data. Character cards get a distinct random free slot on the player's side, and
        /// other card types are listed with a null slot whether or not any slot is free.
        /// </summary>
        private static List<SelectedCardInfo> CreateSelectCardInfo(SlotMachineDuel duel, PlayerNo playerNo)
        {
            List<int> cardList = SelectCards(duel, playerNo);
            List<SlotEnum> candidateSlotList = GetCandidateSlots(duel, playerNo);

            //追加抽選分ぶん、カードを削る
            int maxCardCount = duel.Turn == 1 && duel.TurnSide == PlayerNo.Player1 ? 2 : 1;
            // Trimming works as in rule C: turn 1 with Player1 to move keeps the last two picks,
            // otherwise only the last one.
            while (cardList.Count > maxCardCount)
            {
                cardList.RemoveAt(0);
            }

            //抽選結果を作る
            List<SelectedCardInfo> selectedCardInfoList = new List<SelectedCardInfo>();

            foreach (int cardId in cardList)
            {
                CardDesc cardDesc = duel.FindCardDesc(cardId);
                CardData cardData = duel.CardFactory.GetCardData(cardDesc);
                bool isCharacter = cardData.cardType.IsCharacterCard();

                if (isCharacter)
                {
                    if (candidateSlotList.Count > 0)
                    {
                        int randomSlotIndex = random.Next(0, candidateSlotList.Count);
                        var selectedSlot = candidateSlotList[randomSlotIndex];
                        selectedCardInfoList.Add(new SelectedCardInfo(selectedSlot, cardId));
                        candidateSlotList.RemoveAt(randomSlotIndex);
                    }
                    else
                    {
                        //空きがなければ盤面に出さない
                    }
                }
                else
                {
                    selectedCardInfoList.Add(new SelectedCardInfo(null, cardId));
                }
            }

            return selectedCardInfoList;
        }

        /// <summary>
        /// Spins the wheel by drawing a random stop index over the wheel's card list, then finds
        /// the nearest occupied positions to its left and right with wrap-around. Returns card ids
        /// in left, stop, right order with repeated indices dropped, or an empty list when the
        /// wheel is empty.
        /// </summary>
        private static List<int> SelectCards(SlotMachineDuel duel, PlayerNo playerNo)
        {
            CardWheel cardWheel = duel.GetCardWheel(playerNo);

            List<int> selectedCardList = new List<int>();

            var cardDescList = cardWheel.GetCardList().Clone();
            int? stoppedIndex = null;

            if (cardDescList.Count > 0)
            {
                int randomSlotIndex = random.Next(0, cardDescList.Count);
                stoppedIndex = randomSlotIndex;
            }

            if (stoppedIndex == null)
            {
                return selectedCardList;
            }

            // Steps one position at a time in the given direction, wrapping at both ends, and
            // returns the first index whose card id still resolves to a CardDesc. After a full lap
            // it checks startIndex itself, and it returns null only if nothing resolves.
            Func<int, bool, int?> NextCard = (int startIndex, bool isLeft) =>
            {
                int nextOffset = isLeft ? -1 : 1;
                int index = startIndex;
                do
                {
                    index += nextOffset;
                    // 配列の外になったら配列の最後や最初に戻る
                    if (index < 0)
                        index = cardWheel.Count - 1;
                    if (index >= cardWheel.Count)
                        index = 0;

                    // カードの情報を取る
                    int cardId = cardWheel[index];
                    CardDesc cardDesc = duel.FindCardDesc(cardId);
                    if (cardDesc != null) { 
                        // カードがあるのでこのインデックスを返す
                        return index;
                    }
                } while (index != startIndex);  //　戻ってきたら終わり。
                return null;
            };


            //リストの左と右から存在するカードのインデックスを探す
            int? leftIndex = NextCard(stoppedIndex.Value, true);
            int? rightIndex = NextCard(stoppedIndex.Value, false);

            // 左の隣のカードのインデックス、ストップしている盤面からのカードのインデックス、
            // 右の隣のカードのインデックスを追加
            List<int> indexList = new List<int>();
            // Null results and indices already in the list are skipped, so when both searches land
            // on the same position that card appears only once.
            System.Action<int?> addIndexList = targetIndex => {
                if (targetIndex.HasValue && !indexList.Contains(targetIndex.Value))
                {
                    indexList.Add(targetIndex.Value);
                }
            };
            // Example: with 5 entries all present and stop 0, left wraps to 4 and right is 1,
            // giving [4, 0, 1]. With 2 entries and stop 0, both searches find 1, giving [1, 0].
            addIndexList(leftIndex);
            // The stop index is added as drawn, without the CardDesc check that the neighbours go
            // through.
            addIndexList(stoppedIndex);
            addIndexList(rightIndex);

            // インデックスに対応したカードをリストに追加
            foreach (var index in indexList)
            {
                selectedCardList.Add(cardWheel[index]);
            }

            return selectedCardList;
        }

        /// <summary>
        /// Starts from the player's three slots and removes any slot holding a character, leaving
        /// the rest in ascending order. A player value other than the two listed leaves the list
        /// empty.
        /// </summary>
        private static List<SlotEnum> GetCandidateSlots(Duel duel, PlayerNo playerNo)
        {
            List<SlotEnum> candidateSlots = new List<SlotEnum>();
            switch (playerNo)
            {
                case PlayerNo.Player1:
                    candidateSlots = new List<SlotEnum> { SlotEnum.Slot4, SlotEnum.Slot5, SlotEnum.Slot6 };
                    break;
                case PlayerNo.Player2:
                    candidateSlots = new List<SlotEnum> { SlotEnum.Slot1, SlotEnum.Slot2, SlotEnum.Slot3 };
                    break;
            }

            //候補からキャラクターが存在するスロットを取り除く
            for (int i = candidateSlots.Count - 1; i >= 0; i--)
            {
                var slot = duel.Battlefield.GetSlot(candidateSlots[i]);
                if (slot.GetCharacter() != null)
                {
                    candidateSlots.RemoveAt(i);
                }
            }

            return candidateSlots;
        }


        //---------------------
        // Attack Phase
        //---------------------

        public static List<IExecution> CreateAttackPhaseExecutions(Duel duel)
        {
            List<IExecution> executionList = new List<IExecution>();

            // A side can still fight if its wheel holds cards or it has a character on the board.
            bool player1Attackable = HasCardWheelCard(duel, PlayerNo.Player1) || HasCharacters(duel, PlayerNo.Player1);
            bool player2Attackable = HasCardWheelCard(duel, PlayerNo.Player2) || HasCharacters(duel, PlayerNo.Player2);

            //両者とも攻撃できる
            if (player1Attackable && player2Attackable)
            {
                // Every step below runs on this clone right after it is built, so knockout removal
                // sees the combat damage and each synergy pass sees the one before it.
                Duel tmpDuel = duel.Clone() as Duel;

                //全力殴り
                List<IExecution> firstCombatExecutionList = CreateFirstCombatExecutions(tmpDuel);
                executionList.AddRange(firstCombatExecutionList);
                foreach (var execution in firstCombatExecutionList)
                {
                    execution.Execute(tmpDuel);
                }

                //リーダーのHPに影響があるならキャラクターを削除
                List<IExecution> removeCharacterExecutionList = RemoveKnockOutedCharacters(tmpDuel);
                executionList.AddRange(removeCharacterExecutionList);
                foreach (var execution in removeCharacterExecutionList)
                {
                    execution.Execute(tmpDuel);
                }

                //シナジーを確認、残って入れば適用
                while (true)
                {
                    // Each pass is applied before the next is requested; the loop ends only when a
                    // pass returns no executions.
                    List<IExecution> synergyExecutionList = TriggerProcessor.ProcessSynergyChange(tmpDuel);
                    if (synergyExecutionList.Count <= 0)
                    {
                        break;
                    }
                    executionList.AddRange(synergyExecutionList);
                    foreach (var execution in synergyExecutionList)
                    {
                        execution.Execute(tmpDuel);
                    }
                }
            }
            //全滅した
            else if (!player1Attackable && !player2Attackable)
            {
                // Neither side can fight, so both leaders are set to 0 HP with matching
                // executions.
                executionList.Add(new SetLeaderHp(PlayerNo.Player1, 0, 9999, true, false));
                executionList.Add(new SetLeaderHp(PlayerNo.Player2, 0, 9999, true, false));
            }
            //片方全滅
            else if (!player1Attackable)
            {
                // Only Player2 can fight, so Player2's board characters make the final blow. If
                // Player2 has wheel cards but no characters, this adds nothing.
                executionList.AddRange(CreateFinalBlowExecutions(duel, PlayerNo.Player2));
            }
            else if (!player2Attackable)
            {
                executionList.AddRange(CreateFinalBlowExecutions(duel, PlayerNo.Player1));
            }

            return executionList;
        }

        private static bool HasCharacters(Duel duel, PlayerNo playerNo)
        {
            var slots = duel.Battlefield.GetCharacterSlots(playerNo);
            return slots.Any();
        }

        private static List<IExecution> CreateFirstCombatExecutions(Duel duel)
        {
            // The opening combat resolves all three lanes.
            return CreateCombatExecutions(duel, true, true, true);
        }

        private static List<IExecution> RemoveKnockOutedCharacters(Duel duel)
        {
            List<IExecution> executionList = new List<IExecution>();
            // Removals run on a separate clone, one after another. The characters checked are
            // those on the board before any removal. Each one at 0 HP or below is removed using
            // its KnockoutedPlayerNo and its AttackedResult type.
            Duel tmpDuel = duel.Clone() as Duel;

            List<Slot> characterSlots = tmpDuel.Battlefield.GetCharacterSlots();
            foreach (Slot slot in characterSlots)
            {
                Character character = slot.GetCharacter();
                if (character.GetHp() <= 0)
                {
                    List<IExecution> characterExecutions = new List<IExecution>();
                    characterExecutions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(tmpDuel, character, character.KnockoutedPlayerNo, character.AttackedResult.Type));
                    executionList.AddRange(characterExecutions);
                    foreach (var characterExecution in characterExecutions)
                    {
                        characterExecution.Execute(tmpDuel);
                    }
                }
            }

            return executionList;
        }

        public static List<IExecution> AddPlayerResource(Duel duel, PlayerNo playerNo, int addCount)
        {
            var executionList = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);

            // A player flagged IgnoreConsumeResource never loses resource here, because a negative
            // amount becomes 0.
            if (player.IgnoreConsumeResource)
            {
                addCount = Math.Max(addCount, 0);
            }

            int newResourceCount;

            // Losses apply in full. Gains apply only below the cap and stop at MaxResourceCount,
            // and a count already at or above the cap stays as it is. With max 5: 3 + 4 gives 5, 6
            // + 2 stays 6, and 2 - 5 gives -3, which the floor below turns into 0.
            if (addCount <= 0)
            {
                newResourceCount = player.ResourceCount + addCount;
            }
            else
            {
                newResourceCount = player.ResourceCount < player.MaxResourceCount
                    ? Math.Min(player.ResourceCount + addCount, player.MaxResourceCount)
                    : player.ResourceCount;
            }

            newResourceCount = Math.Max(newResourceCount, 0);

            // The execution carries the possibly clamped requested amount, not the change actually
            // made; for example, 3 + 4 capped at 5 still reports 4.
            executionList.Add(new SetPlayerResourceCount(playerNo, newResourceCount, addCount, -1, false));


            return executionList;
        }

        /// <summary>
        /// Resolves the lanes in fixed order on one clone, so a later lane sees earlier damage and
        /// yields nothing once a leader is down. A single SlotMachineCombat holding every lane's
        /// results comes first, followed by the remaining lane executions in lane order.
        /// </summary>
        private static List<IExecution> CreateCombatExecutions(Duel duel, bool firstLane, bool secondLane, bool thirdLane)
        {
            List<IExecution> executionList = new List<IExecution>();
            Duel tmpDuel = duel.Clone() as Duel;

            List<ICombatPerSlotResult> combatResultList = new List<ICombatPerSlotResult>();

            //第一戦目
            List<IExecution> firstLaneExecutionList = new List<IExecution>();
            if (firstLane)
            {
                firstLaneExecutionList.AddRange(CreateCombatPerSlotExecution(tmpDuel, SlotEnum.Slot4, SlotEnum.Slot1, ref combatResultList));
            }

            //第二戦目
            List<IExecution> secondLaneExecutionList = new List<IExecution>();
            if (secondLane)
            {
                secondLaneExecutionList.AddRange(CreateCombatPerSlotExecution(tmpDuel, SlotEnum.Slot5, SlotEnum.Slot2, ref combatResultList));
            }

            //第三戦目
            List<IExecution> thirdLaneExecutionList = new List<IExecution>();
            if (thirdLane)
            {
                thirdLaneExecutionList.AddRange(CreateCombatPerSlotExecution(tmpDuel, SlotEnum.Slot6, SlotEnum.Slot3, ref combatResultList));
            }

            //バトル演出
            executionList.Add(new SlotMachineCombat(combatResultList));
            executionList.AddRange(firstLaneExecutionList);
            executionList.AddRange(secondLaneExecutionList);
            executionList.AddRange(thirdLaneExecutionList);


            return executionList;
        }

        /// <summary>
        /// Executes the lane's attack on the given duel, then scans the list from the end.
        /// CombatEachOther and DirectLeaderAttack entries are moved out of the returned list, and
        /// their results go into combatResultList in last-first order. The remaining entries are
        /// returned to play after the combat presentation.
        /// </summary>
        private static List<IExecution> CreateCombatPerSlotExecution(Duel duel, SlotEnum slotEnumA, SlotEnum slotEnumB, ref List<ICombatPerSlotResult> combatResultList)
        {
            Player turnPlayer = duel.GetPlayer(duel.TurnSide);
            Player notTurnPlayer = duel.GetPlayer(duel.TurnSide.GetOppositePlayerNo());

            // Once either leader has fallen, later lanes produce nothing.
            if (turnPlayer.HP <= 0 || notTurnPlayer.HP <= 0)
            {
                return new List<IExecution>();
            }

            //スロットの状況を確認
            List<IExecution> executionList = CreateAttackExecution(duel, slotEnumA, slotEnumB);
            foreach (var execution in executionList)
            {
                execution.Execute(duel);
            }


            //DirectLeaderAttackが連打された時(先攻キャラなし、後攻キャラ2体いるとき)対策

            for (int i = executionList.Count - 1; i >= 0; i--)
            {
                var execution = executionList[i];
                var combatExecution = execution as CombatEachOther;
                //キャラクターに対してキャラクターが攻撃
                if (combatExecution != null)
                {
                    executionList.RemoveAt(i);
                    combatResultList.Add(combatExecution.AttackResult);
                    continue;
                }

                var attackLeaderExecution = execution as DirectLeaderAttack;
                //キャラクターが相手リーダーに攻撃
                if (attackLeaderExecution != null)
                {
                    executionList.RemoveAt(i);

                    var combatResult = attackLeaderExecution.CombatPerSlotLeaderResult;
                    combatResultList.Add(combatResult);

                    // A leader attack that leaves HP at 0 or below ends the scan. Entries before
                    // it stay in the returned list and add no results.
                    if (0 >= combatResult.LeaderResult.HpRemains)
                    {
                        //リーダーのHPが尽きた
                        break;
                    }
                    continue;
                }
            }

            return executionList;
        }

        private static List<IExecution> CreateFinalBlowExecutions(Duel duel, PlayerNo playerNo)
        {
            List<IExecution> executionList = new List<IExecution>();
            // Every character of playerNo attacks in turn on the clone, so each attack starts from
            // the HP the previous one left. No characters means an empty list.
            Duel tmpDuel = duel.Clone() as Duel;

            List<CombatPerSlotLeaderResult> combatResultList = new List<CombatPerSlotLeaderResult>();

            List<Slot> slots = tmpDuel.Battlefield.GetCharacterSlots(playerNo);

            if (0 >= slots.Count)
            {
                return executionList;
            }


            bool judgeLose = false;
            List<string> attackName = new List<string>();

            foreach (var slot in slots)
            {
                Character character = slot.GetCharacter();
                int characterCardId = character.CardId;

                CombatPerSlotLeaderResult combatResult = DuelCalculator.AttackLeaderResult(tmpDuel, characterCardId, 9999, false);

                foreach (var execution in combatResult.SlotExecutions)
                {
                    execution.Execute(tmpDuel);
                }

                executionList.AddRange(combatResult.SlotExecutions);
                combatResultList.Add(combatResult);

                // judgeLose becomes true as soon as any attack leaves HP at 0 or below, but the
                // remaining characters still attack.
                if (0 >= combatResult.LeaderResult.HpRemains)
                {
                    //敗北判定
                    judgeLose = true;
                }

                //ダメージが入ったことはあとで通知
                executionList.Add(new CombatRecord(playerNo, new List<string> { AttackedReason.LeaderDamaged.ToString() }, combatResult.LeaderResult.Damage));

                //アタック名はあとで通知
                attackName.Add(character.Name);
            }


            Player player = duel.GetPlayer(playerNo);
            // This is read from the original duel, not the clone, and is true when playerNo's own
            // leader is at full HP.
            bool isLeaderDamaged = player.HP == player.MaxHp;

            executionList.Add(new AllOutAttack(playerNo, combatResultList, attackName, judgeLose ,isLeaderDamaged));

            return executionList;
        }

        private static List<IExecution> CreateAttackExecution(Duel duel, SlotEnum slotEnumA, SlotEnum slotEnumB)
        {
            List<IExecution> executionList = new List<IExecution>();

            Slot slotA = duel.Battlefield.GetSlot(slotEnumA);
            Character characterA = slotA.GetCharacter();

            Slot slotB = duel.Battlefield.GetSlot(slotEnumB);
            Character characterB = slotB.GetCharacter();

            // With both slots empty the lane is skipped. With one empty, the other character
            // attacks the leader opposite its controller. With both filled, the two characters
            // fight each other.
            if (characterA == null && characterB == null)
            {
                return executionList;
            }

            if (characterA == null)
            {
                executionList.AddRange(DuelCalculator.CreateDirectLeaderAttackPerSlotExecutions(duel, characterB.Controller.GetOppositePlayerNo(), characterB, 100));
            }
            else if (characterB == null)
            {
                executionList.AddRange(DuelCalculator.CreateDirectLeaderAttackPerSlotExecutions(duel, characterA.Controller.GetOppositePlayerNo(), characterA, 100));
            }
            else
            {
                executionList.AddRange(CreateCombatEachOtherExecutions(duel, characterA, characterB));
            }

            return executionList;
        }

        private static List<IExecution> CreateCombatEachOtherExecutions(Duel duel, Character characterA, Character characterB)
        {
            List<IExecution> executionList = new List<IExecution>();

            var combatResult = DuelCalculator.MoveCombatResult(duel, characterA.CardId, characterB.CardId, 100);
            // The CombatEachOther entry carries the whole combat result and is followed by that
            // result's slot executions.
            executionList.Add(new CombatEachOther(combatResult));
            executionList.AddRange(combatResult.SlotExecutions);
            return executionList;
        }

        //---------------------
        // HandEventCard
        //---------------------

        public static IDuelAction CreateUseActionCardAction(PlayerNo playerNo, int cardId, SlotEnum? slotEnum, CardType cardType)
        {
            IDuelAction action = null;

            // Only event cards produce an action; character, ability and any other card type
            // return null.
            switch (cardType)
            {
                case CardType.CharacterCard:
                    break;
                case CardType.EventCard:
                    action = new SlotPvpUseActionCard(playerNo, cardId, slotEnum);
                    break;
                case CardType.AbilityCard:
                    break;

            }

            return action;
        }

        public static bool HasUsableEventCard(Duel duel, PlayerNo playerNo)
        {
            Player player = duel.GetPlayer(playerNo);
            Hand hand = player.GetHand();

            foreach (var cardId in hand.CardIdList)
            {
                // Returns true as soon as any card in hand passes validation on some slot.
                if (IsEventCardUsable(duel, playerNo, cardId))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsEventCardUsable(Duel duel, PlayerNo playerNo, int cardId)
        {
            // Builds a SlotPvpUseActionCard for every battlefield slot, whatever the card's type,
            // and lets its Validate decide. It stops at the first slot that passes.
            List<SlotEnum> slotEnumList = duel.Battlefield.GetSlotEnumList();
            foreach (var slotEnum in slotEnumList)
            {
                var action = new SlotPvpUseActionCard(playerNo, cardId, slotEnum);
                if (action.Validate(duel))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// One Random instance shared by every wheel stop and slot pick in this class.
        /// </summary>
        private static Random random = new Random();
    }
}
