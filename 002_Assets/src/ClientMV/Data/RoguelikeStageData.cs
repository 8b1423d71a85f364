using EvtaRel;

namespace ClientMV.Data
{
    public class RoguelikeStageData : StageDataBase
    {
        public RoguelikeStageData()
        {
            ClearData = new StageClearData(0);
        }
    }
}
