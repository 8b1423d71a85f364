/*
 * Adds an effect highlight and a buff message on the target slots at the current duration, after
 * any base start effect. It then extends the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class CaptainMarvelLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public CaptainMarvelLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader from)
            : base(trigger, from)
        {
            // 効果エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // Buff
            messages.Add(duration, new BuffTriggerMessage { Trigger = trigger, Targets = targets });

            duration += trigger.Duration;
        }
    }
}
