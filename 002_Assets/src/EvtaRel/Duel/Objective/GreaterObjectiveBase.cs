/*
 * Base for objectives that are complete once a computed current value reaches a required value.
 * Update is polled with the duel: the first poll after construction or SetBase only reports a
 * change, and later polls pull CalcCurrentValue from the subclass and report whether Current
 * moved. IsEndWave latches: once it reports the goal reached, it freezes further updates and
 * returns false afterwards, so its true result is seen exactly once.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    public abstract class GreaterObjectiveBase : IObjective
    {
        [JsonProperty]
        protected string progressFormat;
        bool needToUpdate;
        bool needToEndWave;

        public abstract int CalcCurrentValue(Duel duel);

        /// <summary>
        /// Leaves Current and Required at 0; used together with SetBase, as FieldCharacterCount
        /// does.
        /// </summary>
        protected GreaterObjectiveBase()
        {
        }

        protected GreaterObjectiveBase(string progressFormat_, int required)
        {
            Current = 0;
            Required = required;
            needToUpdate = true;
            needToEndWave = false;
            if (!string.IsNullOrEmpty(progressFormat_))
            {
                progressFormat = progressFormat_;
            }
        }

        [JsonConstructor]
        protected GreaterObjectiveBase(int current, int required, bool needToUpdate, bool needToEndWave, string progressFormat)
        {
            Current = current;
            Required = required;
            this.needToUpdate = needToUpdate;
            this.needToEndWave = needToEndWave;
            this.progressFormat = progressFormat;
        }

        [JsonProperty]
        public int Current { get; private set; }

        [JsonProperty]
        public int Required { get; private set; }

        public bool Update(Duel duel)
        {
            if (needToEndWave)
            {
                return false;
            }

            // The first poll returns true without calculating, so the caller sees a change while
            // Current is still its initial 0.
            if (needToUpdate)
            {
                needToUpdate = false;
                return true;
            }

            int currentValue = CalcCurrentValue(duel);
            
            if (currentValue != Current)
            {
                Current = currentValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the counters for reuse; playerNo_, requiredTurn_ and needUpdateRequired_ are not
        /// used here, and a null or empty format keeps the previous one.
        /// </summary>
        public virtual void SetBase(PlayerNo playerNo_, string progressFormat_, int requiredValue_, int requiredTurn_, bool needUpdateRequired_ = false)
        {
            Current = 0;
            Required = requiredValue_;
            needToUpdate = true;
            needToEndWave = false;
            if (!string.IsNullOrEmpty(progressFormat_))
            {
                progressFormat = progressFormat_;
            }
        }

        public bool IsCompleted()
        {
            return Current >= Required;
        }

        /// <summary>
        /// Example: Required 3 with Current 3 returns true and sets needToEndWave; after that this
        /// returns false and Update no longer changes Current.
        /// </summary>
        public bool IsEndWave()
        {
            if (needToEndWave)
            {
                return false;
            }

            bool isEnd = Current >= Required;

            if (isEnd)
            {
                needToEndWave = true;
            }

            return isEnd;
        }

        public virtual string GetProgress()
        {
            if (string.IsNullOrEmpty(this.progressFormat)) return string.Empty;
            return string.Format(this.progressFormat, this.Current, this.Required);
        }

        public int GetRequired()
        {
            return Required;
        }

        /// <summary>
        /// Setting Current to Required satisfies IsCompleted, but an Update before the wave ends
        /// can recalculate Current over it.
        /// </summary>
        public void SetSkip()
        {
            Current = Required;
        }
        
        public bool IsReverseSubQuest()
        {
            return false;
        }
    }
}
