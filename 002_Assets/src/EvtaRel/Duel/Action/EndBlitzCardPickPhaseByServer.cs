/*
 * Ends the blitz card-pick phase without checking player ready flags. It recruits the card portal
 * picks when the duel is a BlitzDuel, then moves the acting player past the named phase. Validate
 * requires the acting side to be the turn side and the current phase to match.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 블리츠: 카드 고르기 페이즈를 끝낸다 (서버가 시간에 맞춰 보낸다). 카드 포털에서 고른 캐릭터들이 모집된다.
  /// </summary>
  public class EndBlitzCardPickPhaseByServer : DuelActionBase
  {
    [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
    public readonly Phase phase;

    public EndBlitzCardPickPhaseByServer(PlayerNo playerNo, Phase phase)
      : base(playerNo)
    {
      this.phase = phase;
    }

    public override bool Validate(Duel duel)
    {
      return duel.TurnSide == playerNo && duel.Phase == phase;
    }

    public override List<IExecution> Process(Duel duel)
    {
      var executions = new List<IExecution>();
      // For a duel that is not a BlitzDuel, only the phase change is emitted.
      var blitzDuel = duel as BlitzDuel;
      if (blitzDuel != null)
      {
        executions.AddRange(BlitzDuelCalculator.CreateRecruitFromCardPortalExecutions(blitzDuel));
      }
      executions.Add(new SetPhase(playerNo, duel.GetNextPhase(phase)));
      return executions;
    }
  }
}
