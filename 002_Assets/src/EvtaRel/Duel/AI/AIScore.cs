/*
 * Weight table keyed by ScoreCase. A case with no entry weighs 0.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel.AI
{
  /// <summary>
  /// AI 가 듀얼 상태를 점수로 매길 때 ScoreCase 마다 곱하는 가중치
  /// </summary>
  public class AIScore : ICloneable
  {
    [JsonProperty]
    private readonly Dictionary<ScoreCase, int> weights;

    public AIScore()
    {
      weights = new Dictionary<ScoreCase, int>();
    }

    [JsonConstructor]
    public AIScore(Dictionary<ScoreCase, int> weights)
    {
      // Copies the given dictionary, so later changes to the caller's dictionary do not reach this
      // score. A null argument gives an empty table.
      this.weights = weights == null ? new Dictionary<ScoreCase, int>() : new Dictionary<ScoreCase, int>(weights);
    }

    public AIScore(EnumDictionary<ScoreCase, int> weights)
      : this((Dictionary<ScoreCase, int>)weights)
    {
    }

    public int GetWeight(ScoreCase scoreCase)
    {
      int weight;
      return weights.TryGetValue(scoreCase, out weight) ? weight : 0;
    }

    public object Clone()
    {
      // Goes through the copying constructor, so the clone gets its own table.
      return new AIScore(weights);
    }
  }
}
