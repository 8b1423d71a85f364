/*
 * Blitz card-pick end sent by a player. It is valid only for the phase and turn it names, so an
 * action from an earlier phase is rejected. The first sender only sets its SlotReady flag. Once
 * the opponent is already ready, both flags are reset, the card portal picks are recruited for a
 * BlitzDuel, and the duel moves past the named phase.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 블리츠: 플레이어가 카드 고르기를 마친다. 두 플레이어가 다 마치면 카드 포털에서 고른 캐릭터들이 모집되고 다음 페이즈로 간다.
  /// (서버가 끝내는 것은 EndBlitzCardPickPhaseByServer)
  /// </summary>
  public class EndBlitzCardPickPhase : DuelActionBase
  {
    [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
    public readonly Phase phase;

    [JsonProperty]
    public readonly int turn;

    public EndBlitzCardPickPhase(PlayerNo playerNo, Phase phase, int turn)
      : base(playerNo)
    {
      this.phase = phase;
      this.turn = turn;
    }

    public override bool Validate(Duel duel)
    {
      return duel.Phase == phase && duel.Turn == turn;
    }

    public override List<IExecution> Process(Duel duel)
    {
      var executions = new List<IExecution>();
      var opposite = playerNo.GetOppositePlayerNo();
      if (duel.GetPlayer(opposite).HasFlag(PlayerFlag.SlotReady) == false)
      {
        executions.Add(new SetPlayerFlag(playerNo, PlayerFlag.SlotReady, -1));
        return executions;
      }

      executions.Add(new ResetPlayerFlag(opposite, PlayerFlag.SlotReady));
      executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.SlotReady));
      var blitzDuel = duel as BlitzDuel;
      if (blitzDuel != null)
      {
        executions.AddRange(BlitzDuelCalculator.CreateRecruitFromCardPortalExecutions(blitzDuel));
      }
      // The phase change goes to the turn side, not to the sender.
      executions.Add(new SetPhase(duel.TurnSide, duel.GetNextPhase(phase)));
      return executions;
    }
  }
}
