/*
 * Plays one melee attack per target, in order, using the source card's combat presentation data.
 * Each round sends a melee attack message, a slash effect turned toward the target and a damage
 * hit. The next round starts after the backstep, advance and return durations. The total of all
 * rounds becomes the shot's added length.
 */
using System;
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;

namespace ZenviRen.DuelScene
{
    public class DraxInfinityWarTriggerShot : TriggerShotBase
    {
		public DraxInfinityWarTriggerShot(TriggerPresentationData trigger, int sourceCardId, string sourceCardName, Slot from, List<Slot> targets) : base(trigger)
        {
            // The source card name picks the card's presentation data, and that data's combat
            // character name then selects the melee timings.
            CardPresentationData cardPresentationData = CardDataRepository.GetCardPresentationData(sourceCardName);
            var combatPresentationData = ZenviRen.Data.DB.CardDataRepository.GetCombatPresentationData(cardPresentationData.CombatData.CombatCharacterPresName);
            float num = 0f;
            using (List<Slot>.Enumerator enumerator = targets.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Slot target = enumerator.Current;
                    this.messages.Add(num, new CharacterMeleeAttackMessage
                    {
                        CardID = sourceCardId,
                        PresentationData = combatPresentationData.MeleeAttackData,
                        TargetSlotEnum = target.Index,
                        ShowRedBlink = false
                    });
                    TriggerMessage.PlayPrefab(this.messages, num + this.Timing["SlashStartTime"], from, this.Prefab["Slash"], delegate(GameObject obj)
                    {
                        Vector3 position = from.transform.position;
                        Vector3 position2 = target.transform.position;
                        // Rotates the slash around Y to the angle of the source-to-target line on
                        // the XZ plane.
                        float y = TriggerPrefabHelper.CalculateXZPlaneAngle(position, position2);
                        TransformSelector.Apply(obj, y);
                    });
                    TriggerMessage.PlayDamaged(this.messages, num + this.Timing["HitStartTime"], target, trigger.HitData, this.Prefab["Hit"]);
                    // Rounds run back to back. With backstep 0.2, advance 0.3 and return 0.3, the
                    // second target's attack starts at 0.8 and its hit at 0.8 plus HitStartTime.
                    num += combatPresentationData.MeleeAttackData.Backstep.BackstepDuration;
                    num += combatPresentationData.MeleeAttackData.Advance.AdvanceDuration;
                    num += combatPresentationData.MeleeAttackData.Return.ReturnDuration;
                }
            }
            // With no targets num stays 0, so nothing is added.
            this.duration += num;
        }
    }
}
