/*
 * Builds a Whiplash melee attack. A WhiplashCombatMessage aimed at the defender's target point,
 * and flagged with whether the defender is a leader, starts at the current timeline end; then a
 * hit effect plays on the defender at the base hit time.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class WhiplashCombatMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
        public bool IsLeader;
    }
    public class WhiplashCombatShot : MeleeCombatShotBase
    {
        public WhiplashCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // Turns off the start blink before any message is queued.
            UseStartBlink = false;
            messages.Add(duration,new WhiplashCombatMessage
            {
                From = attacker.GetSlot(),
                TargetPosition = defender.GetTargetPosition(),
                Data = data,
                IsLeader = defender.IsLeader
            });
            
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
