/*
 * Plays a counter-fire leader skill. It keeps only target slots holding a character controlled by
 * the opponent of usePlayerNo. It highlights those, adds a message carrying both the full and the
 * filtered list, and extends the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;


namespace ClientMV.DuelScene
{
    public class SurturLeaderSkillMessage : TriggerPresentationMessageBase
    {
        public List<Slot> HitTarget;
    }

    class SurturLeaderSkillShot : TriggerShotBase
    {
        public SurturLeaderSkillShot(PlayerNo usePlayerNo, TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            List<Slot> HitTargetlist = new List<Slot>();

            foreach (Slot slot in targets)
            {
                Character character = slot.Character;
                // Example: slots with no character, an own character and an opponent character
                // yield one hit target. Empty slots are skipped before Card is read.
                if (character != null && character.Card.Controller == usePlayerNo.GetOppositePlayerNo())
                {
                    // 敵キャラクターのみにする
                    HitTargetlist.Add(slot);
                }
            }

            // 発動時エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = HitTargetlist });

            // 反撃Fire時の演出
            messages.Add(duration, new SurturLeaderSkillMessage { Trigger = trigger, Targets = targets, HitTarget = HitTargetlist });
            duration += trigger.Duration;
        }
    }
}
