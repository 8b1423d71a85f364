/*
 * Sets the stack count of a character's StackCondition to a synergy total. The character is found
 * by card id and the condition by ConditionID.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetSynergy : ExecutionBase {
    [JsonProperty]
    public readonly int CardId;
    [JsonProperty]
    public readonly int ConditionID;
    [JsonProperty]
    public readonly int SynergyCount;
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly string CollectionTeam;
    [JsonProperty]
    public readonly bool IsIncrease;

    [JsonConstructor]
    public SetSynergy(int cardId, int conditionID, int synergyCount, PlayerNo playerNo, string collectionTeam, bool isIncrease) {
      this.CardId = cardId;
      this.ConditionID = conditionID;
      this.SynergyCount = synergyCount;
      this.PlayerNo = playerNo;
      this.CollectionTeam = collectionTeam;
      this.IsIncrease = isIncrease;
    }

    public override void Execute(Duel duel) {
      var character = duel.Battlefield.FindCharacter(CardId);
      // If the card is not on the battlefield, nothing happens.
      if (character != null) {
        var condition = character.FindConditionById(ConditionID);
        StackCondition stackCondition = condition as StackCondition;
        if (stackCondition != null) {
          // SynergyCount replaces the stack rather than adding to it. IsIncrease, CollectionTeam
          // and PlayerNo are serialized but not read here, so an increase and a decrease both just
          // write the new total.
          stackCondition.StackCount = SynergyCount;
        }
      }
    }
  }
}
