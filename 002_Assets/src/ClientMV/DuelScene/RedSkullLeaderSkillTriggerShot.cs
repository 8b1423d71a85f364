/*
 * Leader skill shot that effect-blinks the target slots, then plays a scan prefab at the life
 * gauge. The scan is placed at the ScanStartTime timing rather than the running time, which
 * afterwards grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class RedSkullLeaderSkillTriggerShot : LeaderSkillShotBase
    {


        public RedSkullLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, EffectBlinkList = targets });

            const string MY_SCAN = "MyScan";
            const string OPP_SCAN = "OppScan";

            // When the leader is the opponent, the OppScan prefab plays for Player2. Otherwise the
            // MyScan prefab plays for Player1.
            if (leader.IsOpponent)
            { 
                TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab[OPP_SCAN], EffectUIPosition.LifeGauge,PlayerNo.Player2); 
            }
            else
            { 
                TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab[MY_SCAN], EffectUIPosition.LifeGauge,PlayerNo.Player1); 
            }
            
            duration += trigger.Duration;
        }


        }

    }
