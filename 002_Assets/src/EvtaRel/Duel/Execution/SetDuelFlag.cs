/*
 * Raises or clears one duel-wide flag on the duel's Flags collection, depending on Value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Melvezo;

namespace EvtaRel.Duel.Execution {
  public class SetDuelFlag : ExecutionBase {
    [JsonProperty]
    public readonly DuelFlag Flag;
    [JsonProperty]
    public readonly bool Value;

    /// <summary>
    /// Value defaults to true, so the one-argument form raises the flag.
    /// </summary>
    public SetDuelFlag(DuelFlag flag, bool value = true) {
      Flag = flag;
      Value = value;
    }

    public override void Execute(Duel duel) {
      // True adds through AddIfNotExist, and false removes the flag.
      if (Value) {
        duel.Flags.AddIfNotExist(Flag);
      } else {
        duel.Flags.Remove(Flag);
      }
    }
  }
}
