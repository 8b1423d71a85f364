/*
 * Runs triggers until nothing new happens. Each round applies every execution the trigger
 * processor returns, and rounds repeat until a round returns none or the duel ends. All applied
 * executions are then passed, in order, to the presentation interpreter if that module is present.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV
{
    public static class TriggerProcessorHelper
    {
        public static void ProcessTrigger(Duel duel)
        {
            var executions = new List<IExecution>();
            while (!duel.IsDuelEnd)
            {
                var list = TriggerProcessor.ProcessTrigger(duel);

                foreach (var e in list)
                {
                    executions.Add(e);
                    DuelProcessor.ProcessDuelExecution(duel, e);
                }

                if (list.Count == 0 || duel.IsDuelEnd)
                    break;
            }
            var pres = Melvezo.GameSystem.FindModule<DuelScene.PresentationInterpreter>();
            if (pres != null)
            {
                pres.AddPresentation(executions);
            }
            
        }
    }
}
