/*
 * Plays the common leader skill effect only when FeatureMatrix is "Dev". It looks up common
 * presentation data by the skill trigger's presentation name. If found, it adds a message for the
 * given player and lengthens the shot.
 */
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using Melvezo.GameSystem;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    class YmirLeaderSkillShot : TriggerShotBase
    {
        public YmirLeaderSkillShot(PlayerNo playerNo, Trigger leaderSkillTrigger, TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            if(Config.Get("FeatureMatrix") == "Dev")
            {
                // 共通演出せっていがあるなら
                TriggerPresentationData commonLeaderSkillTriggerData = CardDataRepository.GetTriggerPresentationData(leaderSkillTrigger.GetPresentationName());
                // When no data matches the name, nothing is added and duration stays as it was.
                // When data is found, the shot still grows by this trigger's Duration, not by the
                // common data's.
                if (commonLeaderSkillTriggerData != null)
                {
                    messages.Add(duration, new PlayCommonLeaderSkillEffectMessage { TargetPlayer = playerNo, Trigger = commonLeaderSkillTriggerData });
                    duration += trigger.Duration;
                }
            }
        }
    }
}
