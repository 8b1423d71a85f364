/*
 * Builds a melee elimination attack: an optional start blink, the attack after AttackStartTime,
 * and the hit message at the hit timing after backstep and advance.
 */
using ClientMV.Data;
using ClientMV.Presentation;

using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
  public class EliminationCombatShot : MeleeCombatShotBase
  {
    public EliminationCombatShot( CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
    {
    }

    public override float Build()
    {
      if (this.UseStartBlink)
      {
        this.CreateStartBlinkMessage();
      }

      // startTime is taken after the optional blink. Build ends by resetting duration to startTime
      // + 0.15, so callers see the shot as 0.15 s long and following shots overlap the rest of the
      // melee.
      var startTime = duration;

      //1. 일정 시간후 공격
      duration += this.AttackStartTime;
      
      this.CreateMeleeAttackMessage(duration);

      //2. 데미지 주기 (타격감, 사운드)
      duration += this.Melee.Backstep.BackstepDuration;
      duration += this.Melee.Advance.AdvanceDuration;

      this.CreateHitMessage(this.GetHitTiming());

      //3. 돌아오기
      var returnDurations = this.Melee.Return;
      var returnDuration = returnDurations.ReturnDuration + returnDurations.ReturnWaitDuration;
      duration += returnDuration;

      //4. 쿨 타임 (다른 연산 허용)
      duration = startTime + 0.15f;

      return duration;
    }

  }
}
