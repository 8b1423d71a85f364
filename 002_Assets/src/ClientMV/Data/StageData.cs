/*
 * Adds event mode details to the shared stage data: an entrance ticket, a clear limit, and a group
 * id that is set after loading. The constructor starts each stage with zero clear data in the
 * ToClear state.
 */
using EvtaRel;
using Melvezo;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace ClientMV.Data {
    public class EventModeStageData : StageDataBase {
        public EventModeStageData() {
            ClearData = new StageClearData(0);
            ClearData.State = StageState.ToClear;
        }

        [JsonProperty]
        public string EntranceTicket { get; private set; }

        [JsonProperty]
        public int MaxClearCount { get; private set; }

        public string StageGroupId { get; private set; }

        public void SetNumber(int number) {
            Number = number;
        }

        public void SetStageGroupId(string stageGroupId) {
            StageGroupId = stageGroupId;
        }

        /// <summary>
        /// With MaxClearCount 3, counts 0 to 2 are available and 3 is not; a MaxClearCount left at
        /// 0 is never available.
        /// </summary>
        public bool IsAvailable(int currentClearCount) {
            return currentClearCount < MaxClearCount;
        }

        public bool IsPurchasable() {
            return !string.IsNullOrEmpty(EntranceTicket);
        }
    }
}
