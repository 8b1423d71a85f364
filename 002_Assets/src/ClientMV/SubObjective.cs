/*
 * Base for a stage sub-objective. It holds an ID, raw string parameters and a result that changes
 * once, from NotDetermined to Success or Failure. Subclasses supply the two tests, and Check is
 * the only place the result is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel;
using Melvezo;
using EvtaRel.Duel;

namespace ClientMV
{
    /// <summary>
    /// Only marked members are serialized: Result as its enum name, the ID and the values array.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class SubObjectiveBase
    {
        protected SubObjectiveBase(string subObjectiveID, string[] values_) {
            Result = SubObjectiveResult.NotDetermined;
            SubObjectiveID = subObjectiveID;
            values = values_;
        }

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public SubObjectiveResult Result { get; private set; }

        [JsonProperty]
        public string SubObjectiveID { get; private set; }

        [JsonProperty]
        protected readonly string[] values;

        /// <summary>
        /// サブ目標の達成確認
        /// </summary>
        protected abstract bool CheckSuccess(Duel duel);

        /// <summary>
        /// サブ目標の不達成確認
        /// </summary>
        protected abstract bool CheckFailure(Duel duel);

        protected bool CheckMyPlayerWin(Duel duel) {
            return duel.IsDuelEnd && duel.Winner == duel.MyPlayerNo;
        }

        protected bool CheckOpponentPlayerWin(Duel duel) {
            return duel.IsDuelEnd && duel.Winner == duel.OpponentPlayer.PlayerNo;
        }

        /// <summary>
        /// 更新確認
        /// </summary>
        /// <returns>成功または失敗になったとき true</returns>
        public bool Check(Duel duel) {
            // Once the result is decided it stays fixed and Check returns false. Success is tested
            // first, so a state that passes both tests counts as Success.
            if (Result == SubObjectiveResult.NotDetermined) {
                //成功確認
                if (CheckSuccess(duel)) {
                    Result = SubObjectiveResult.Success;
                    return true;
                }
                //破綻確認
                if (CheckFailure(duel)) {
                    Result = SubObjectiveResult.Failure;
                    return true;
                }
            }
            return false;
        }

    }
}
