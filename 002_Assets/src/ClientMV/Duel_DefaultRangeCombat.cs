/*
 * Default ranged attack. On top of what the base shot queues, it plays the Hit prefab on the
 * defender at OnHitStart, but only when the data has a Hit prefab entry.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 遠距離攻撃のデフォルト
        /// </summary>
        public class DefaultRangeCombat : RangeCombatShotBase
        {
            public DefaultRangeCombat(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                if (data.Prefab.ContainsKey("Hit"))
                {
                    TriggerMessage.PlayPrefab(messages, OnHitStart, defender, Prefab["Hit"]);
                }
            }
        }
    }
}
