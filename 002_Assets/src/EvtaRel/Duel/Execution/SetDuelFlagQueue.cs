/*
 * Carries a duel flag and a bool as serialized data. Unlike SetDuelFlag, it does not apply them to
 * duel.Flags.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetDuelFlagQueue : ExecutionBase {
    [JsonProperty]
    public readonly DuelFlag Flag;
    [JsonProperty]
    public readonly bool Value;

    public SetDuelFlagQueue(DuelFlag flag, bool value) {
      Flag = flag;
      Value = value;
    }

    public override void Execute(Duel duel) {
      // 아무것도 하지 않는다.
    }
  }
}
