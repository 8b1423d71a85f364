/*
 * Sets a player's resource count to a final value. On a gain, it also updates the
 * acquire-resources record and bumps matching AcquireResourceMarkConditions on every battlefield
 * character. The result and the change amount arrive together: ResultResourceCount is written
 * directly, while ChangeResourceCount only drives the gain bookkeeping. The other fields are
 * carried as serialized data and are not read by Execute.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetPlayerResourceCount : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ResultResourceCount;
    [JsonProperty]
    public readonly int ChangeResourceCount;
    [JsonProperty]
    public readonly int FromSlotEnum;
    [JsonProperty]
    public readonly bool IsMuteGetResourceVoice;


    [JsonConstructor]
    public SetPlayerResourceCount(PlayerNo playerNo, int resultResourceCount, int changeResourceCount, int fromSlotEnum = -1, bool isMuteGetResourceVoice = false, bool battleLineAttackContainsTargetCharacter = false) {
      this.PlayerNo = playerNo;
      this.ResultResourceCount = resultResourceCount;
      this.ChangeResourceCount = changeResourceCount;
      this.FromSlotEnum = fromSlotEnum;
      IsMuteGetResourceVoice = isMuteGetResourceVoice;
      BattleLineAttackContainsTargetCharacter = battleLineAttackContainsTargetCharacter;
    }

    /// <summary>
    /// This overload also marks the gain as coming from the basic gain rule.
    /// </summary>
    public SetPlayerResourceCount(PlayerNo playerNo, int resultResourceCount, int changeResourceCount, bool isGainFromBasicGainRule)
      : this(playerNo, resultResourceCount, changeResourceCount) {
      IsGainFromBasicGainRule = isGainFromBasicGainRule;
    }

    public SetPlayerResourceCount(PlayerNo playerNo, int setPlayerResourceCount, int addPlayerResourceCount, int newFieldResourceCount)
      : this(playerNo, setPlayerResourceCount, addPlayerResourceCount) {
    }

    [JsonProperty]
    public readonly bool IsGainFromBasicGainRule;
    [JsonProperty]
    public readonly bool BattleLineAttackContainsTargetCharacter;

    public override void Execute(Duel duel) {
      var resourcePlayer = duel.GetPlayer(PlayerNo);
      // The count is overwritten, not added to. ResultResourceCount must already include
      // ChangeResourceCount.
      resourcePlayer.ResourceCount = ResultResourceCount;

      // A zero or negative change (spending) skips the record and all mark stacks.
      if (ChangeResourceCount > 0) {
        // The record grows by the whole change. With 5 before and a gain of 2, ResultResourceCount
        // is 7, AcquireResources rises by 2, and each matching mark rises by 1.
        resourcePlayer.Records.Increase(ObjectiveType.AcquireResources, String.Empty, ChangeResourceCount);

        var characterSlots = duel.Battlefield.GetCharacterSlots();
        foreach (var characterSlot in characterSlots) {
          var character = characterSlot.GetCharacter();
          // Characters without this condition are skipped.
          var acquireResourceMarkCondition = character.GetCondition<AcquireResourceMarkCondition>();
          if (acquireResourceMarkCondition == null) {
            continue;
          }

          var target = acquireResourceMarkCondition.Target;
          Player targetPlayer = null;

          // "My" targets the character's controller and "Opponent" targets the other player. A
          // null targetPlayer stands for "Both".
          switch (target) {
            case "My":
              targetPlayer = duel.GetPlayer(character.Controller);
              break;
            case "Opponent":
              targetPlayer = duel.GetPlayer(character.Controller.GetOppositePlayerNo());
              break;
            case "Both":
              targetPlayer = null;
              break;
          }

          // The stack grows when the mark targets both players or targets the player who gained.
          // Marks aimed at the other player stay as they are.
          if (targetPlayer == null || targetPlayer == resourcePlayer) {
            acquireResourceMarkCondition.StackCount++;
          }
        }
      }
    }
  }
}
