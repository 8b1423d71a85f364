/*
 * A base class for sub-quest objectives that track a counter, Current, against a target, Required.
 * Subclasses supply CalcCurrentValue from the Duel. SetBase resets Current to 0, sets Required and
 * arms needToUpdate, so the first Update after it reports a change without computing anything.
 * Each later Update recomputes the value and returns true only when it differs from Current. All
 * state goes to JSON, and the JsonConstructor restores it field by field, including the private
 * setters and the private flag.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    /// <summary>
    /// 서브 퀘스트를 묶는 인터페이스
    /// </summary>
    public abstract class SubQuestObjectiveBase : IObjective
    {
        [JsonProperty]
        public bool IsReverseObjective = false;

        [JsonProperty]
        protected string progressFormat;

        /// <summary>
        /// Set by SetBase and cleared by the next Update, which returns true once to push the reset
        /// state out before any real value is computed.
        /// </summary>
        [JsonProperty]
        private bool needToUpdate = false;

        public abstract int CalcCurrentValue(Duel duel);

        protected SubQuestObjectiveBase()
        {

        }

        /// <summary>
        /// Json.NET uses this to restore Current and Required, whose setters are private, along
        /// with the protected and private fields.
        /// </summary>
        [JsonConstructor]
        protected SubQuestObjectiveBase(int current, int required, int subRequired, int requiredTurn, bool isReverseObjective, string progressFormat, bool needToUpdate)
        {
            Current = current;
            Required = required;
            SubRequired = subRequired;
            RequiredTurn = requiredTurn;
            IsReverseObjective = isReverseObjective;
            this.progressFormat = progressFormat;
            this.needToUpdate = needToUpdate;
        }

        [JsonProperty]
        public int Current { get; private set; }

        [JsonProperty]
        public int Required { get; private set; }

        [JsonProperty]
        public int SubRequired { get; set; }

        [JsonProperty]
        public int RequiredTurn { get; set; }

        /// <summary>
        /// In the base, playerNo, requiredTurn and the last flag are not used. Subclasses that need
        /// them store them in their own overrides.
        /// </summary>
        public virtual void SetBase(PlayerNo playerNo,
                                string progressFormat, 
                                int requiredValue, 
                                int requiredTurn, 
                                bool needUpdateRequired_ = false)
        {
            Current = 0;
            Required = requiredValue;
            needToUpdate = true;
            
            // A null or empty format keeps the format already held instead of clearing it.
            if (!string.IsNullOrEmpty(progressFormat))
            {
                this.progressFormat = progressFormat;
            }
        }

        /// <summary> 특정 서브 퀘스트가 허락되는 조건 상태를 갱신합니다.  </summary>
        public bool Update(Duel duel)
        {
            // On the first call after SetBase, Current stays at 0 and CalcCurrentValue is not
            // called. The calculated value is picked up on the following call.
            if(needToUpdate)
            {
                needToUpdate = false;
                return true;
            }

            int currentValue = CalcCurrentValue(duel);
            if(currentValue != Current)
            {
                Current = currentValue;
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Current가 Required의 값과 같거나 큰 경우 완료된 것으로 판정할 지 확인한다.
        /// </summary>
        public bool IsCompleted()
        {
            return Current >= Required;
        }

        /// <summary>
        /// 웨이브 종료 판정
        /// </summary>
        public bool IsEndWave()
        {
            return IsCompleted();
        }


        /// <summary>
        /// 현재 진행도를 문자열로 만들어 반환한다.
        /// </summary>
        public virtual string GetProgress()
        {
            if (string.IsNullOrEmpty(progressFormat))
                return string.Empty;
            // Current fills {0} and Required fills {1}. For example, "{0}/{1}" with 2 and 5 gives
            // "2/5".
            return string.Format(progressFormat, Current, Required);
        }

        /// <summary>
        /// 서브 퀘스트 전체 완료에 필요한 값
        /// </summary>
        public int GetRequired()
        {
            return Required;
        }

        /// <summary>
        /// 치트 기능 구현을 위한 Skip 기능 구현
        /// </summary>
        public void SetSkip()
        {
            // This only assigns the field. The next Update overwrites it whenever CalcCurrentValue
            // returns a different number.
            Current = Required;
        }

        public bool IsReverseSubQuest()
        {
            return IsReverseObjective;
        }
    }
}
