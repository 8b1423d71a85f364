/*
 * Shows a card at the center of the screen for a shadow strike and, if any leaders are hit, plays
 * a leader attack. The center-card message carries a callback. That callback builds a
 * ShadowStrikeTriggerMessage holding the GameObject it receives and dispatches it. The leader
 * stage adds its own duration only when it runs.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ShadowStrikeTriggerMessage : PresentationMessageBase
    {
        public GameObject CardHolder;
        public TriggerPresentationData Trigger;
    }

    public class ShadowStrikeLeaderTriggerMessage : PresentationMessageBase
    {
        public List<Leader> LeaderTargets;
        public TriggerPresentationData Trigger;
        public bool IsFromMyPlayer;
    }

    public class ShadowStrikeTriggerShot : TriggerShotBase
    {
        public ShadowStrikeTriggerShot(TriggerPresentationData trigger, PlayerNo playerNo, CardDesc cardDesc, List<Leader> leaderTargets, bool isFromMyPlayer):base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new ShowCenterCardFromLibraryMessage
            {
                Player = playerNo,
                CardToShow = cardDesc,
                IsRemove = false,
                OnInitialize = delegate(GameObject holder)
                {
                    ShadowStrikeTriggerMessage message = new ShadowStrikeTriggerMessage
                    {
                        CardHolder = holder,
                        Trigger = trigger,
                    };

                    message.Dispatch();
                },
                RemoveDelay = timing["DestroyStartTime"] - timing["EffectStartTime"]
            });
            duration += trigger.Duration;

            // An empty leader list skips both the attack message and its extra duration. A null
            // list would throw here.
            if (leaderTargets.Count != 0)
            {
                messages.Add(timing["LeaderAttackStartTime"], new ShadowStrikeLeaderTriggerMessage
                {
                    LeaderTargets = leaderTargets,
                    Trigger = trigger,
                    IsFromMyPlayer = isFromMyPlayer,
                });

                duration += trigger.TriggerTiming["LeaderAttackDuration"];
            }
        }
    }
}
