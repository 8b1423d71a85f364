/*
 * Chooses a buff or a debuff presentation from the sign of the attack adjustment. For a positive
 * value it plays the slot and character buff prefabs at "BuffStartTime", textures the buff from
 * the character, shakes the slot and adds the trigger's duration. Otherwise it waits
 * "DebuffStartTime" and plays the debuff prefab there.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// アレス 調整攻撃トリガーショット
    /// </summary>
    public class AresAdjustAttackTriggerShot : TriggerShotBase
    {
        public AresAdjustAttackTriggerShot(TriggerPresentationData trigger, Slot from, int adjAtkValue)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            // Zero takes the debuff branch: adjAtkValue 0 is not greater than 0.
            if (adjAtkValue > 0)
            {
                TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["BuffSlot"], null);
                TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"], (obj) =>
                {
                    MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
                });

                TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], from, Timing["ShakeDuration"], Timing["ShakeStrength"],
                    Timing["ShakeVibrato"]);

                //可変尺
                duration += trigger.Duration;
            }
            else
            {
                // Duration is advanced before the prefab is scheduled, so the debuff starts at the
                // new end time; for example, 0 plus a DebuffStartTime of 0.3 gives 0.3.
                // Trigger.Duration is not added on this path.
                duration += Timing["DebuffStartTime"];
                TriggerMessage.PlayPrefab(messages, duration, from, Prefab["Debuff"]);
            }
        }
    }
}
