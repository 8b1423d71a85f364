/*
 * Keeps named score counters, passes every execution to each recording counter through
 * ProcessCounters, and answers score and clear queries by key. IsChanged is a sticky flag:
 * ProcessCounters only ever sets it, nothing here resets it, and it is left out of JSON. The first
 * AddRecorder call for a key fixes that key's counter, and lookups on unknown keys return defaults
 * instead of throwing.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Score
{
    /// <summary>
    /// 各エクストラルールやポイント算出のためのデータ
    /// </summary>
    public class ScoreCounterHolder
    {
        public readonly Dictionary<string, ScoreCounterBase> Counters;

        [JsonIgnore]
        public bool IsChanged;

        [JsonConstructor]
        public ScoreCounterHolder()
        {
            Counters = new Dictionary<string, ScoreCounterBase>();
            IsChanged = false;
        }

        public void ProcessCounters(Duel duel, IExecution execution)
        {
            foreach (var pair in Counters)
            {
                if (!pair.Value.Recording)
                {
                    continue;
                }

                // Compares the score before and after the counter runs; for example, 4 then 6 sets
                // IsChanged, while 4 then 4 leaves it as it was.
                var prevValue = pair.Value.CurrentScore;
                pair.Value.HandleExecution(duel, execution);
                var currentValue = pair.Value.CurrentScore;
                IsChanged |= prevValue != currentValue;
            }
        }

        public bool GetScore(string scoreKey, out int score)
        {
            // Callers get int.MinValue together with a false return when the key is unknown.
            score = int.MinValue;
            ScoreCounterBase counter;
            if (Counters.TryGetValue(scoreKey, out counter))
            {
                score = counter.CurrentScore;
                return true;
            }
            return false;
        }

        public bool IsCleared(string scoreKey)
        {
            ScoreCounterBase counter;
            return Counters.TryGetValue(scoreKey, out counter) && counter.IsCleared();
        }

        public void AddRecorder(string key, ScoreCounterBase counter)
        {
            // A duplicate key is ignored, so the first counter registered under a key stays.
            if (Counters.ContainsKey(key))
            {
                return;
            }

            Counters.Add(key, counter);
        }

        public void StartRecorder(string key)
        {
            ScoreCounterBase counter;
            if (Counters.TryGetValue(key, out counter))
            {
                counter.Recording = true;
            }
        }

        public void StopRecorder(string key)
        {
            ScoreCounterBase counter;
            if (Counters.TryGetValue(key, out counter))
            {
                counter.Recording = false;
            }
        }
    }


}
