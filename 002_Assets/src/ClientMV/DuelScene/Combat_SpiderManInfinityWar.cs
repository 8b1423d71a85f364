/*
 * Adds a combat message that also carries the local player's number, and a melee shot that queues
 * it after the base constructor's setup. The shot then plays the Hit prefab on the defender at
 * OnHitStart.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class SpiderManInfinityWarCombatMessage : CombatMessageBase 
    { 
        // 내 정보가 필요하므로
        public PlayerNo MyPlayerNo;

        public SpiderManInfinityWarCombatMessage() { }
    }
    public class SpiderManInfinityWarCombatShot : MeleeCombatShotBase
    {
        public SpiderManInfinityWarCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender,PlayerNo myPlayerNo) : base(data, attacker, defender)
        {
            // Queued at the time held in duration once the base constructor has run, carrying the
            // attack data and the player number.
            messages.Add(duration, new SpiderManInfinityWarCombatMessage()
            {
                Data = data,
                Attacker = attacker,
                Defender = defender,
                MyPlayerNo = myPlayerNo
            });
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
