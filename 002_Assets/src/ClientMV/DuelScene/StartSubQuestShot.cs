/*
 * Collects each objective's progress string in list order and queues one message that sets up the
 * sub-quest panel with those strings and the activation flag.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Objective;

namespace ClientMV.DuelScene
{
    class StartSubQuestShot : PresentationShotBase
    {
        public StartSubQuestShot(List<IObjective> objectiveToSubQuest, bool isActivate)
        {
            // An empty objective list still queues the message, with no entries.
            var objectives = new List<string>();
            foreach(IObjective objective in objectiveToSubQuest)
            {
                objectives.Add(objective.GetProgress());
            }            
            messages.Add(duration, new InitializeSubQuestMessage
            {
                Objectives = objectives,
                IsActivateSubQuest = isActivate
            });            
        }
    }
}
