/*
 * Ranged attack timeline: the attacker backsteps and plays its fire action, then launches a
 * projectile. The hit lands when the projectile arrives, while the return motion runs in parallel.
 * FireTiming decides whether the projectile leaves at the start of the fire action, at its end, or
 * at a custom time from the Timing table. The constructor precomputes OnHitStart, OnReturnEnd and
 * OnFireStart, so subclasses can schedule effects at those times before Build runs.
 */
using UnityEngine;
using System;
using ClientMV.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class RangeCombatShotBase : CombatShotBase
    {
        public const string CUSTOM_FIRE_START_TIME = "_CustomFireStartTime_";

        private float attackStartTime;

        protected RangeAttack Range;
        protected float OnFireStart;

        public RangeCombatShotBase(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            Range = data.RangeAttackData;

            ProjectileDuration = GetProjectileDuration();

            // For example, backstep 0.2, an OnEnd fire action of 0.3 and a flight of 0.5 give
            // OnHitStart 1.0.
            OnHitStart = Range.Backstep.BackstepDuration + GetBeforeFireProjectileDelay() + ProjectileDuration;
            OnReturnEnd = OnHitStart + Range.Return.ReturnDuration + Range.Return.ReturnWaitDuration;

            OnFireStart = Range.Backstep.BackstepDuration;
            if (Range.Advance.FireTiming == FireTiming.OnEnd)
            {
                OnFireStart += Range.Advance.FireActionDuration;
            }
        }

        /// <summary>
        /// キャラクターの攻撃演出の開始までの時間指定
        /// 合体技などで前に演出が入って、攻撃モーションの開始が遅れる場合に設定できる
        /// </summary>
        protected float AttackStartTime
        {
            get {  return attackStartTime;}
            // As in the melee version, each assignment adds the whole value to the three derived
            // times.
            set { 
                attackStartTime = value; 
                OnHitStart += attackStartTime; 
                OnReturnEnd += attackStartTime; 
                OnFireStart += attackStartTime;
            }
        }

        protected float ProjectileDuration { get; private set; }

        public override float Build()
        {
            if (UseStartBlink)
            {
                CreateStartBlinkMessage();
            }

            duration += AttackStartTime;

            CreateRangeAttackMessage(duration);
            duration += Range.Backstep.BackstepDuration;
            duration += GetBeforeFireProjectileDelay();

            // The projectile leaves after the backstep and any pre-fire delay. With OnStart, the
            // fire action duration is added only after launch.
            CreateProjectileMessage(duration);
            duration += GetAfterFireProjectileDelay();

            CreateHitMessage(GetHitTiming());

            var backDuration = Range.Return.ReturnDuration + Range.Return.ReturnWaitDuration;
            // The shot lasts until both the return motion and the projectile flight have ended;
            // for example, a return of 0.4 plus a wait of 0.1 against a flight of 0.6 adds 0.6.
            duration += Mathf.Max(backDuration, ProjectileDuration);

            return duration;
        }

        /// <summary>
        /// 弾の移動時間を取得
        /// Projectileのデータによる
        /// </summary>
        private float GetProjectileDuration()
        {
            var data = Data.ProjectileData.CurrentProjectileData;
            var duration = data.Duration;

            return duration;
        }

        /// <summary>
        /// 弾が発射される前に待つ演出時間
        /// </summary>
        private float GetBeforeFireProjectileDelay()
        {
            switch (Range.Advance.FireTiming)
            {
                case FireTiming.OnEnd:
                {
                    return Range.Advance.FireActionDuration;
                }
                // Custom takes the launch delay from the Timing entry under
                // CUSTOM_FIRE_START_TIME.
                case FireTiming.Custom:
                {
                    return Timing.GetOrDefault(CUSTOM_FIRE_START_TIME);
                }
                default:
                {
                    return 0;
                }
            }
        }

        private float GetAfterFireProjectileDelay()
        {
            switch (Range.Advance.FireTiming)
            {
                case FireTiming.OnStart:
                {
                    return Range.Advance.FireActionDuration;
                }
                default:
                {
                    return 0;
                }
            }
        }
    }
}
