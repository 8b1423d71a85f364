/*
 * Highlights the target slots and plays a scan prefab on one side's life gauge, chosen by whether
 * the leader is the opponent. It then extends the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// レッドスカルのリーダースキル演出
    /// </summary>
    public class RedSkullLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public RedSkullLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {

            // 発動時演出
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // スキャン
            if (leader.IsOpponent)
            {
                // An opponent leader gets OppScan on the Player2 life gauge; otherwise MyScan
                // plays on the Player1 gauge. The player is fixed by side rather than read from
                // the leader.
                TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"], EffectUIPosition.LifeGauge, PlayerNo.Player2);
            }
            else
            {
                TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"], EffectUIPosition.LifeGauge, PlayerNo.Player1);
            }

            duration += trigger.Duration;
        }
    }
}
