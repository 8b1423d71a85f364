/*
 * Carries a leader and its trigger presentation data as one presentation message, and the
 * constructor stores both references as passed, without checks.
 */
using ClientMV.Data;
using EvtaRel;
using Melvezo;
using UnityEngine;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class LeaderSkillStartTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public LeaderSkillStartTriggerMessage(Leader leader, TriggerPresentationData trigger)
        {
            Leader = leader;
            Trigger = trigger;
        }
    }
}
