/*
 * Scores and picks duel actions for the AI. CalculateAction drops recently remembered actions,
 * unless that would leave none. It runs each remaining action on a cloned duel through
 * SimulateActionForAI and rates the change with CalculateDuelScore. It then removes the best
 * action from the candidates and returns it. The score is a weighted sum of per-case differences
 * from GetScoreValue, whose board counts come from CountNeighbors and CountMatchable. IsMatchable
 * works on its own clone of the duel. CreateReplaceAction separately gathers unaffordable cards to
 * replace.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.DuelScene
{
    static class AICalculator
    {
        /// <summary>
        /// Returns null when the player has CantNotDiscard or no replaceable card costs more than
        /// the current resource. Otherwise it returns one ReplaceCard for all such cards. Example:
        /// with resource 3 and adjusted costs 2, 4 and 5, the last two card ids are listed.
        /// </summary>
        public static IDuelAction CreateReplaceAction(Duel duel, PlayerNo playerNo)
        {
            int playerResource = duel.GetPlayer(playerNo).ResourceCount;
            List<int> targetCardList = new List<int>();
            EvtaRel.Duel.Hand hand = duel.GetPlayer(playerNo).GetHand();
            Player player = duel.GetPlayer(playerNo);

            if(player.HasFlag(PlayerFlag.CantNotDiscard)) return null;

            foreach(CardDesc cardDesc in hand.GetCardList())
            {
                if(cardDesc.IsAbleToReplace() == false) continue;

                // Compares the player-adjusted cost, not the printed one; a card costing exactly
                // the resource is not listed.
                int cardCost = player.GetCardCost(cardDesc.CardCost);
                if(cardCost > playerResource)
                    targetCardList.Add(cardDesc.CardId);
            }

            if(targetCardList.Any())
                return new ReplaceCard(playerNo, targetCardList);

            return null;
        }

        /// <summary>
        /// Keeps the input order and returns a new list, leaving the input unchanged.
        /// </summary>
        public static List<IDuelAction> FilterRecentAction(List<IDuelAction> actions, AIPlayer aiPlayer)
        {
            AIActionRememberance rememberance = aiPlayer.AIActionRememberance;

            List<IDuelAction> filterdAction = new List<IDuelAction>();
            foreach(IDuelAction action in actions)
            {
                if(rememberance.ContainsAction(action) == false)
                    filterdAction.Add(action);
            }

            return filterdAction;
        }

        /// <summary>
        /// 복제한 듀얼에서 action 과 그 뒤의 트리거까지 수행한 결과
        /// </summary>
        public static Duel SimulateActionForAI(Duel duel, IDuelAction action)
        {
            var simulated = duel.Clone() as Duel;
            simulated.ExecuteAction(action);
            return simulated;
        }

        /// <summary>
        /// before 에서 after 로 바뀐 상태의 점수: ScoreCase 마다 (after 값 - before 값) 에 가중치를 곱해 더한다.
        /// 상대 리더 HP 는 줄어든 만큼 오른다.
        /// </summary>
        public static float CalculateDuelScore(Duel before, Duel after, PlayerNo playerNo, AIScore aiScore)
        {
            // A finished duel skips the weighted sum, so a winning action outranks any finite
            // score and a losing one trails it.
            if (after.IsDuelEnd)
            {
                return after.Winner == playerNo ? float.MaxValue : float.MinValue;
            }
            float score = 0;
            foreach (ScoreCase scoreCase in System.Enum.GetValues(typeof(ScoreCase)))
            {
                // With no AIScore every case counts with weight 1. Example: my total attack going
                // from 5 to 8 adds 3 times the MyCharacterAttack weight.
                var weight = aiScore == null ? 1 : aiScore.GetWeight(scoreCase);
                score += weight * (GetScoreValue(after, playerNo, scoreCase) - GetScoreValue(before, playerNo, scoreCase));
            }
            return score;
        }

        private static int GetScoreValue(Duel duel, PlayerNo playerNo, ScoreCase scoreCase)
        {
            // Each case yields a raw value for one duel; the caller takes the difference. Cases
            // with no branch give 0.
            var opponentNo = playerNo.GetOppositePlayerNo();
            switch (scoreCase)
            {
                case ScoreCase.OpponentLeaderHp:
                    return -duel.GetPlayer(opponentNo).HP;
                case ScoreCase.MyCharacterAttack:
                    return duel.Battlefield.GetCharacterSlots(playerNo).Sum(slot => slot.GetCharacter().GetAttack());
                case ScoreCase.MyCharacterHp:
                    return duel.Battlefield.GetCharacterSlots(playerNo).Sum(slot => slot.GetCharacter().GetHp());
                case ScoreCase.MyNeighbor:
                    return CountNeighbors(duel, playerNo, playerNo);
                case ScoreCase.MyNeighborEnemy:
                    return CountNeighbors(duel, playerNo, opponentNo);
                case ScoreCase.MyResourceCount:
                    return duel.GetPlayer(playerNo).ResourceCount;
                case ScoreCase.MyMatchableCount:
                    return CountMatchable(duel, playerNo);
                case ScoreCase.OpponentCharacterAttack:
                    return duel.Battlefield.GetCharacterSlots(opponentNo).Sum(slot => slot.GetCharacter().GetAttack());
                case ScoreCase.OpponentCharacterHp:
                    return duel.Battlefield.GetCharacterSlots(opponentNo).Sum(slot => slot.GetCharacter().GetHp());
                case ScoreCase.OpponentNeighbor:
                    return CountNeighbors(duel, opponentNo, opponentNo);
                case ScoreCase.OpponentNeighborEnemy:
                    return CountNeighbors(duel, opponentNo, playerNo);
                case ScoreCase.OpponentResourceCount:
                    return duel.GetPlayer(opponentNo).ResourceCount;
                case ScoreCase.OpponentMatchableCount:
                    return CountMatchable(duel, opponentNo);
                case ScoreCase.ActionCardRemains:
                    return duel.GetPlayer(playerNo).GetHand().GetCardList().Count(card => duel.CardFactory.GetCardData(card).cardType == EvtaRel.Data.CardType.EventCard);
            }
            return 0;
        }

        // owner 의 캐릭터 옆(8칸)에 있는 other 의 캐릭터 수
        private static int CountNeighbors(Duel duel, PlayerNo owner, PlayerNo other)
        {
            var others = duel.Battlefield.GetCharacterSlots(other);
            // The check o != slot stops a character counting itself when owner and other are the
            // same. In that case each adjacent pair is counted from both sides, so two
            // neighbouring own characters give 2.
            return duel.Battlefield.GetCharacterSlots(owner).Sum(slot => others.Count(o => o != slot && slot.IsNeighborSlot(o)));
        }

        // 캐릭터를 하나 더 두면 가득 찰 줄(가로/세로/대각선) 수
        private static int CountMatchable(Duel duel, PlayerNo playerNo)
        {
            // Runs IsMatchable, which clones the duel, once per empty slot.
            return duel.Battlefield.GetCharacterNotExistSlots().Count(slot => IsMatchable(duel, playerNo, slot.SlotEnum));
        }

        /// <summary>
        /// playerNo 가 slotEnum 에 캐릭터를 두면 (exceptSlot 의 캐릭터는 그 자리를 떠난 것으로 치고) 줄이 가득 차는지
        /// </summary>
        public static bool IsMatchable(Duel duel, PlayerNo playerNo, SlotEnum slotEnum, SlotEnum? exceptSlot = null)
        {
            // Every removal and placement below is applied to this clone.
            var simulated = duel.Clone() as Duel;
            var battlefield = simulated.Battlefield;
            EvtaRel.Duel.Character moving = null;
            if (exceptSlot.HasValue)
            {
                // The removed character becomes the one placed, which models a move from
                // exceptSlot.
                moving = battlefield.RemoveCharacter(exceptSlot.Value);
            }
            // An occupied target is allowed only when a character is being moved, because the
            // occupant is cleared before placing.
            if (battlefield.GetSlot(slotEnum).GetCharacter() != null && moving == null)
            {
                return false;
            }
            var placed = moving;
            if (placed == null)
            {
                // With nothing to move, a copy of the player's first character is placed, so a
                // player with no characters never matches.
                var any = battlefield.GetCharacterSlots(playerNo).FirstOrDefault();
                if (any == null)
                {
                    return false;
                }
                placed = any.GetCharacter().Clone() as EvtaRel.Duel.Character;
                placed.CardDesc = any.GetCharacter().CardDesc;
            }
            battlefield.RemoveCharacter(slotEnum);
            battlefield.GetSlot(slotEnum).SetCharacter(placed);
            // Passes only if the battle-line check finds the placed card and the slot still holds
            // that same object afterwards.
            return DuelCalculator.IsBattleLineAttackContainsTargetCharacter(simulated, playerNo, placed.CardId, true, true, true)
                && battlefield.GetSlot(slotEnum).GetCharacter() == placed;
        }

        /// <summary>
        /// 후보 중 가장 점수가 높은 행동을 고르고 후보에서 뺀다. 최근에 고른 행동은 다른 후보가 있으면 고르지 않는다.
        /// </summary>
        public static IDuelAction CalculateAction(Duel duel, PlayerNo playerNo, AIPlayer aiPlayer, ref List<IDuelAction> candidates)
        {
            if (candidates == null || candidates.Count == 0)
            {
                return null;
            }
            // If every candidate was recently chosen, the full list is scored instead, so an
            // action is still returned.
            var fresh = FilterRecentAction(candidates, aiPlayer);
            var pool = fresh.Count > 0 ? fresh : candidates;
            var pairs = pool.Select(action => new AIActionScorePair(action, CalculateDuelScore(duel, SimulateActionForAI(duel, action), playerNo, aiPlayer.AIScore))).ToList();
            var best = SelectBestAction(pairs);
            // Removing the pick from the caller's list lets the next call choose among the rest.
            candidates.Remove(best);
            return best;
        }

        /// <summary>
        /// 점수가 가장 높은 행동 (같으면 먼저 것)
        /// </summary>
        public static IDuelAction SelectBestAction(List<AIActionScorePair> pairs)
        {
            // An empty list returns null. Otherwise best is set from the first pair, so even
            // all-float.MinValue scores yield the first action.
            AIActionScorePair best = null;
            foreach (var pair in pairs)
            {
                if (best == null || pair.Score > best.Score)
                {
                    best = pair;
                }
            }
            return best == null ? null : best.Action;
        }
    }
}
