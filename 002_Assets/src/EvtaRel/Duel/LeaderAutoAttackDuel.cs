/*
 * Defines a duel variant that puts a leader auto-attack phase between the main phase and the
 * battle-line attack phase. It also defines the calculator that picks which characters join that
 * attack and works out how much direct damage they deal. The duel adds only
 * DirectAttackDamagePercent to the base Duel state and overrides the phase sequence; everything
 * else passes through to the base constructors. The calculator reads the given player's character
 * slots, filters them through CheckLeaderAutoAttackValid, and then either turns the remaining card
 * ids into direct-attack executions through DuelCalculator or sums their scaled attack. Both entry
 * points pick characters with the same filter.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Scenario;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class LeaderAutoAttackDuel : Duel
    {
        /// <summary>
        /// Deserialization path: restores the full base state, passes null for the three trailing
        /// base parameters, then restores the damage percent, which the base constructor does not
        /// take.
        /// </summary>
        [JsonConstructor]
        public LeaderAutoAttackDuel(
            int turn,
            int resourceTurn,
            int campaignStartTurn,
            PlayerNo turnSide,
            Phase phase,
            bool isDuelEnd,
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
            List<AI.AIPlayer> aiPlayers,
            int campaignStep,
            Dictionary<string, string> dialogues,
            int[] initialPlayerResource,
            int initialFieldResource,
            System.DateTime duelTimerStartTime,
            TimeSpan duelTime,
            System.DateTime mainPhaseEndTime,
            int aiPanelty,
            bool isDebugUsable,
            int duelVersion,
            List<int> turnTimeTable,
            BattleConfigData battleConfig,
            DropRewardCount dropRewardCount,
            int directAttackDamagePercent,
            int infinityTotalTurn,
            Score.ScoreCounterHolder scoreCounterHolder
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
            scoreCounterHolder,
            null,
            null,
            null)
        {
            this.DirectAttackDamagePercent = directAttackDamagePercent;
        }

        /// <summary>
        /// Fresh-duel path: builds the base duel from the parameter and tables, then sets the
        /// UseCharacterStandby flag to -1 on each player through ForeachPlayer.
        /// </summary>
        public LeaderAutoAttackDuel(
            DuelParameter duelParameter,
            ICardFactory cardFactory,
            TriggerTable triggerTable,
            EvtaRel.Data.SynergyTable synergyTable,
            CardLevelEnhanceTable cardEnhanceTable,
            TurnByCosmicFragmentTable turnByCosmicFragmentTable,
            BattleConfigData battleConfig,
            DropRewardCount dropRewardCount,
            int directAttackDamagePercent
        ) : base(
            duelParameter,
            cardFactory,
            triggerTable,
            synergyTable,
            cardEnhanceTable,
            turnByCosmicFragmentTable,
            battleConfig,
            dropRewardCount
        )
        {
            this.DirectAttackDamagePercent = directAttackDamagePercent;

            this.ForeachPlayer(player => player.SetFlag(PlayerFlag.UseCharacterStandby, -1));
        }

        /// <summary>
        /// Copy constructor used by Clone; the base copy handles the shared duel state, and only
        /// the damage percent is copied here.
        /// </summary>
        public LeaderAutoAttackDuel(LeaderAutoAttackDuel inputDuel)
            : base(inputDuel)
        {
            this.DirectAttackDamagePercent = inputDuel.DirectAttackDamagePercent;
        }

        /// <summary>
        /// Percentage of a character's attack dealt as direct damage; for example, 40 yields 40
        /// percent of attack.
        /// </summary>
        [JsonProperty]
        public int DirectAttackDamagePercent { get; private set; }

        public override object Clone()
        {
            LeaderAutoAttackDuel clone = new LeaderAutoAttackDuel(this);
            return clone;
        }

        /// <summary>
        /// Must stay the exact inverse of GetBeforePhase, so a phase added to this cycle needs its
        /// reverse link added there too.
        /// </summary>
        public override Phase GetNextPhase(Phase p)
        {
            switch (p)
            {
                case Phase.TurnBeginPhase: return Phase.EveryTurnTriggerPhase;
                case Phase.EveryTurnTriggerPhase: return Phase.MainPhase;
                case Phase.MainPhase: return Phase.LeaderAutoAttackPhase;
                case Phase.LeaderAutoAttackPhase: return Phase.BattleLineAttackPhase;
                case Phase.BattleLineAttackPhase: return Phase.DrawPhase;
                case Phase.DrawPhase: return Phase.TurnEndPhase;
                case Phase.TurnEndPhase: return Phase.TurnBeginPhase;
            }

            // Phases outside this cycle map to MainPhase rather than throwing.
            return Phase.MainPhase;
        }

        /// <summary>
        /// Mirrors GetNextPhase link for link; TurnBeginPhase wraps back to TurnEndPhase.
        /// </summary>
        public override Phase GetBeforePhase(Phase p)
        {
            switch (p)
            {
                case Phase.TurnBeginPhase: return Phase.TurnEndPhase;
                case Phase.EveryTurnTriggerPhase: return Phase.TurnBeginPhase;
                case Phase.MainPhase: return Phase.EveryTurnTriggerPhase;
                case Phase.LeaderAutoAttackPhase: return Phase.MainPhase;
                case Phase.BattleLineAttackPhase: return Phase.LeaderAutoAttackPhase;
                case Phase.DrawPhase: return Phase.BattleLineAttackPhase;
                case Phase.TurnEndPhase: return Phase.DrawPhase;
            }

            return Phase.MainPhase;
        }

        /// <summary>
        /// Within the cycle, only LeaderAutoAttackPhase is excluded from automatic start, so
        /// beginning it is left to the caller.
        /// </summary>
        public override bool IsAutoStartPhase(Phase p)
        {
            switch (p)
            {
                case Phase.TurnBeginPhase:
                case Phase.EveryTurnTriggerPhase:
                case Phase.MainPhase:
                case Phase.BattleLineAttackPhase:
                case Phase.DrawPhase:
                case Phase.TurnEndPhase:
                    return true;
                case Phase.LeaderAutoAttackPhase:
                default:
                    return false;
            }
        }
    }

    public static class LeaderAutoAttackDuelCalculator
    {
        /// <summary>
        /// Collects the eligible attackers for the player and hands them, with the duel's damage
        /// percent, to the shared leader direct-attack builder; an empty list is passed through as
        /// is.
        /// </summary>
        public static List<IExecution> CreateLeaderAutoAttackExecutions(LeaderAutoAttackDuel duel, PlayerNo playerNo)
        {
            List<IExecution> executions = new List<IExecution>();
            List<int> characterIdList = GetLeaderAutoAttackCharacterIdList(duel, playerNo);

            executions.AddRange(DuelCalculator.CreateLeaderDirectAttackExecutions(duel, playerNo, characterIdList, duel.DirectAttackDamagePercent));

            return executions;
        }

        /// <summary>
        /// Walks the player's character slots in the order GetCharacterSlots returns them and keeps
        /// the card id of each character that passes the validity check.
        /// </summary>
        private static List<int> GetLeaderAutoAttackCharacterIdList(LeaderAutoAttackDuel duel, PlayerNo playerNo)
        {
            List<int> cardIdList = new List<int>();
            List<Slot> allCharacterSlots = duel.Battlefield.GetCharacterSlots(playerNo);

            foreach (Slot slot in allCharacterSlots)
            {
                Character character = slot.GetCharacter();
                if (!CheckLeaderAutoAttackValid(duel, playerNo, character))
                {
                    continue;
                }

                cardIdList.Add(character.CardId);
            }
            return cardIdList;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so the null check must stay
        /// first, ahead of any member access on character.
        /// </summary>
        private static bool CheckLeaderAutoAttackValid(LeaderAutoAttackDuel duel, PlayerNo playerNo, Character character)
        {
            // 유닛이 없으면 제외
            if ( character == null )
            {
                return false;
            }
            
            // 대기상태일 경우 제외
            if (character.IsStandby()) return false;

            // 소환턴이 0 이하이면 제외
            if ( character.Turn <= 0 )
            {
                return false;
            }
            
            // 축적량이 최대치에 도달했을 경우 제외
            if ( character.IsCharged())
            {
                return false;
            }

            // 각성공격으로 이미 선택된 데이터면 제외
            if ( DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, playerNo, character.CardId, true, true, true))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Preview of the auto-attack damage: uses the same eligibility filter, then looks each id
        /// up again on the battlefield and adds its attack times the percent divided by 100.
        /// </summary>
        public static int CalculateAutoAttackTotalDamage(LeaderAutoAttackDuel duel, PlayerNo playerNo)
        {
            int totalDamage = 0;
            List<int> autoAttackCharacterIdList = GetLeaderAutoAttackCharacterIdList(duel, playerNo);

            foreach (int characterId in autoAttackCharacterIdList)
            {
                Character character = duel.Battlefield.FindCharacter(characterId);
                // Skips an id that can no longer be resolved on the battlefield.
                if (character == null)
                {
                    continue;
                }

                // Example: attack 250 and percent 40 give 250 * 40 = 10000, and times 0.01 that is
                // 100; the product is formed as an int before the decimal scaling, and rounding is
                // whatever MultiplyDecimal applies.
                int damage = DuelCalculator.MultiplyDecimal(character.GetAttack() * duel.DirectAttackDamagePercent, 0.01m);
                totalDamage += damage;
            }
            return totalDamage;
        }
    }
}
