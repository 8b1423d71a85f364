/*
 * Carries the slot sets each player has matched and a danger flag for each side. Create computes
 * the danger flags from current attack and HP. Execute then marks every slot's character change as
 * processed, clears the match-update request and requests an unoccupied-state update.
 */
using EvtaRel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution {
  public class SlotMatch : ExecutionBase {
    [JsonProperty]
    public HashSet<SlotEnum> P1Matched;
    [JsonProperty]
    public HashSet<SlotEnum> P2Matched;

    [JsonProperty]
    public bool P1Danger;
    [JsonProperty]
    public bool P2Danger;

    /// <summary>
    /// The constructor is private, so outside code builds instances through Create or JSON.
    /// </summary>
    [JsonConstructor]
    private SlotMatch(HashSet<SlotEnum> p1Matched, HashSet<SlotEnum> p2Matched, bool p1Danger, bool p2Danger) {
      this.P1Matched = p1Matched;
      this.P2Matched = p2Matched;
      this.P1Danger = p1Danger;
      this.P2Danger = p2Danger;
    }

    public override void Execute(Duel duel) {
      // Every slot is acknowledged, not only the matched ones.
      duel.Battlefield.ForEachSlot(slot => slot.CharacterChangeProcessed());

      duel.NeedMatchStateUpdate = false;

      // 전장의 마크가 변경되어 대미지 처리가 가능하도록 풀
      duel.NeedUnoccupiedStateUpdate = true;
    }

    /// <summary>
    /// The two sides are summed separately. Only characters whose CanAttack is true count, and a
    /// side is in danger when the opposing HP is at or below the sum.
    /// </summary>
    public static SlotMatch Create(Duel duel, HashSet<SlotEnum> p1Matched, HashSet<SlotEnum> p2Matched) {
      bool p1Danger = false;

      int attackSum = 0;
      foreach (var slotEnum in p1Matched) {
        var slot = duel.Battlefield.GetSlot(slotEnum);
        var character = slot.GetCharacter();
        if (character.CanAttack()){
          attackSum += character.GetAttack();
        }
      }

      var player2 = duel.GetPlayer(PlayerNo.Player2);
      // Example: matched attacks 3 and 4 against player 2 HP 7 give 7 <= 7, so p1Danger becomes
      // true. An empty set sums to 0.
      if (player2.HP <= attackSum) {
        p1Danger = true;
      }

      bool p2Danger = false;

      int attackSum2 = 0;
      foreach (var slotEnum in p2Matched) {
        var slot = duel.Battlefield.GetSlot(slotEnum);
        var character = slot.GetCharacter();
        if (character.CanAttack()) {
          attackSum2 += character.GetAttack();
        }
      }

      var player1 = duel.GetPlayer(PlayerNo.Player1);
      if (player1.HP <= attackSum2) {
        p2Danger = true;
      }

      return new SlotMatch(p1Matched, p2Matched, p2Danger, p1Danger);
    }
  }
}
