/*
 * Keeps the AI's most recent chosen duel actions in a bounded list, oldest first, so
 * ContainsAction can check a candidate against them. TypeNameHandling.Auto writes each action's
 * concrete type, so the list can be deserialized back into the right classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.AI
{
  /// <summary>
  /// AI 가 최근에 고른 행동. 같은 행동을 되풀이하지 않도록 후보에서 거른다 (AICalculator.FilterRecentAction).
  /// </summary>
  public class AIActionRememberance : ICloneable
  {
    public const int MaxCount = 4;

    [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Auto)]
    private readonly List<IDuelAction> actions;

    public AIActionRememberance()
    {
      actions = new List<IDuelAction>();
    }

    [JsonConstructor]
    public AIActionRememberance(List<IDuelAction> actions)
    {
      this.actions = actions ?? new List<IDuelAction>();
    }

    public void Remember(IDuelAction action)
    {
      actions.Add(action);
      // Drops from the front. After a fifth Remember with MaxCount 4, the oldest action is gone
      // and four remain.
      while (actions.Count > MaxCount)
      {
        actions.RemoveAt(0);
      }
    }

    public bool ContainsAction(IDuelAction action)
    {
      // A candidate that is not an IDuelAIUsableAction never matches. Remembered actions of other
      // kinds are skipped by OfType.
      var usable = action as IDuelAIUsableAction;
      if (usable == null)
      {
        return false;
      }
      return actions.OfType<IDuelAIUsableAction>().Any(remembered => remembered.IsSameAction(usable));
    }

    public void Clear()
    {
      actions.Clear();
    }

    public object Clone()
    {
      // ToList gives the clone its own list, but the action objects themselves are shared.
      return new AIActionRememberance(actions.ToList());
    }
  }
}
