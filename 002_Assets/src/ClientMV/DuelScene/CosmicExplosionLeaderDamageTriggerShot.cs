/*
 * Sends the leader damage message for all targets and the stack count at the current time. It then
 * waits for the full hit sequence and plays the leaders' damage reaction at its end.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 宇宙の大爆発 リーダーダメージトリガーショット
    /// </summary>
    public class CosmicExplosionLeaderDamageTriggerShot : TriggerShotBase
    {
        public CosmicExplosionLeaderDamageTriggerShot(TriggerPresentationData trigger, List<Leader> targets, int stackCount)
            : base(trigger)
        {
            //リーダーのレイヤー操作のため、SetPhaseMessageの直前で発信させる
            messages.Add(duration, new CosmicExplosionLeaderDamageTriggerMessage() { Trigger = trigger, Targets = targets, StackCount = stackCount});

            // The key is built from the stack count. For example, stackCount 3 reads "HitCount3",
            // and with HitInterval 0.2 and a count of 3 the wait is 0.6.
            duration += Timing["HitInterval"] * Timing["HitCount" + stackCount];

            TriggerMessage.PlayDamagedLeader(messages, duration, targets, null);
        }
    }
}
