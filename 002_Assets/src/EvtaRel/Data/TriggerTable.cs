/*
 * TriggerData describes one card trigger and is read from JSON. It holds a name, trigger and
 * action types stored as enum names, targeting data, and parameter dictionaries keyed by int. It
 * can come from JSON, from the copy constructor or Clone, or start empty from a name alone. IsSame
 * decides whether two triggers behave alike: it compares the types, the targeting and the
 * parameters at key 0, and ignores Name. Setters are private, so after construction only
 * OverrideTriggerType changes an instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Concurrent;
using System.Linq;
using EvtaRel.Duel;
using Melvezo;

namespace EvtaRel.Data
{
    public class TriggerData : System.ICloneable
    {
        [JsonConstructor]
        public TriggerData(string name, TriggerType trigger, TargettingData targettingData,
            ActionType action, Dictionary<int, Dictionary<string, string>> parameters)
        {
            Name = name;
            Trigger = trigger;
            TargettingData = targettingData;
            Action = action;
            Parameters = parameters;
        }

        /// <summary>
        /// Parameters are copied through Copy only when the source has them; otherwise they stay
        /// null. TargettingData is assigned straight from the source.
        /// </summary>
        public TriggerData(TriggerData triggerData)
        {
            Name = triggerData.Name;
            Trigger = triggerData.Trigger;
            TargettingData = triggerData.TargettingData;
            Action = triggerData.Action;
            if (triggerData.Parameters is not null)
            {
                Parameters = triggerData.Parameters.Copy();
            }
        }

        /// <summary>
        /// Trigger and Action keep their enum defaults, TargettingData stays null, and Parameters
        /// starts as an empty dictionary.
        /// </summary>
        public TriggerData(string name)
        {
            Name = name;
            Parameters = new Dictionary<int, Dictionary<string, string>>();
        }

        [JsonProperty] public string Name { get; private set; }
        [JsonProperty] [JsonConverter(typeof(StringEnumConverter))] public TriggerType Trigger { get; private set; }
        [JsonProperty] public TargettingData TargettingData { get; private set; }
        [JsonProperty] [JsonConverter(typeof(StringEnumConverter))] public ActionType Action { get; private set; }

        [JsonProperty] public Dictionary<int, Dictionary<string, string>> Parameters { get; private set; }

        /// <summary>
        /// Both triggers need non-null TargettingData and a Parameters entry at key 0, or the
        /// indexing throws. The checks short-circuit, so the cheap enum comparisons run first. Keys
        /// other than 0 never affect the result.
        /// </summary>
        public bool IsSame(TriggerData triggerData)
        {
            if (Trigger == triggerData.Trigger &&
                Action == triggerData.Action &&
                IsSameTargettingData(TargettingData, triggerData.TargettingData) &&
                IsSameParameter(Parameters[0], triggerData.Parameters[0]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Targeting infos are compared pairwise by index, so their order matters. Within one info,
        /// Filters and TargetOrders are each sorted before comparison, so [B, A] equals [A, B].
        /// Duplicates still count after sorting: [A, A, B] differs from [A, B, B].
        /// </summary>
        static bool IsSameTargettingData(TargettingData lvalue, TargettingData rvalue)
        {
            if (lvalue.IsNontargetting != rvalue.IsNontargetting)
            {
                return false;
            }
            if (lvalue.TargettingInfos.Count != rvalue.TargettingInfos.Count)
            {
                return false;
            }
            var count = lvalue.TargettingInfos.Count;
            for (int i = 0; i < count; i++)
            {
                var ltargettingBase = lvalue.TargettingInfos[i].TargettingBase;
                var rTargettingBase = rvalue.TargettingInfos[i].TargettingBase;
                if (ltargettingBase != rTargettingBase)
                {
                    return false;
                }
                var lfilter = lvalue.TargettingInfos[i].Filters;
                var lorder = lvalue.TargettingInfos[i].TargetOrders;
                var rfilter = rvalue.TargettingInfos[i].Filters;
                var rorder = rvalue.TargettingInfos[i].TargetOrders;
                var isSameOrderEachother
                    = lorder.OrderBy(x => x).SequenceEqual(rorder.OrderBy(x => x));
                var isSameFilterEachother
                    = lfilter.OrderBy(x => x).SequenceEqual(rfilter.OrderBy(x => x));
                if (isSameOrderEachother == false ||
                    isSameFilterEachother == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Equal counts plus every key of dic present in targetDic with an equal value means both
        /// hold the same pairs. String comparison is ordinal, so "3" and "03" differ.
        /// </summary>
        static bool IsSameParameter(Dictionary<string, string> dic, Dictionary<string, string> targetDic)
        {
            if (dic.Count != targetDic.Count)
            {
                return false;
            }
            foreach (var item in dic)
            {
                if (targetDic.ContainsKey(item.Key) == false)
                {
                    return false;
                }
                if (item.Value != targetDic[item.Key])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a copy made by the copy constructor; callers must cast the object back to
        /// TriggerData.
        /// </summary>
        public object Clone()
        {
            var clone = new TriggerData(this);
            return clone;
        }
        
        public void OverrideTriggerType(TriggerType type)
        {
            Trigger = type;
        }
    }

    public class TriggerNotReadyCardData
    {
        public TriggerNotReadyCardData()
        {
        }
    }
}
