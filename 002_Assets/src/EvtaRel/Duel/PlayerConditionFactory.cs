/*
 * Builds player conditions from a string parameter map, and turns adding or removing a condition
 * into an ordered list of executions. Create reads an optional duration and picks a condition
 * class by the "Condition" value. It returns null for an unrecognised name, or when the targeted
 * player's hand is empty. The two helpers fix the order of steps: setting records the condition
 * before its add effects, and removing runs its remove effects before the condition is dropped.
 */
using EvtaRel.Duel.Execution;

using System;
using System.Collections.Generic;

namespace EvtaRel.Duel {
    public static class PlayerConditionFactory {
        /// <summary>
        /// One generator is shared by every call, so repeated Create calls draw successive values
        /// from the same sequence.
        /// </summary>
        private static Random RANDOM = new Random();

        public static PlayerCondition Create(Duel duel, int sourceId, int conditionId, TargetInfo target, Dictionary<string, string> parameters) {
            int? duration = null;
            if (parameters.ContainsKey("Duration")) {
                // int.Parse throws on a non-numeric value; a "0" is turned into null, so
                // "Duration"="0" ends up the same as leaving the key out.
                duration = int.Parse(parameters["Duration"]);
                if (duration.Value == 0) {
                    duration = null;
                }
            }
            // The indexer throws KeyNotFoundException when "Condition" is absent.
            string condition = parameters["Condition"];
            switch (condition) {
                case "CanNotUseEventCard":
                    return new CanNotUseEventCardCondition(sourceId, conditionId, duration);
                case "CantNotDiscard":
                    return new CantNotDiscardCondition(sourceId, conditionId, duration);
                case "CanNotUseTargetCard":
                    Player player = duel.GetPlayer(target.PlayerNo);
                    Hand hand = player.GetHand();
                    List<int> cardIdList = hand.CardIdList;
                    // With no cards in hand there is nothing to target, so no condition is created
                    // and the caller receives null.
                    if (cardIdList.Count == 0) {
                        return null;
                    }
                    // The upper bound of Next is exclusive: with 3 cards the index is 0, 1 or 2,
                    // each equally likely.
                    int cardId = cardIdList[RANDOM.Next(0, cardIdList.Count)];
                    return new CanNotUseTargetCardCondition(sourceId, conditionId, cardId);

                case "StackCosmicExplosionCondition":
                    return new StackCosmicExplosionCondition(sourceId, conditionId, 0);
            }
            return null;
        }

        public static List<IExecution> CreateSetConditionExecution(Duel duel, PlayerNo playerNo, PlayerCondition condition) {
            List<IExecution> executionList = new List<IExecution>();

            // The set step comes first, so the condition is already on the player when its own add
            // effects run.
            executionList.Add(new SetPlayerCondition(playerNo, condition));

            Player player = duel.GetPlayer(playerNo);
            executionList.AddRange(condition.ProcessAddCondition(duel, player));
            return executionList;
        }

        public static List<IExecution> CreateRemoveConditionExecution(Duel duel, PlayerNo pno, PlayerCondition condition) {
            List<IExecution> executionList = new List<IExecution>();

            Player player = duel.GetPlayer(pno);
            executionList.AddRange(condition.ProcessRemoveCondition(duel, player));

            // Removal is queued last, after the condition's remove effects have used it.
            executionList.Add(new RemovePlayerCondition(pno, condition.ConditionId));
            return executionList;
        }
    }
}
