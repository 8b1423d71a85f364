/*
 * Builds the Corvus melee leader attack. A CorvusCombatLeaderMessage carrying the attacker's slot
 * and the presentation data is queued at SwingStartTime, then a hit effect plays on the defender
 * at the base melee hit time.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CorvusCombatLeaderMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
    }
    public class CorvusCombatLeaderShot : MeleeCombatShotBase
    {
        public CorvusCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            messages.Add(data.Timing["SwingStartTime"],new CorvusCombatLeaderMessage
            {
                From = Attacker.GetSlot(),
                Data = data,
            });
            
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
