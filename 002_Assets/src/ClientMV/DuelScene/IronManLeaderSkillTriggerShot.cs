/*
 * Plays a leader skill message with targets and trigger, extending the shot by the trigger's
 * Duration. The FeatureMatrix config value decides whether the message plays at all.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class IronManLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// アイアンマンスキル演出
    /// </summary>
    class IronManLeaderSkillShot : LeaderSkillShotBase
    {
        public IronManLeaderSkillShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            // Any FeatureMatrix value other than "Trial" plays the message. In Trial no message is
            // added and the shot just waits 0.3.
            if( GameSystem.Config.Get("FeatureMatrix") != "Trial" )
            {
                messages.Add(duration, new IronManLeaderSkillTriggerMessage { Targets = targets, Trigger = trigger });
                duration += trigger.Duration;
            }
            else
            {
                duration += 0.3f;
            }
        }
    }
}
