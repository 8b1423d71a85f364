/*
 * Updates the duel's sub-quest objectives and emits an UpdateSubQuestProgress execution holding
 * each objective's progress string and two completion flags. Both Process and LastUpdate need an
 * active SubQuest. Process reports only when some objective's Update returned true. LastUpdate
 * updates every objective and always reports.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class SubQuestProgressAction : DuelActionBase
    {
        public SubQuestProgressAction(PlayerNo playerNo) : base(playerNo)
		{
        }

        public override bool Validate(Duel duel)
        {
            if (duel.SubQuest != null && duel.SubQuest.IsActivate)
            {
                return true;
            }

            return false;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> spec = new List<IExecution>();

            var objList = duel.SubQuest.ObjectiveToSubQuest;
            bool bUpdateNeeded = false;
            foreach (var obj in objList)
            {
                // Skips completed objectives, except reverse ones, which keep being updated after
                // they complete.
                if (obj.IsCompleted() && !obj.IsReverseSubQuest())
                {
                    continue;
                }

                if (obj.Update(duel))
                {
                    bUpdateNeeded = true;
                }
            }

            if (bUpdateNeeded)
            {
                // The arrays always have MAX_SUBQUEST slots. Objectives past that count are
                // ignored, and unused slots stay null or false.
                string[] progressStrings = new string[SubQuest.MAX_SUBQUEST];
                bool[] bCompleted = new bool[SubQuest.MAX_SUBQUEST];
                bool[] bFedCompleted = new bool[SubQuest.MAX_SUBQUEST];
                for (int iii = 0; iii < objList.Count; ++iii)
                {
                    if (iii >= SubQuest.MAX_SUBQUEST)
                    {
                        break;
                    }

                    progressStrings[iii] = objList[iii].GetProgress();
                    // bCompleted hides the completion of reverse objectives, while bFedCompleted
                    // keeps the raw value. A completed reverse objective therefore gives false in
                    // bCompleted and true in bFedCompleted.
                    bCompleted[iii] = objList[iii].IsCompleted() && !objList[iii].IsReverseSubQuest();
                    bFedCompleted[iii] = objList[iii].IsCompleted();
                }
                spec.Add(new UpdateSubQuestProgress(progressStrings, bCompleted, bFedCompleted));
            }

            return spec;
        }

        public List<IExecution> LastUpdate(Duel duel)
        {
            List<IExecution> result = new List<IExecution>();
            // Returns an empty list when the sub-quest is missing or inactive, so callers need not
            // check first.
            if (!Validate(duel))
            {
                return result;
            }

            var objList = duel.SubQuest.ObjectiveToSubQuest;
            string[] progressStrings = new string[SubQuest.MAX_SUBQUEST];
            bool[] bCompleted = new bool[SubQuest.MAX_SUBQUEST];
            bool[] bFedCompleted = new bool[SubQuest.MAX_SUBQUEST];
            for (int i = 0; i < objList.Count; ++i)
            {
                if (i >= SubQuest.MAX_SUBQUEST)
                {
                    break;
                }

                // Unlike Process, this updates every objective, including completed ones, and
                // ignores the return value of Update.
                objList[i].Update(duel);
                progressStrings[i] = objList[i].GetProgress();
                bCompleted[i] = objList[i].IsCompleted() && !objList[i].IsReverseSubQuest();
                bFedCompleted[i] = objList[i].IsCompleted();
            }
            result.Add(new UpdateSubQuestProgress(progressStrings, bCompleted, bFedCompleted));

            return result;
        }
    }
}
