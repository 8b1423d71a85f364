/*
 * Flags kept for each player, which Newtonsoft.Json writes by member name through
 * StringEnumConverter.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  /// <summary>
  /// Because names are what gets serialized, renaming a member such as CantNotDiscard changes the
  /// string it reads and writes.
  /// </summary>
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum PlayerFlag
  {
    /// <summary>
    /// DrawCard is zero, the value of an unset PlayerFlag.
    /// </summary>
    DrawCard
    ,DisableAutoDraw
    ,MultiWaveMode
    ,BattleLineAttackOccurred
    ,DiscardCard
    ,Knockouted

    ,CanNotUseEventCard
    ,BattleLineTaunt

    ,CardCostZero
    ,CardCostRaise

    ,BattleLineWin

    ,CantNotDiscard
    ,CanNotDefeat

    ,ProcessLeaderAfterBattleLineAttack
    ,ProcessLeaderAfterBattleLineAttacked

    ,RecentUsedCardCost

    ,MarkAfterMovedLeaderSkill

    ,TurnTimeout

    ,DisableBattleLineAttack

    ,IgnoreUseUserDeck

    ,UseCharacterStandby

    ,RecruitUnlimited

    ,CanNotMove

    ,SlotReady
    ,ImmutableHp
    ,ActionCardUsed
  }
}
