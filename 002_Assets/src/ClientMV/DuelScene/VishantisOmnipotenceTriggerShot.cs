/*
 * Plays a UI begin effect on the front layer, then a looping UI effect at the root. That loop's
 * timeline is resumed once by a handler when the phase is set to TurnEndPhase. On the recruit
 * candidate slots, a begin prefab plays and then a custom loop message is sent. The shot ends
 * trigger.Duration after its start.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 万能なるビシャンティ トリガーショット
    /// </summary>
    public class VishantisOmnipotenceTriggerShot : TriggerShotBase
    {
        public VishantisOmnipotenceTriggerShot(TriggerPresentationData trigger, List<Slot> recruitCandidates)
            : base(trigger)
        {
            TriggerMessage.PlayPrefabUI(messages, Timing["FrontBeginStartTime"], Prefab["FrontBegin"], EffectUIPosition.FrontLayer);
            TriggerMessage.PlayPrefabUI(messages, Timing["FrontLoopStartTime"], Prefab["FrontLoop"], EffectUIPosition.Root, null,
                (obj) =>
                {
                    var helper = obj.GetComponent<PlayableDirectorHelper>();
                    // Only a move to TurnEndPhase matches, so the loop can outlive this shot and
                    // run until the turn ends.
                    DynamicHandler.SetOneTimeHandler((SetPhaseMessage msg) => { return msg.PhaseToSet == Phase.TurnEndPhase; }, (msg) =>
                    {
                        helper.Resume();
                    });
                });

            TriggerMessage.PlayPrefab(messages, Timing["SlotBeginStartTime"], recruitCandidates, Prefab["SlotBegin"]);
            // The slot loop goes through a custom message at "SlotLoopStartTime" rather than a
            // direct prefab.
            TriggerMessage.CreateCustomMessage<VishantisOmnipotenceTriggerMessage>(messages, Timing["SlotLoopStartTime"], trigger, null, recruitCandidates);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
