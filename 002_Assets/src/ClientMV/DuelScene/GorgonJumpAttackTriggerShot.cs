/*
 * Plays a jump attack. The source blinks and a start effect plays, then at "JumpStartTime" the
 * character rises and scales up and comes back down to where it began. Target slots shake at their
 * own start time. At "HitStartTime" the landing and attack prefabs play on the source, and hit
 * prefabs and damage land on all targets together. The shot ends trigger.Duration after its start.
 */
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ゴルゴン ジャンプアタックトリガーショット
    /// </summary>
    public class GorgonJumpAttackTriggerShot : TriggerShotBase
    {
        public GorgonJumpAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"], null);

            //ジャンプ
            TriggerMessage.PlayAction(messages, Timing["JumpStartTime"], from,
                (slot) =>
                {
                    // An empty slot skips only the jump; the other scheduled effects still play.
                    if (slot.Character == null)
                    {
                        return;
                    }

                    var charaTransform = slot.Character.transform;

                    // The start position and scale are read when the action runs, so the descent
                    // returns to where the jump actually began.
                    var initPos = charaTransform.position;
                    var initScale = charaTransform.localScale;
                    var seq = DOTween.Sequence();

                    seq.AppendCallbackFix(() =>
                    {
                        // The rise is relative: the character moves up by UpHeight from its
                        // current position while scaling toward Scale.
                        charaTransform.DOMove(Vector3.up * Timing["UpHeight"], Timing["UpDuration"]).SetEase(Easing["UpEasing"]).SetRelative();
                        charaTransform.DOScale(Timing["Scale"], Timing["UpDuration"]).SetEase(Easing["UpEasing"]);
                    });

                    // Waits out the rise before queuing the descent; without this gap both tweens
                    // would start together and fight over the transform.
                    seq.AppendIntervalFix(Timing["UpDuration"]);
                    seq.AppendCallbackFix(() =>
                    {
                        // The descent uses absolute targets, restoring the captured position and
                        // scale even if the rise was cut short.
                        charaTransform.DOMove(initPos, Timing["DownDuration"]).SetEase(Easing["DownEasing"]);
                        charaTransform.DOScale(initScale, Timing["DownDuration"]).SetEase(Easing["DownEasing"]);
                    });
                }
            );

            //振動
            TriggerMessage.PlayAction(messages, Timing["SlotShakeStartTime"], targets,
                (slot) =>
                {
                    // The DOTween arguments here are a randomness of 90, no snapping and fade-out
                    // on, so the shake dies down over ShakeDuration.
                    slot.transform.DOShakePosition(Timing["ShakeDuration"], Timing["ShakeStrength"], (int)Timing["ShakeVibrato"], 90, false, true);
                });

            // These times are not derived from the jump timings, so the landing matches the
            // descent only as far as the configured values agree.
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], from, Prefab["OnLanding"], null);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], from, Prefab["StartAttack"], null);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], targets, Prefab["Hit"], null);
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], targets, Prefab["Attack"], null);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
