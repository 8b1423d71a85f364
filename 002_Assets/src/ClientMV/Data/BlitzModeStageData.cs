/*
 * Blitz stage entry that starts with a fresh StageClearData(0) and an optional next stage ID,
 * which stays null until SetNextStageID is called.
 */
using EvtaRel;
using SELRINOR.Network;

namespace ClientMV.Data
{
    public class BlitzModeStageData : StageDataBase
    {
        public int? NextStageID { get; private set; } = null;
        
        public BlitzModeStageData()
        {
            ClearData = new StageClearData(0);
        }

        public void SetNextStageID(int nextStageID)
        {
            NextStageID = nextStageID;
        }
    }
}
