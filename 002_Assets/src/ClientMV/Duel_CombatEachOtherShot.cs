/*
 * Plays an attack and a counterattack together by merging both combat shots so that their hits
 * land at the same moment.
 */
using UnityEngine;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 相互攻撃演出
        /// </summary>
        public class CombatEachOtherShot : PresentationShotBase
        {
            public readonly float HitStartTime;

            public CombatEachOtherShot(CombatShotBase attackerShot, CombatShotBase defenderShot)
            {
                // The later hit time is used. For example, hits at 0.5 and 0.8 give 0.8, so the
                // attacker is merged 0.3 later and the defender at 0, and the duration grows by
                // the larger value that Merge returns.
                HitStartTime = Mathf.Max(attackerShot.GetHitTiming(), defenderShot.GetHitTiming());

                float attackerFinishDuration = Merge(attackerShot, HitStartTime - attackerShot.GetHitTiming());
                float defenderDuration = Merge(defenderShot, HitStartTime - defenderShot.GetHitTiming());

                duration += Mathf.Max(attackerFinishDuration, defenderDuration);
            }
        }
    }
}
