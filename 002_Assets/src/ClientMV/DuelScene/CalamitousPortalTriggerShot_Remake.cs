/*
 * Stages a portal trigger that removes characters and recruits new ones. Targets blink and vanish,
 * and each removal is placed shortly before the disappearance ends. Recruits then appear one at a
 * time, each followed by its own appear message. Their appear data comes from GetClone on the
 * Default card's appear settings, with material, effect, duration and delay blanked through
 * reflection.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class CalamitousPortalDisappearTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class CalamitousPortalAppearEachTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
    }

    public class CalamitousPortalTriggerShot_Remake : TriggerShotBase
    {
        public CalamitousPortalTriggerShot_Remake(TriggerPresentationData trigger,
                      List<Slot> targets, 
                      List<RecruitCharacterScript> recruits,
                      EnumDictionary<SlotEnum, Slot> recruitSlots, 
                      Duel duel, 
                      List<RemoveCharacter> removeCharacters) : base(trigger)
        {
            var defaultData = CardDataRepository.GetCardPresentationData("Default");
            var appear = MakeAppearPresentationData(defaultData);

            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect {HitBlinkList = targets, Trigger = trigger});

            messages.Add(duration, new CalamitousPortalDisappearTriggerMessage
            {
                Targets = targets,
                Trigger = trigger
            });

            // Removals begin 0.4 before DisappearEnd and ignore the merge result. With
            // DisappearEnd at 1.0, every removal is merged at 0.6, all at the same moment.
            var time = timing["DisappearEnd"] - 0.4f;
            foreach (var removeCharacter in removeCharacters)
            {
                var shot = new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum, false);
                Merge(shot, time);
            }

            duration += timing["DisappearEnd"];

            foreach (var recruit in recruits)
            {
                var cdesc = duel.FindCardDesc(recruit.CardId);
                var shot = new RecruitCharacterScriptTriggerShot(duel, recruit.SlotEnum, cdesc, appear, false);

                // Recruits are chained. Each merge starts at the current duration, its appear
                // message follows at the returned time, and EachRecruitDelay is added before the
                // next recruit.
                duration = Merge(shot, duration);

                messages.Add(duration, new CalamitousPortalAppearEachTriggerMessage
                {
                    Trigger = trigger,
                    Target = recruitSlots[recruit.SlotEnum],
                });

                duration += timing["EachRecruitDelay"];
            }

            // EachDuration is added once after the last recruit, not once per recruit.
            duration += timing["EachDuration"];
        }

        private CharacterAppear MakeAppearPresentationData(CardPresentationData data)
        {
            var clone = data.Common.Appear.GetClone();

            SetValue(clone, "Material", string.Empty);
            SetValue(clone, "Duration", 0f);
            SetValue(clone, "Delay", 0f);
            SetValue(clone, "Effect", string.Empty);

            return clone;
        }

        /// <summary>
        /// Sets a public property by name through reflection. An unknown name makes GetProperty
        /// return null, so the call throws. The value must also be assignable to the property's
        /// type, so Duration and Delay need float properties.
        /// </summary>
        private void SetValue<T>(object obj, string propertyName, T value)
        {
            obj.GetType().GetProperty(propertyName).SetValue(obj, value);
        }
    }
}
