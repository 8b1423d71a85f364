/*
 * Counts per-player events on two levels: an objective type, then a target string, each mapped to
 * a running integer total. Increase creates missing buckets on demand and Get reads them back,
 * returning 0 for anything never recorded. Clone goes through the copy constructor, which passes
 * each inner dictionary through Copy.
 */
using EvtaRel;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class PlayerRecords : ICloneable
    {
        public PlayerRecords()
            : this(new Dictionary<ObjectiveType, Dictionary<string, int>>())
        {
        }

        [JsonConstructor()]
        public PlayerRecords(Dictionary<ObjectiveType, Dictionary<string, int>> data)
        {
            Data = data;
        }

        public PlayerRecords(PlayerRecords records)
            : this()
        {
            foreach (var record in records.Data)
            {
                Data.Add(record.Key, record.Value.Copy());
            }
        }

        public Dictionary<ObjectiveType, Dictionary<string, int>> Data
        {
            get;
            private set;
        }

        public int Get(ObjectiveType type, string target)
        {
            if (Data.ContainsKey(type))
            {
                // Dictionary keys are unique, so the filter matches at most one entry, and the sum
                // is that count or 0.
                return Data[type].Where(x => x.Key == target).Sum(x => x.Value);
            }
            return 0;
        }

        public int Get(ObjectiveType type)
        {
            if (Data.ContainsKey(type))
            {
                // Totals every target under the type; for example, A=3 and B=2 give 5.
                return Data[type].Sum(x => x.Value);
            }
            return 0;
        }

        public void Increase(ObjectiveType type)
        {
            Increase(type, string.Empty);
        }

        public void Increase(ObjectiveType type, string target, int count = 1)
        {
            // Creates the inner dictionary and the target entry on first use; for example,
            // Increase(t,"A",2) followed by Increase(t,"A") leaves A at 3.
            if (!Data.ContainsKey(type))
            {
                Data.Add(type, new Dictionary<string, int>());
            }

            var dict = Data[type];
            if (dict.ContainsKey(target))
            {
                dict[target] += count;
            }
            else
            {
                dict.Add(target, count);
            }
        }

        public object Clone()
        {
            return new PlayerRecords(this);
        }
    }

}
