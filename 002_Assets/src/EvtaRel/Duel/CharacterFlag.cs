/*
 * Flags set on a single character, grouped by blank lines, covering movement and attack limits,
 * entry and transform states, and battle-line states.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  /// <summary>
  /// StringEnumConverter makes Newtonsoft.Json write these as member names, so renaming one changes
  /// its JSON text, while reordering changes only the integer.
  /// </summary>
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum CharacterFlag
  {
    /// <summary>
    /// ProcessMyLeaderAbility is zero, the value of an unset CharacterFlag.
    /// </summary>
    ProcessMyLeaderAbility
    ,CharacterAbility
    ,JustEntered
    ,ProcessEtb
    ,Combat
    ,CanNotMove
    ,CanNotAttack
    ,CanNotCounterAttack
    ,CanNotMatch
    ,CanNotTrigger
    ,Immortal
    ,Moved

    ,BeforeIndex
      ,AfterIndex

    ,Unbeatable

    ,BattleLineTwice
    ,Armadillo

    ,BattleLineAttack

    ,BattleLineAttackCompleted
    ,ChargeAfterBattleLineAttack

    ,JustSlotEntered

    ,ExileAfterKnockOut
    ,ProcessOpponentLeaderAbility

    ,Poison
    ,JustTransform

    ,BattleLineWin

    ,ProcessStandBy
    ,CanNotAbsorbResource
  }
}
