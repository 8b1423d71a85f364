/*
 * Subtype of PlayPrefabCombatMessage that adds no members of its own.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 戦闘対象(Target)にトリガーのエフェクト(Prefab)を出す。PlayPrefabCombatMessage を項目で組み立てる形
    /// </summary>
    public class PlayTriggerPrefabMessage : PlayPrefabCombatMessage
    {
        /// <summary>
        /// Gives null for all three base constructor arguments.
        /// </summary>
        public PlayTriggerPrefabMessage()
            : base(null, null, null)
        {
        }
    }
}
