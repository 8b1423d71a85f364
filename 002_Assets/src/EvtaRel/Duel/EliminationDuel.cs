/*
 * A Duel variant for the Elimination type that uses an Elimination battlefield and a fixed cycle
 * of its own phases. Begin, pre-combat trigger, combat, post-combat trigger and clean-up follow
 * one another in a loop, and all five start automatically. Three constructors mirror the base
 * class: a fresh setup from a DuelParameter and data tables, JSON.NET restoration from saved
 * state, and a copy of another Duel.
 */
using EvtaRel.Data;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Score;

namespace EvtaRel.Duel
{
    public class EliminationDuel : Duel
    {
        /// <summary>
        /// The base constructor runs before this body, so any base constructor code works with
        /// whatever battlefield it sets up. This body then replaces it with the Elimination layout.
        /// </summary>
        public EliminationDuel(DuelParameter duelParameter, ICardFactory cardFactory, TriggerTable triggerTable, SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable, BattleConfigData battleConfig, DropRewardCount dropRewardCount) : base(duelParameter, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable, battleConfig, dropRewardCount)
        {
            this.Battlefield = new Battlefield(BattlefieldType.Elimination);
        }

        /// <summary>
        /// JSON.NET binds these parameters to serialized properties by name. cardPortals and
        /// usedEventCardList are accepted here but not passed on to the base constructor.
        /// </summary>
        [JsonConstructor]
        public EliminationDuel(int turn,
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
                               ScoreCounterHolder scoreCounterHolder) : base(turn, resourceTurn, campaignStartTurn, turnSide, phase, isDuelEnd, winner, duelType, stageID, battlefield, myPlayerNo, usedEventCardInfos, usedTriggerEventCardInfos, lastUsedEventCardInfo, players, flags, conditionId, wave, notToDrawCardsList, aiPlayers, campaignStep, dialogues, initialPlayerResource, initialFieldResource, duelTimerStartTime, duelTime, mainPhaseEndTime, aiPanelty, isDebugUsable, duelVersion, turnTimeTable, battleConfig, dropRewardCount, infinityTotalTurn, scoreCounterHolder)
        {
            //無限エリアで追加して無い者は今回は割愛。
        }

        /// <summary>
        /// Adds nothing to the base copy; whatever the base copies, battlefield included, is all
        /// this copy holds.
        /// </summary>
        public EliminationDuel(Duel inputDuel) : base(inputDuel)
        {
        }

        /// <summary>
        /// Example: CleanUp leads back to Begin, which starts the next round. Any phase outside the
        /// five, including non-Elimination phases, also leads to Begin.
        /// </summary>
        public override Phase GetNextPhase(Phase p)
        {
            switch (p)
            {
                case Phase.EliminationBeginPhase:
                    return Phase.EliminationPreCombatTriggerPhase;
                case Phase.EliminationPreCombatTriggerPhase:
                    return Phase.EliminationCombatPhase;
                case Phase.EliminationCombatPhase:
                    return Phase.EliminationPostCombatTriggerPhase;
                case Phase.EliminationPostCombatTriggerPhase:
                    return Phase.EliminationCleanUpPhase;
                case Phase.EliminationCleanUpPhase:
                    return Phase.EliminationBeginPhase;
                default:
                    {
                        return Phase.EliminationBeginPhase;
                    }
            }
        }

        /// <summary>
        /// The exact reverse of GetNextPhase, so Begin steps back to CleanUp. An unknown phase also
        /// gives Begin, so for such a phase next and before agree.
        /// </summary>
        public override Phase GetBeforePhase(Phase p)
        {
            switch (p)
            {
                case Phase.EliminationBeginPhase:
                    return Phase.EliminationCleanUpPhase;
                case Phase.EliminationPreCombatTriggerPhase:
                    return Phase.EliminationBeginPhase;
                case Phase.EliminationCombatPhase:
                    return Phase.EliminationPreCombatTriggerPhase;
                case Phase.EliminationPostCombatTriggerPhase:
                    return Phase.EliminationCombatPhase;
                case Phase.EliminationCleanUpPhase:
                    return Phase.EliminationPostCombatTriggerPhase;
                default:
                    {
                        return Phase.EliminationBeginPhase;
                    }
            }
        }

        /// <summary>
        /// All five Elimination phases start on their own; any other phase returns false.
        /// </summary>
        public override bool IsAutoStartPhase(Phase p)
        {
            switch (p)
            {
                case Phase.EliminationBeginPhase:
                case Phase.EliminationPreCombatTriggerPhase:
                case Phase.EliminationCombatPhase:
                case Phase.EliminationPostCombatTriggerPhase:
                case Phase.EliminationCleanUpPhase:
                    return true;
                default:
                    {
                        return false;
                    }
            }
        }
    }
}
