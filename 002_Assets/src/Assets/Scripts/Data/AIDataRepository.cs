/*
 * Resolves AI settings for an AIMode in two steps. The mode table gives a brain name and a score
 * name, and those names key into the brain and score tables. All three tables are loaded when this
 * object is built.
 */
using System.Collections.Generic;
using ClientMV.DuelScene;
using EvtaRel.Duel.AI;

namespace Assets.Scripts.Data
{
    public class AIDataRepository
    {
        private AIModeDataRepository Mode;
        private AIBrainDataRepository Brain;
        private AIScoreDataRepository Score;

        public AIDataRepository()
        {
            Mode = new AIModeDataRepository();
            Brain = new AIBrainDataRepository();
            Score = new AIScoreDataRepository();
        }


        public AIScore GetAIScore(AIMode aiMode)
        {
            var modeData = Mode.Get(aiMode);
            if(modeData != null)
            {
                // A known mode whose score name is missing makes the score repository log an error
                // and return null.
                return Score.Get(modeData.Score);
            }
            return null;
        }


        public List<AITask> GetAIBrainTasks(AIMode aiMode)
        {
            var modeData = Mode.Get(aiMode);
            if(modeData != null)
            {
                return Brain.Get(modeData.Brain);
            }
            // An unknown mode gives an empty list. A known mode whose brain name has no entry
            // still gives null, because Brain.Get returns null for that case.
            return new List<AITask>();
        }

    }
}
