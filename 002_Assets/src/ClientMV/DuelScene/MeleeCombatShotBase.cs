/*
 * Melee attack timeline: backstep, advance to the defender, hit, then return and wait, with the
 * whole sequence optionally delayed by AttackStartTime.
 */
using UnityEngine;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class MeleeCombatShotBase : CombatShotBase
    {
        private float attackStartTime;

        protected MeleeAttack Melee;

        public MeleeCombatShotBase(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            Melee = data.MeleeAttackData;

            OnAdvanceStart = Melee.Backstep.BackstepDuration;
            // These times are measured from the shot's start, before any AttackStartTime offset.
            OnHitStart = Melee.Backstep.BackstepDuration + Melee.Advance.AdvanceDuration;
            OnReturnEnd = OnHitStart + Melee.Return.ReturnDuration + Melee.Return.ReturnWaitDuration;
        }

        protected float OnAdvanceStart { get; private set; }

        /// <summary>
        /// キャラクターの攻撃演出の開始までの時間指定
        /// 合体技などで前に演出が入って、攻撃モーションの開始が遅れる場合に設定できる
        /// </summary>
        protected float AttackStartTime
        {
            get {  return attackStartTime;}
            // Each assignment adds the whole assigned value to the three derived times, so a
            // single assignment from zero shifts them by exactly that value.
            set { 
                attackStartTime = value; 
                OnHitStart += attackStartTime;
                OnReturnEnd += attackStartTime; 
                OnAdvanceStart += attackStartTime;
            }
        }

        /// <summary>
        /// With AttackStartTime 0.5, backstep 0.2 and advance 0.3, the melee message starts at 0.5
        /// and the hit at 1.0. A return of 0.4 plus a wait of 0.1 makes the total 1.5.
        /// </summary>
        public override float Build()
        {
            if (UseStartBlink)
            {
                CreateStartBlinkMessage();
            }

            duration += AttackStartTime;

            CreateMeleeAttackMessage(duration);
            duration += Melee.Backstep.BackstepDuration;
            duration += Melee.Advance.AdvanceDuration;

            CreateHitMessage(GetHitTiming());

            var backDuration = Melee.Return.ReturnDuration + Melee.Return.ReturnWaitDuration;
            duration += backDuration;

            return duration;
        }
    }
}
