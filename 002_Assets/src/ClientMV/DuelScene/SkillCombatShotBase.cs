/*
 * Base for leader skill attacks that schedule their own effects in the constructor. Build adds
 * only the optional start blink and the default hit at GetHitTiming.
 */
using UnityEngine;
using ClientMV.Data;
using Mathf = UnityEngine.Mathf;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 攻撃、回避の演出以外を実装する
    /// </summary>
    public abstract class SkillCombatShotBase : CombatShotBase
    {
        protected SkillCombatShotBase(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            
        }

        public override float Build()
        {
            if (UseStartBlink)
            {
                CreateStartBlinkMessage();
            }

            var time = GetHitTiming();
            CreateHitMessage(time);

            OnHitStart = time;
            OnReturnEnd = Data.Duration;

            // The shot lasts until the later of the hit and the data's total duration; for
            // example, a hit at 1.2 and a duration of 2.0 give 2.0.
            return Mathf.Max(OnHitStart, Data.Duration);
        }

        public override float GetHitTiming()
        {
            return 0;
        }
    }
}
