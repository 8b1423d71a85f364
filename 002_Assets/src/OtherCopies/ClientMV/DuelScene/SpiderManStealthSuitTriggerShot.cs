/*
 * Plays a slow-cut message followed by two resource gauge updates. The message sets IsMyCharacter
 * when the leader's player is the duel's turn side. Both updates come from
 * setPlayerResourceCounts, which must hold at least two entries. Each is merged at a start time
 * summed from the trigger's timing table, and the second start time adds the return time, a delay
 * and the projectile duration to the first.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class SpiderManStealthSuitTriggerShot : TriggerShotBase
    {
        public SpiderManStealthSuitTriggerShot(TriggerPresentationData trigger, Leader leader, Slot from,Duel duel, List<SetPlayerResourceCount> setPlayerResourceCounts) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            
            //スローカット再生(ゲージ演出のためIsMyCharacterを立てる)
            messages.Add(
                duration, new SpiderManStealthSuitTriggerMessage()
                {
                    Trigger = trigger,
                    Leader = leader,
                    From = from,
                    IsMyCharacter = leader.PlayerNo == duel.TurnSide
                });

            // These times are read from trigger.TriggerTiming directly, while the other keys in
            // this constructor go through the Timing table.
            var timingTable = trigger.TriggerTiming;

            //RRゲージ演出再生開始
            float resourceStartTime = timingTable["EffectStartTime"] 
                                      + timingTable["WebShootingStartTime"] 
                                      + timingTable["WebShootingDuration"]
                                      //糸の移動時間待つ
                                      + timingTable["WebHoldDuration"];
            
            // For example, EffectStartTime 0.2, WebShootingStartTime 0.3, WebShootingDuration 0.5
            // and WebHoldDuration 0.4 put the first update at 1.4.
            Merge(setPlayerResourceCounts[0], duel, resourceStartTime);

            //RSゲージ演出再生開始
            float shootResourceStartTime = timingTable["EffectStartTime"] 
                                           + timingTable["WebShootingStartTime"] 
                                           + timingTable["WebShootingDuration"]
                                           + timingTable["WebHoldDuration"]
                                           + timingTable["WebReturnDuration"]
                                           + timingTable["ShootResourceDelay"]
                                           + trigger.ProjectileData.CurrentProjectileData.Duration;
            
            // Continuing that example, WebReturnDuration 0.3, ShootResourceDelay 0.1 and a
            // projectile duration of 0.6 put the second update at 1.4 + 1.0 = 2.4.
            Merge(setPlayerResourceCounts[1], duel, shootResourceStartTime);

            // The shot's length ends when the second update starts, not at trigger.Duration.
            duration += shootResourceStartTime;
        }
    }
}
