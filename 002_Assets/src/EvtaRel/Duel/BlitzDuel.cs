/*
 * Runs the Blitz variant of a duel and builds the executions that drive it. BlitzDuel gives each
 * player a card portal built from their deck and token cards, starts both hands empty, swaps in a
 * Blitz battlefield and cycles through four Blitz phases. BlitzDuelCalculator turns the board
 * state into lists of IExecution for these steps: recruiting from the portals, packing characters
 * into facing columns, column-by-column combat, and ending the duel once portals and fields run
 * dry. Most builders apply their executions to a cloned duel, so each step sees the effects of the
 * steps before it while the real duel is left alone. Player1 owns Slot4–Slot6 and Player2 owns
 * Slot1–Slot3, and the columns pair Slot1/Slot4, Slot2/Slot5 and Slot3/Slot6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Score;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.AI;

namespace EvtaRel.Duel
{
    public class BlitzDuel : Duel
    {
        /// <summary>
        /// The portals are built in Player1, Player2 order and read back by casting PlayerNo to an
        /// index in GetCardPortal, so the array order and the enum values must stay in step.
        /// </summary>
        public readonly CardPortal[] CardPortals;

        public BlitzDuel(
            DuelParameter duelParameter,
            ICardFactory cardFactory,
            TriggerTable triggerTable,
            SynergyTable synergyTable,
            CardLevelEnhanceTable cardEnhanceTable,
            TurnByCosmicFragmentTable turnByCosmicFragmentTable,
            BattleConfigData battleConfig,
            DropRewardCount dropRewardCount
            ) : base(duelParameter, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable, battleConfig, dropRewardCount) {
            // The base constructor has already created both players, so their decks and token
            // lists exist when the portals are built here.
            var myPlayer = GetPlayer(PlayerNo.Player1);
            var otherPlayer = GetPlayer(PlayerNo.Player2);

            CardPortals = new[]
            {
                new CardPortal(this, myPlayer.GetDeck(), myPlayer.GetTokenCardList()),
                new CardPortal(this, otherPlayer.GetDeck(), otherPlayer.GetTokenCardList())
            };

            // 最初に手札を全破棄
            InitializeHand(PlayerNo.Player1);
            InitializeHand(PlayerNo.Player2);

            // バトルフィールド再生成
            this.Battlefield = new Battlefield(BattlefieldType.Blitz);
        }

        // 무한 모드처럼 앞서 진행한 턴 수(infinityTotalTurn)를 이어 받는다
        public BlitzDuel(
            DuelParameter duelParameter,
            ICardFactory cardFactory,
            TriggerTable triggerTable,
            SynergyTable synergyTable,
            CardLevelEnhanceTable cardEnhanceTable,
            TurnByCosmicFragmentTable turnByCosmicFragmentTable,
            BattleConfigData battleConfig,
            DropRewardCount dropRewardCount,
            int infinityTotalTurn
            ) : this(duelParameter, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable, battleConfig, dropRewardCount) {
            // Runs only after the full standard setup has finished, including the portals, the
            // cleared hands and the Blitz battlefield.
            InfinityTotalTurn = infinityTotalTurn;
        }

        /// <summary>
        /// Used by Newtonsoft.Json to rebuild a saved duel. Every field except the portals goes to
        /// the base constructor unchanged.
        /// </summary>
        [JsonConstructor]
        public BlitzDuel(
            int turn,
            int resourceTurn,
            int campaignStartTurn,
            PlayerNo turnSide,
            Phase phase,
            Boolean isDuelEnd,
            PlayerNo winner,
            DuelType duelType,
            int stageID,
            Battlefield battlefield,
            PlayerNo myPlayerNo,
            Queue<UsedEventCardInfo> usedEventCardInfos,
            Queue<UsedTriggerEventCardInfo> usedTriggerEventCardInfos,
            UsedEventCardInfo lastUsedEventCardInfo,
            Player[] players,
            List<DuelFlag> flags,
            int conditionId,
            Wave wave,
            List<string> notToDrawCardsList,
            List<AIPlayer> aiPlayers,
            int campaignStep,
            Dictionary<string, string> dialogues,
            int[] initialPlayerResource,
            int initialFieldResource,
            DateTime duelTimerStartTime,
            TimeSpan duelTime,
            DateTime mainPhaseEndTime,
            int aiPanelty,
            bool isDebugUsable,
            int duelVersion,
            List<int> turnTimeTable,
            BattleConfigData battleConfig,
            DropRewardCount dropRewardCount,
            CardPortal[] cardPortals,
            List<UsedEventCardInfo> usedEventCardList,
            int infinityTotalTurn,
            ScoreCounterHolder scoreCounterHolder
        ) : base(
            turn,
            resourceTurn,
            campaignStartTurn,
            turnSide,
            phase,
            isDuelEnd,
            winner,
            duelType,
            stageID,
            battlefield,
            myPlayerNo,
            usedEventCardInfos,
            usedTriggerEventCardInfos,
            lastUsedEventCardInfo,
            players,
            flags,
            conditionId,
            wave,
            notToDrawCardsList,
            aiPlayers,
            campaignStep,
            dialogues,
            initialPlayerResource,
            initialFieldResource,
            duelTimerStartTime,
            duelTime,
            mainPhaseEndTime,
            aiPanelty,
            isDebugUsable,
            duelVersion,
            turnTimeTable,
            battleConfig,
            dropRewardCount,
            infinityTotalTurn,
            scoreCounterHolder) {
            // Copies the first two serialized portals into a new array and ignores any extra ones.
            // A null array, or one with fewer than two entries, throws here.
            CardPortals = new[] { cardPortals[0], cardPortals[1] };
        }

        /// <summary>
        /// Used by Clone. Each portal is cloned with the deck of the same player, read from
        /// inputDuel.
        /// </summary>
        public BlitzDuel(BlitzDuel inputDuel) : base(inputDuel) {
            var myDeck = inputDuel.GetPlayer(PlayerNo.Player1).GetDeck();
            var otherDeck = inputDuel.GetPlayer(PlayerNo.Player2).GetDeck();
            CardPortals = new[]
            {
                inputDuel.GetCardPortal(PlayerNo.Player1).Clone(myDeck),
                inputDuel.GetCardPortal(PlayerNo.Player2).Clone(otherDeck)
            };
        }

        /// <summary>
        /// Empties the player's hand. Called for both players during construction, so every card a
        /// player holds later must come from the portal.
        /// </summary>
        private void InitializeHand(PlayerNo playerNo) {
            var player = GetPlayer(playerNo);
            var hand = player.GetHand();
            hand.Clear();
        }

        public CardPortal GetCardPortal(PlayerNo playerNo) => CardPortals[(int)playerNo];

        /// <summary>
        /// Moves through the ring Begin → PickCard → BeforeCombat → Combat → Begin. Any phase
        /// outside this ring maps to BlitzCombatPhase.
        /// </summary>
        public override Phase GetNextPhase(Phase p) {
            switch (p) {
                case Phase.BlitzBeginPhase:
                    return Phase.BlitzPickCardPhase;
                case Phase.BlitzPickCardPhase:
                    return Phase.BlitzBeforeCombatPhase;
                case Phase.BlitzBeforeCombatPhase:
                    return Phase.BlitzCombatPhase;
                case Phase.BlitzCombatPhase:
                    return Phase.BlitzBeginPhase;
                default:
                    return Phase.BlitzCombatPhase;
            }
        }

        /// <summary>
        /// Steps back through the same ring. BlitzBeginPhase and any phase outside the ring return
        /// BlitzCombatPhase, so the ring wraps around.
        /// </summary>
        public override Phase GetBeforePhase(Phase p) {
            switch (p) {
                case Phase.BlitzPickCardPhase:
                    return Phase.BlitzBeginPhase;
                case Phase.BlitzBeforeCombatPhase:
                    return Phase.BlitzPickCardPhase;
                case Phase.BlitzCombatPhase:
                    return Phase.BlitzBeforeCombatPhase;
                default:
                    return Phase.BlitzCombatPhase;
            }
        }

        /// <summary>
        /// Only the begin and pick phases report true. The two combat phases and every other phase
        /// report false.
        /// </summary>
        public override bool IsAutoStartPhase(Phase p) {
            switch (p) {
                case Phase.BlitzBeginPhase:
                    return true;
                case Phase.BlitzPickCardPhase:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Deep copy through the copy constructor. The calculator relies on this to simulate steps
        /// without touching the live duel.
        /// </summary>
        public override Object Clone() {
            BlitzDuel clonedDuel = new BlitzDuel(this);
            return clonedDuel;
        }
    }

    /// <summary>
    /// Stateless builders for Blitz rules. Several helpers cast the given Duel to BlitzDuel with
    /// "as", so passing any other kind of duel throws a NullReferenceException when its portal is
    /// read.
    /// </summary>
    static class BlitzDuelCalculator {
        /// <summary>
        /// One unseeded generator shared by all calls, used only to choose which empty slot a
        /// recruited character goes to.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// Recruiting is possible when the duel is still running, the player's side has an empty
        /// slot and the portal still holds a card. The portal check runs before the other
        /// conditions are tested, so the duel must be a BlitzDuel even when it has already ended.
        /// </summary>
        public static bool CheckRecruitAble(Duel duel, PlayerNo playerNo) {
            var hasEmptySlot = HasEmptySlots(duel, playerNo);
            var hasCardWheelCard = HasCardWheelCard(duel, playerNo);

            return (duel.IsDuelEnd || !hasEmptySlot)
                ? false
                : hasCardWheelCard;
        }

        /// <summary>
        /// True when the player's side has a gap, at least one character is on the field, and the
        /// portal holds no character card that could fill the gap. This is the case where existing
        /// characters are packed instead.
        /// </summary>
        public static bool NeedToSortCharacter(Duel duel, PlayerNo playerNo) {
            var hasEmptySlot = HasEmptySlots(duel, playerNo);
            var hasCharacter = HasCharacters(duel, playerNo);
            var blitzDuel = duel as BlitzDuel;
            var hasCharacterInCardWheel = HasCharacterInCardWheel(blitzDuel, playerNo);

            return hasEmptySlot && hasCharacter && !hasCharacterInCardWheel ;
        }

        /// <summary>
        /// 召喚できるかどうか、スロットに空きがあるか
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <returns></returns>
        private static bool HasEmptySlots(Duel duel, PlayerNo playerNo) {
            // Drops empty slots numbered above Slot6, then keeps the player's own three slots. The
            // comparisons depend on the integer order of SlotEnum. Example: if only Slot2 and
            // Slot5 are empty, Player1 keeps Slot5 and gets true, and Player2 keeps Slot2 and gets
            // true.
            var emptySlots = duel.Battlefield.GetEmptySlots();
            var removeNoUseSlots = emptySlots
                .Where(slot => (int)slot.SlotEnum <= (int)SlotEnum.Slot6).ToList();

            var enabledSlots = (playerNo == PlayerNo.Player1)
                ? removeNoUseSlots.Where(slot => (int)slot.SlotEnum >= (int)SlotEnum.Slot4).ToList()
                : removeNoUseSlots.Where(slot => (int)slot.SlotEnum <= (int)SlotEnum.Slot3).ToList()
                ;
            return enabledSlots.Any();
        }

        /// <summary>
        /// 山札が存在するかどうか
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <returns></returns>
        private static bool HasCardWheelCard(Duel duel, PlayerNo playerNo) {
            var blitzDuel = duel as BlitzDuel;
            var cardPortal = blitzDuel.GetCardPortal(playerNo);

            // Counts every card in the portal, character or not.
            return cardPortal.Count != 0;
        }

        /// <summary>
        /// 山札にキャラクターカードがいるかどうか
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <returns></returns>
        private static bool HasCharacterInCardWheel(BlitzDuel duel, PlayerNo playerNo) {
            // Returns at the first character card found. An empty portal gives false.
            var cardPortal = duel.GetCardPortal(playerNo);
            foreach (var cardDesc in cardPortal.GetCardList()) {
                var cardData = duel.CardFactory.GetCardData(cardDesc);
                if (cardData.cardType.IsCharacterCard()) {
                    return true;
                }
            }
            return false;                
        }

        /// <summary>
        /// 自動召喚の演出作成
        /// </summary>
        /// <param name="duel"></param>
        /// <returns></returns>
        public static List<IExecution> CreateRecruitFromCardPortalExecutions(BlitzDuel duel) {
            // Both players' picks go into one SelectCardFromCardPortal execution, so the two sides
            // are resolved together.
            var retExes = new List<IExecution>();

            var p1Infos = CreateSelectCardInfo(duel, PlayerNo.Player1);
            var p2Infos = CreateSelectCardInfo(duel, PlayerNo.Player2);

            retExes.Add(new SelectCardFromCardPortal(p1Infos, p2Infos));

            return retExes;
        }

        private static List<SelectedCardInfo> CreateSelectCardInfo(BlitzDuel duel, PlayerNo playerNo) {
            // The number of picks equals the number of empty slots on the player's side. So with
            // no empty slot nothing is picked, even if the portal holds non-character cards.
            var candidateSlots = GetCandidateSlots(duel, playerNo);

            // キャラが召喚できる枚数
            var summonCount = candidateSlots.Count;

            // 山札からPick
            var selectedCardIds = SelectCards(duel, playerNo, summonCount);
            // Returns an empty list either when there is no room or when the portal is empty.
            if (summonCount <= 0 || selectedCardIds.Count <= 0) {
                return new List<SelectedCardInfo>();
            }

            var retInfos = new List<SelectedCardInfo>();
            // Player
            var handNum = duel.GetPlayer(playerNo).GetHand().Count;
            foreach (var cardId in selectedCardIds) {
                var cardDesc = duel.FindCardDesc(cardId);
                var cardData = duel.CardFactory.GetCardData(cardDesc);

                // Character cards keep the default isSelected of false; the slot they get is what
                // marks them. At most summonCount cards are picked and each character uses up one
                // slot, so the candidate list cannot run out before the characters do.
                if (cardData.cardType.IsCharacterCard()) {
                    if (candidateSlots.Count > 0) {
                        // Picks a random free slot and removes it, so two characters never get the
                        // same slot.
                        var index = random.Next(0, candidateSlots.Count);
                        var candidateSlot = candidateSlots[index];
                        retInfos.Add(new SelectedCardInfo(candidateSlot, cardId));

                        candidateSlots.RemoveAt(index);
                    }
                } else {
                    var canAdd = handNum < DuelConstant.BlitzHandMaxCount;
                    // Cards beyond the hand limit stay in the result with isSelected false rather
                    // than being dropped.
                    retInfos.Add(new SelectedCardInfo(slotEnum: null, cardId: cardId, isSelected: canAdd));

                    // 画面上のプレイヤーのハンドライン
                    if (canAdd) {
                        ++handNum;
                    }
                }
            }

            return retInfos;
        }

        /// <summary>
        /// Takes min(portal size, pickCount) ids from the front of the portal's order. Example: a
        /// 1-card portal with pickCount 3 yields 1 id. The ids are copied into a new list, and the
        /// portal itself is not changed here.
        /// </summary>
        private static List<int> SelectCards(BlitzDuel duel, PlayerNo playerNo, int pickCount) {
            var cardPortal = duel.GetCardPortal(playerNo);

            // リストの先頭からPick
            var cardIds = cardPortal.CardIdList.ToList();
            var tmpNum = Math.Min(cardIds.Count, pickCount);
            var pickedCards = cardIds.GetRange(0, tmpNum);

            return pickedCards;
        }

        /// <summary>
        /// Starts from the player's three own slots and keeps those with no character. Any other
        /// PlayerNo gives an empty list.
        /// </summary>
        private static List<SlotEnum> GetCandidateSlots(Duel duel, PlayerNo playerNo) {
            var candidateSlots = new List<SlotEnum>();
            switch (playerNo) {
                case PlayerNo.Player1:
                    candidateSlots = new List<SlotEnum>() {
                            SlotEnum.Slot4,
                            SlotEnum.Slot5,
                            SlotEnum.Slot6,
                        };
                    break;
                case PlayerNo.Player2:
                    candidateSlots = new List<SlotEnum>() {
                            SlotEnum.Slot1,
                            SlotEnum.Slot2,
                            SlotEnum.Slot3,
                        };
                    break;
            }

            // 空のスロットだけに絞る
            for (var i = candidateSlots.Count - 1; i >= 0; i--) {
                var slot = duel.Battlefield.GetSlot(candidateSlots[i]);
                if (slot.GetCharacter() != null) {
                    candidateSlots.RemoveAt(i);
                }
            }
            return candidateSlots;
        }

        /// <summary>
        /// A side counts as active while its portal has cards or it has a character on the field.
        /// Both sides active: another combat round is built. Neither side active: the duel is
        /// decided by HP ratio. Exactly one side out: the other side finishes it off once the
        /// exhausted side's hand is empty, or else combat continues.
        /// </summary>
        public static List<IExecution> CreateAttackPhaseExecutions(Duel duel) {
            var retExes = new List<IExecution>();
            var p1HasCardWheelCard = HasCardWheelCard(duel, PlayerNo.Player1) || HasCharacters(duel, PlayerNo.Player1);
            var p2HasCardWheelCard = HasCardWheelCard(duel, PlayerNo.Player2) || HasCharacters(duel, PlayerNo.Player2);

            // 山札にキャラがまだいる場合は複数回戦闘可能
            if (p1HasCardWheelCard && p2HasCardWheelCard) {
                var combatExecutions = CreateCombatExecutions(duel);
                retExes.AddRange(combatExecutions);
            }
            // 両プレイヤー山札無し、直接攻撃で勝ち負け決まり
            else if (!p1HasCardWheelCard && !p2HasCardWheelCard) {
                // 直接攻撃の決着 HP 比較してダメージを与える
                var p1Player = duel.GetPlayer(PlayerNo.Player1);
                var p1HpRate = p1Player.GetHpRatio();

                var p2Player = duel.GetPlayer(PlayerNo.Player2);
                var p2HpRate = p2Player.GetHpRatio();

                // The side with the lower HP ratio gets a SetLeaderHp execution. Example: P1 at
                // 0.4 and P2 at 0.6 targets Player1. On an exact tie, both leaders get one,
                // Player2 first.
                if (p1HpRate > p2HpRate) {
                    // P2にダメージ
                    retExes.Add(new SetLeaderHp(
                        PlayerNo.Player2,
                        0, 9999, true, false
                    ));
                } else if (p2HpRate > p1HpRate) {
                    // P1にダメージ
                    retExes.Add(new SetLeaderHp(
                        PlayerNo.Player1,
                        0, 9999, true, false
                    ));
                }
                // 同じHP、半々
                else {
                    // P2にダメージ
                    retExes.Add(new SetLeaderHp(
                        PlayerNo.Player2,
                        0, 9999, true, false
                    ));
                    // P1にダメージ
                    retExes.Add(new SetLeaderHp(
                        PlayerNo.Player1,
                        0, 9999, true, false
                    ));
                }
            } else if (!p1HasCardWheelCard) {
                // P2の処理
                // Player のハンドが空ならトドメ
                if (!HasHandCards(duel, PlayerNo.Player1)) {
                    retExes.AddRange(CreateFinalBlowExecutions(duel, PlayerNo.Player2));
                }
                // Player がまだ手札を保持していたらループ
                else {
                    var combatExecutions = CreateCombatExecutions(duel);
                    retExes.AddRange(combatExecutions);
                }
            } else {
                // P1の処理
                // Player のハンドが空ならトドメ
                if (!HasHandCards(duel, PlayerNo.Player2)) {
                    retExes.AddRange(CreateFinalBlowExecutions(duel, PlayerNo.Player1));
                }
                // Player がまだ手札を保持していたらループ
                else {
                    var combatExecutions = CreateCombatExecutions(duel);
                    retExes.AddRange(combatExecutions);
                }
            }

            return retExes;
        }

        /// <summary>
        /// Looks only at field slots holding a character for that player; the portal is not
        /// checked.
        /// </summary>
        private static bool HasCharacters(Duel duel, PlayerNo playerNo) {
            var characterSlots = duel.Battlefield.GetCharacterSlots(playerNo);
            return characterSlots.Any();
        }

        private static bool HasHandCards(Duel duel, PlayerNo playerNo) {
            var hand = duel.GetPlayer(playerNo).GetHand();
            return hand.Count > 0;
        }

        /// <summary>
        /// Builds one SetPlayerResourceCount with the new total. A zero or negative addCount is
        /// subtracted and the result is floored at 0. A positive addCount is capped at
        /// MaxResourceCount, and a count already at or above the max stays unchanged. Examples: 3
        /// (max 5) + 4 → 5; 6 (max 5) + 1 → 6; 2 − 5 → 0.
        /// </summary>
        public static List<IExecution> AddPlayerResource(Duel duel, PlayerNo playerNo, int addCount) {
            var retExes = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);

            // Players flagged this way can gain resource but never lose it, because negative
            // amounts become 0.
            if (player.IgnoreConsumeResource) {
                addCount = Math.Max(addCount, 0);
            }

            int resourceNum;
            if (addCount <= 0) {
                resourceNum = player.ResourceCount + addCount;
            }
            else {
                resourceNum = (player.ResourceCount < player.MaxResourceCount)
                    ? Math.Min(player.ResourceCount + addCount, player.MaxResourceCount)
                    : player.ResourceCount;
            }

            resourceNum = Math.Max(resourceNum, 0);

            // addPlayerResourceCount carries the requested amount after clamping, not the actual
            // change. Example: 4 (max 5) + 3 sets 5 but reports 3.
            retExes.Add(new SetPlayerResourceCount(
                playerNo: playerNo,
                setPlayerResourceCount: resourceNum,
                addPlayerResourceCount: addCount,
                newFieldResourceCount: -1
            ));

            return retExes;
        }

        /// <summary>
        /// All three columns are resolved on one clone, in the order Slot4/Slot1, Slot5/Slot2,
        /// Slot6/Slot3, so each column sees the damage and deaths from the columns before it. The
        /// BlitzCombat execution carrying every column's result is placed before the remaining
        /// per-column executions.
        /// </summary>
        private static List<IExecution> CreateCombatExecutions(Duel duel) {
            var retExes = new List<IExecution>();

            var executeProcessDuel = duel.Clone() as Duel;

            var combatResultList = new List<ICombatPerSlotResult>();
            var slot04Exes = CreateCombatPerSlotExecution(executeProcessDuel, SlotEnum.Slot4, SlotEnum.Slot1, ref combatResultList);
            var slot15Exes = CreateCombatPerSlotExecution(executeProcessDuel, SlotEnum.Slot5, SlotEnum.Slot2, ref combatResultList);
            var slot26Exes = CreateCombatPerSlotExecution(executeProcessDuel, SlotEnum.Slot6, SlotEnum.Slot3, ref combatResultList);

            retExes.Add(new BlitzCombat(combatResultList));
            retExes.AddRange(slot04Exes);
            retExes.AddRange(slot15Exes);
            retExes.AddRange(slot26Exes);

            return retExes;
        }

        /// <summary>
        /// Once either leader's HP is 0 or lower, the column is skipped, so later columns add
        /// nothing after a leader falls. The executions run on the clone first so their results are
        /// filled in. The combat entries are then moved out of the returned list and their results
        /// appended to combatResultList.
        /// </summary>
        private static List<IExecution> CreateCombatPerSlotExecution(Duel duel, SlotEnum slotEnumA, SlotEnum slotEnumB, ref List<ICombatPerSlotResult> combatResultList) {
            var player = duel.GetPlayer(duel.TurnSide);
            var otherPlayer = duel.GetPlayer(duel.TurnSide.GetOppositePlayerNo());

            if (player.HP <= 0 || otherPlayer.HP <= 0) {
                return new List<IExecution>();
            }

            var attackExes = CreateAttackExecution(duel, slotEnumA, slotEnumB);

            // クライアント側では combatResultList に 値が登録されている前提なので
            // こっちのシミュレートで処理しておく
            foreach (var exe in attackExes) {
                exe.Execute(duel);
            }
            // Walks backwards so removals do not disturb the indices still to be visited. Within
            // one column, results are therefore appended last-first.
            for (var i = attackExes.Count - 1; i >= 0; i--) {
                var exe = attackExes[i];
                if (exe is CombatEachOther) {
                    // 戦闘は、戦闘の後に出す必要があるので、ここでは落としておいて後で足す
                    attackExes.RemoveAt(i);
                    combatResultList.Add((exe as CombatEachOther).AttackResult);
                } else if (exe is DirectLeaderAttack) {
                    // 戦闘は、戦闘の後に出す必要があるので、ここでは落としておいて後で足す
                    attackExes.RemoveAt(i);
                    var directResult = (exe as DirectLeaderAttack).CombatPerSlotLeaderResult;
                    combatResultList.Add(directResult);

                    // When a direct attack brings the leader to 0 or lower, the scan stops.
                    // Entries before it stay in the returned list.
                    if (directResult.LeaderResult.HpRemains <= 0) {
                        break;
                    }
                }
            }

            return attackExes;
        }


        /// <summary>
        /// Every character of the attacking player is run through DuelCalculator.AttackLeaderResult
        /// in field order. Each attack's slot executions are applied to the clone before the next
        /// attack, so later attackers see the updated HP. A player with no characters gets an empty
        /// list and no AllOutAttack.
        /// </summary>
        private static List<IExecution> CreateFinalBlowExecutions(Duel duel, PlayerNo playerNo) {
            var retExes = new List<IExecution>();

            var executeProcessDuel = duel.Clone() as Duel;

            var combatResultList = new List<CombatPerSlotLeaderResult>();
            var characterSlots = executeProcessDuel.Battlefield.GetCharacterSlots(playerNo);
            if (characterSlots.Count <= 0) {
                return retExes;
            }

            var hasRemains = false;
            var attackUnitNames = new List<string>();

            foreach (var slot in characterSlots) {
                var character = slot.GetCharacter();
                var characterCardId = character.CardId;
                var result = DuelCalculator.AttackLeaderResult(executeProcessDuel, characterCardId, 9999);
                foreach (var exe in result.SlotExecutions) {
                    exe.Execute(executeProcessDuel);
                }

                retExes.AddRange(result.SlotExecutions);

                combatResultList.Add(result);
                // hasRemains becomes true once any attack leaves the leader's HP at 0 or lower. It
                // is passed negated to AllOutAttack.
                if (result.LeaderResult.HpRemains <= 0) {
                    hasRemains = true;
                }


                retExes.Add(new CombatRecord(playerNo, new List<string>() {
                            "LeaderDamaged",
                        }, result.LeaderResult.Damage));

                attackUnitNames.Add(character.Name);
            }

            var player = duel.GetPlayer(playerNo);
            // Read from the live duel rather than the clone: true only when the attacking player
            // is at full HP.
            var isPerfectVictory = player.HP == player.MaxHp;

            // 直接攻撃の演出開始なので、最後に残っているダメージ演出を描画する
            retExes.Add(
                new AllOutAttack(
                    playerNo,
                    combatResultList,
                    attackUnitNames,
                    !hasRemains,
                    isPerfectVictory,
                    true,
                    false,
                    false,
                    false
                )
            );

            return retExes;
        }

        /// <summary>
        /// Resolves one column. With both slots empty it returns nothing. With one slot empty, the
        /// remaining character makes a direct leader attack with addDamage 100, and the attacker
        /// number passed is the opposite of that character's controller. With both slots filled,
        /// the two characters fight each other.
        /// </summary>
        private static List<IExecution> CreateAttackExecution(Duel duel, SlotEnum slotEnumA, SlotEnum slotEnumB) {
            var combatExecutions = new List<IExecution>();

            var slotA = duel.Battlefield.GetSlot(slotEnumA);
            var characterA = slotA.GetCharacter();

            var slotB = duel.Battlefield.GetSlot(slotEnumB);
            var characterB = slotB.GetCharacter();

            if (characterA == null && characterB == null) {
                return combatExecutions;
            } else if (characterA == null) {
                combatExecutions.AddRange(
                    DuelCalculator.CreateDirectLeaderAttackPerSlotExecutions(
                        duel,
                        attackerPlayerNo: characterB.Controller.GetOppositePlayerNo(),
                        character: characterB,
                        addDamage: 100));
            } else if (characterB == null) {
                combatExecutions.AddRange(
                    DuelCalculator.CreateDirectLeaderAttackPerSlotExecutions(
                        duel,
                        attackerPlayerNo: characterA.Controller.GetOppositePlayerNo(),
                        character: characterA,
                        addDamage: 100));
            } else {
                combatExecutions.AddRange(CreateCombatEachOtherExecutions(duel, characterA, characterB));
            }

            return combatExecutions;
        }

        private static List<IExecution> CreateCombatEachOtherExecutions(Duel duel, Character characterA, Character characterB) {
            var combatExecutions = new List<IExecution>();

            // The CombatEachOther execution is placed before its slot executions.
            // CreateCombatPerSlotExecution later removes it and keeps only its result.
            var combat = DuelCalculator.MoveCombatResult(duel, characterA.CardId, characterB.CardId, addOut: 100);
            combatExecutions.Add(new CombatEachOther(combat));
            combatExecutions.AddRange(combat.SlotExecutions);

            return combatExecutions;
        }

        /// <summary>
        /// Only event cards produce an action. Every other card type returns null, which callers
        /// must handle.
        /// </summary>
        public static IDuelAction CreateUseActionCardAction(PlayerNo playerNo, int cardId, SlotEnum? slotEnum, CardType cardType) {
            IDuelAction retAction = null;
            switch (cardType) {
                case CardType.EventCard:
                    retAction = new EvtaRel.Duel.Action.BlitzPvpUseActionCard(playerNo, cardId, slotEnum);
                    break;
                default:
                    break;
            }

            return retAction;
        }

        /// <summary>
        /// True when at least one hand card passes validation on some slot. An empty hand gives
        /// false.
        /// </summary>
        public static bool HasUsableEventCard(Duel duel, PlayerNo playerNo) {
            var player = duel.GetPlayer(playerNo);
            var hand = player.GetHand();
            foreach (var cardId in hand.CardIdList) {
                if (IsEventCardUsable(duel, playerNo, cardId)) {
                    return true;
                }
            }
            return false;
        }

        public static List<IExecution> CreateSortCharacterExecutions(Duel duel) {
            var retExes = new List<IExecution>();

            // 列ごとにキャラを詰める
            retExes.AddRange(SortCharacter(duel));

            return retExes;
        }

        /// <summary>
        /// Visits the columns in the order (Slot2, Slot5), (Slot1, Slot4), (Slot3, Slot6). For each
        /// column holding only one character, it moves the first matching character from a later
        /// column into the empty opposite slot. Example: if Slot2 is occupied, Slot5 is empty,
        /// Slot4 is occupied and Slot1 is empty, the character in Slot4 moves to Slot5.
        /// </summary>
        private static List<IExecution> SortCharacter(Duel duel) {
            var retExes = new List<IExecution>();

            var executeProcessDuel = duel.Clone() as Duel;

            SlotEnum[] slotAs = { SlotEnum.Slot2, SlotEnum.Slot1, SlotEnum.Slot3, };
            SlotEnum[] slotBs = { SlotEnum.Slot5, SlotEnum.Slot4, SlotEnum.Slot6, };
            // Returns the occupied slot of a column that holds exactly one character, and null for
            // a full or empty column.
            Func<Duel, SlotEnum, SlotEnum, Slot> getEnableMoveSlot = (_duel, slotAEnum, slotBEnum) => {
                var slotA = _duel.Battlefield.GetSlot(slotAEnum);
                var slotB = _duel.Battlefield.GetSlot(slotBEnum);

                var characterA = slotA.GetCharacter();
                var characterB = slotB.GetCharacter();
                return  (characterA == null)
                    ? (characterB != null)  // A空きでBに値ありならB返す
                        ? slotB                 
                        : null                  // A空きBも空きなら返さない
                    : (characterB != null)  // A有りでBに値ありなら返さない
                        ? null         
                        : slotA                 // A有りでB空きならA返す
                    ;
            };


            for (var i = 0; i < slotAs.Length; ++i) {
                var returnSlot = getEnableMoveSlot(executeProcessDuel, slotAs[i], slotBs[i]);
                if (returnSlot == null) {
                    continue;
                }

                List<IExecution> slotExes = new List<IExecution>();

                // The occupied slot is on the A side, so search the later columns for a B-side
                // character whose A slot is empty.
                if (slotAs.Contains(returnSlot.SlotEnum)) {
                    for (var j = i + 1; j < slotBs.Length; ++j) {
                        var tmpSlotB = executeProcessDuel.Battlefield.GetSlot(slotBs[j]);
                        var tmpCharacterB = tmpSlotB.GetCharacter();
                        if (tmpCharacterB == null) {
                            continue;
                        }
                        
                        var tmpSlotA = executeProcessDuel.Battlefield.GetSlot(slotAs[j]);
                        var tmpCharacterA = tmpSlotA.GetCharacter();
                        if (tmpCharacterA == null) {
                            slotExes.AddRange(DuelCalculator.CreateMoveExecutions(duel, tmpSlotB.SlotEnum, slotBs[i], true));
                            break;
                        }
                    }
                } else {
                    // The occupied slot is on the B side, so search the later columns for an
                    // A-side character whose B slot is empty.
                    for (var j = i + 1; j < slotAs.Length; ++j) {
                        var tmpSlotA = executeProcessDuel.Battlefield.GetSlot(slotAs[j]);
                        var tmpCharacterA = tmpSlotA.GetCharacter();
                        if (tmpCharacterA == null) {
                            continue;
                        }

                        var tmpSlotB = executeProcessDuel.Battlefield.GetSlot(slotBs[j]);
                        var tmpCharacterB = tmpSlotB.GetCharacter();
                        if (tmpCharacterB == null) {
                            slotExes.AddRange(DuelCalculator.CreateMoveExecutions(duel, tmpSlotA.SlotEnum, slotAs[i], true));
                            break;
                        }
                    }
                }


                // The move is applied to the clone so that later columns see the updated board.
                foreach (var exe in slotExes) {
                    exe.Execute(executeProcessDuel);
                }

                retExes.AddRange(slotExes);
            }


            return retExes;
        }

        /// <summary>
        /// Tries every slot enum the battlefield lists and stops at the first one where the action
        /// validates. A null slot is never tried.
        /// </summary>
        private static bool IsEventCardUsable(Duel duel, PlayerNo playerNo, int cardId) {
            var emptySlotEnumList = duel.Battlefield.GetSlotEnumList();
            foreach (var slotEnum in emptySlotEnumList) {
                var action = new EvtaRel.Duel.Action.BlitzPvpUseActionCard(playerNo, cardId, slotEnum);
                if (action.Validate(duel)) {
                    return true;
                }
            }
            return false;
        }

    }
}
