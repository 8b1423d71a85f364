/*
 * Builds a melee ThunderBall attack. A ThunderBallCombatMessage with the attacker slot and the
 * whole defender starts at the current timeline end, then a hit effect plays on the defender at
 * the base melee hit time.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ThunderBallCombatMessage : PresentationMessageBase
    {
        public Slot From;
        /// <summary>
        /// The defender is kept whole rather than reduced to a position.
        /// </summary>
        public CombatTargetData Defender;
        public CombatPresentationData Data;
    }
    public class ThunderBallCombatShot : MeleeCombatShotBase
    {
        public ThunderBallCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            messages.Add(duration,new ThunderBallCombatMessage
            {
                From = attacker.GetSlot(),
                Defender = defender,
                Data = data
            });
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
