/*
 * Scene parameter for a blitz trial duel that carries only the two names and a stage id.
 */
using ClientMV.Data;
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
    public class BlitzTrialDuelSceneParameter : DuelSceneParameter
    {
        /// <summary>
        /// Excluded from JSON and looked up again from StageId on every read, so the result follows
        /// the current database data.
        /// </summary>
        [JsonIgnore]
        public BlitzTrialData StageData
        {
            get
            {
                return Data.DB.BlitzTrialDataManager.GetBlitzTrialDataByID(StageId);
            }
        }

        [JsonConstructor]
        public BlitzTrialDuelSceneParameter(string myName, string opponentName, int stageId) : base( myName, opponentName, stageId )
        {

        }
    }
}
