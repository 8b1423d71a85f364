/*
 * When the trigger's executions yield DropCosmicCube entries, shows a battle log and plays an
 * absorb from the first target into the character. An after-absorb effect, a wind attack and
 * damage on the remaining targets follow. In every case, a landing action on the first target is
 * scheduled at tweenDelay, which grows by the absorb and wind durations, and it brings a floating
 * character back down.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Silvervine.VoiceLogManager;
using UnityEngine;


namespace ClientMV.DuelScene
{
    /// <summary>
    /// 커밍 발터리 전용 Trigger Shot.
    /// </summary>
    public class HomeComingVultrueAbsorbAndDamage : TriggerShotBase
    {
        public HomeComingVultrueAbsorbAndDamage(TriggerPresentationData trigger, List<Slot> targets, Character character, TriggerExecution exec, EvtaRel.Duel.Duel duel)
            : base(trigger)
        {
            // The DropCosmicCube executions taken from exec are handed to the absorb message; a
            // null result skips the whole absorb branch.
            var executionModuleList = exec.Executions.Pop<DropCosmicCube>();
            // tweenDelay starts at FloatingHoldDelay and gains the absorb and wind durations only
            // inside the branch, so without it the landing runs after FloatingHoldDelay alone.
            var tweenDelay = Timing["FloatingHoldDelay"];

            // Trigger Shot
            if (executionModuleList != null)
            {
                var cardNames = BattleLogFactory.Trigger("VultureSpiderManHomecomingAdrianToomes", new List<TargetInfo>());
                messages.Add(duration, new ShowBattleLog(cardNames));

                // Absorb Message
                messages.Add(
                    duration,
                    new HomeComingVultureAbsorbMessage
                    {
                        Trigger = trigger,
                        StartSlot = targets[0],
                        TargetCharacter = character,
                        IsMyPlayer = duel.MyPlayerNo == character.Card.Controller,
                        Execution = executionModuleList,
                    }
                );

                // Additional Trigger Effect
                var afterAbsorb = Prefab["AfterAbsorb"];
                // The effects use their own start keys while tweenDelay sums durations. The two
                // timelines are separate, so changing a start key does not move the landing.
                var afterAbsorbStartTime = Timing["AfterAbsorb"];
                tweenDelay += Timing["AbsorbDuration"];
                TriggerMessage.PlayPrefab(messages, afterAbsorbStartTime, character, afterAbsorb, obj =>
                {
                    MainTextureTargetContainer.Apply(obj, character, "billboard");
                });

                var windAttack = Prefab["WindAttack"];
                var windAttackStartTime = Timing["WindAttackStart"];
                tweenDelay += Timing["WindAttackDuration"];
                TriggerMessage.PlayPrefab(messages, windAttackStartTime, character, windAttack);

                // The first target is the absorb's start slot, so only later targets take damage,
                // at wind start plus wind duration. Example: with 3 targets, indices 1 and 2 are
                // hit.
                if (targets.Count > 1)
                {
                    var hitList = targets.GetRange(1, targets.Count - 1);
                    TriggerMessage.PlayDamaged(messages, windAttackStartTime + Timing["WindAttackDuration"], hitList, trigger.HitData, Prefab["Hit"]);
                }
            }

            // targets[0] is used even outside the branch, so the list needs at least one slot.
            TriggerMessage.PlayAction(messages, tweenDelay, targets[0], slot =>
            {
                // Back state is set from the character's controller before the landing tween
                // plays.
                slot.DetermineBackState(character.Card.Controller, character.Card.Controller == duel.MyPlayerNo, false);
                var transform = character.transform;
                HomeComingVultureLandingAction(character, transform.position).Play();
            });

            duration += trigger.Duration;
        }

        /// <summary>
        /// 떠있으니까, 내려오는 모션이 필요해요. 
        /// </summary>
        public Tween HomeComingVultureLandingAction(Character character, Vector3 position)
        {
            var seq = DOTween.Sequence();

            // When the character is not floating, the sequence stays empty and nothing moves.
            if (character.IsFloating)
            {
                seq.AppendCallbackFix(() =>
                {
                    // Moves down by FloatingDistance (hence the negative sign) over
                    // ReturnDuration, then clears IsFloating so a second call does nothing.
                    character.BounceUp(Timing["ReturnDuration"], -Timing["FloatingDistance"], Easing["ReturnEase"]);
                    character.IsFloating = false;
                });

                // The callback itself takes no time, so this interval keeps the sequence running
                // for ReturnDuration.
                seq.AppendIntervalFix(Timing["ReturnDuration"]);
            }

            return seq;
        }
    }
}
