/*
 * Base for objectives that are complete once a computed current value falls to or below a required
 * value, the mirror of GreaterObjectiveBase. Current starts one above Required, so a new objective
 * is not complete until a real value is calculated. When needUpdateRequired is set, Update also
 * recomputes Required through CalcRequiredValue, so the target follows the duel state. Update,
 * IsEndWave and SetSkip use the same polling and one-time end latch as the greater-than base.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Objective
{
    public abstract class LessObjectiveBase : IObjective
    {
        [JsonProperty]
        protected string progressFormat;
        bool needToUpdate;
        bool needToEndWave;
        /// <summary>
        /// When true, Required is a moving target recalculated on every Update; otherwise
        /// CalcRequiredValue is never called.
        /// </summary>
        bool needUpdateRequired;
        
        public abstract int CalcCurrentValue(Duel duel);
        
        public abstract int CalcRequiredValue(Duel duel);

        protected LessObjectiveBase()
        {
        }

        protected LessObjectiveBase(string progressFormat_, int required, bool needUpdate_ = false)
        {
            // Example: required 2 starts Current at 3, so IsCompleted stays false until
            // CalcCurrentValue reports 2 or less.
            Current = required + 1;
            Required = required;
            needToUpdate = true;
            needToEndWave = false;
            needUpdateRequired = needUpdate_;
            if (!string.IsNullOrEmpty(progressFormat_))
            {
                progressFormat = progressFormat_;
            }
        }

        [JsonConstructor]
        protected LessObjectiveBase(int current, int required, bool needToUpdate, bool needToEndWave, bool needUpdateRequired, string progressFormat)
        {
            Current = current;
            Required = required;
            this.needToUpdate = needToUpdate;
            this.needToEndWave = needToEndWave;
            this.needUpdateRequired = needUpdateRequired;
            this.progressFormat = progressFormat;
        }

        [JsonProperty]
        public int Current { get; private set; }

        [JsonProperty]
        public int Required { get; private set; }

        public virtual void SetBase(PlayerNo playerNo_, string progressFormat_, int requiredValue_, int requiredTurn_, bool needUpdateRequired_ = false)
        {
            Current = requiredValue_ + 1;
            Required = requiredValue_;
            needToUpdate = true;
            needToEndWave = false;
            needUpdateRequired = needUpdateRequired_;
            if (!string.IsNullOrEmpty(progressFormat_))
            {
                progressFormat = progressFormat_;
            }
        }

        public bool Update(Duel duel)
        {
            if (needToEndWave)
            {
                return false;
            }

            // The first poll only signals a change; Current keeps its starting value of Required +
            // 1.
            if (needToUpdate)
            {
                needToUpdate = false;
                return true;
            }
            
            int currentValue = CalcCurrentValue(duel);
            
            // Both values are compared and replaced together, so a change in either counts as an
            // update; for example, Current 3 and Required 2 becoming 3 and 4 reports true and
            // makes the objective complete.
            if (needUpdateRequired)
            {
                int currentRequired = CalcRequiredValue(duel);
                if (currentValue != Current || currentRequired != Required)
                {
                    Current = currentValue;
                    Required = currentRequired;
                    return true;
                }
                return false;
            }

            if (currentValue != Current)
            {
                Current = currentValue;
                return true;
            }

            return false;
        }

        public bool IsCompleted()
        {
            return Current <= Required;
        }

        /// <summary>
        /// One-shot: returns true on the first call that sees Current at or below Required, then
        /// false from then on, and Update stops changing values.
        /// </summary>
        public bool IsEndWave()
        {
            if (needToEndWave)
            {
                return false;
            }

            bool isEnd = Current <= Required;

            if (isEnd)
            {
                needToEndWave = true;
            }

            return isEnd;
        }

        /// <summary>
        /// Unlike SetBase, this replaces the format even with null or empty, which makes
        /// GetProgress return an empty string.
        /// </summary>
        public virtual void SetProgressFormat(string progressFormat_)
        {
            progressFormat = progressFormat_;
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
        /// Equal values satisfy the at-or-below test, so this marks the objective complete.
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
