/*
 * Builds Doctor Strange's recruit trigger. It queues a leader resource change at ResourceDownTime
 * and plays a start effect at the source. At SummonTiming it merges in a recruit-character shot
 * whose appear presentation has been stripped down, together with a summon effect on the first
 * target slot. That effect's director is bound to the summoned character's figure image while it
 * plays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class DoctorStrangeInfinityWarTriggerShot : TriggerShotBase
    {
        public DoctorStrangeInfinityWarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, RecruitCharacterScript recruit, SetPlayerResourceCount setPlayerResource, Duel duel) : base(trigger)
        {
            // The resource change plays its effect and is timed independently of the summon.
            messages.Add(Timing["ResourceDownTime"], new SetLeaderResourceMessage()
            {
                Player = setPlayerResource.PlayerNo,
                ResultResourceCount = setPlayerResource.ResultResourceCount,
                ChangeResourceCount = setPlayerResource.ChangeResourceCount,
                FromSlotEnum = setPlayerResource.FromSlotEnum,
                IsBattleLineAttack = setPlayerResource.IsMuteGetResourceVoice,
                PlayEffect = true
            });

            TriggerMessage.PlayPrefab(messages, Timing["StartTiming"], from, Prefab["StartEffect"]);
            var time = Timing["SummonTiming"];

            // The "Default" card's appear data serves as a template, whichever card is recruited.
            var cardData = CardDataRepository.GetCardPresentationData("Default");
            var appearData = MakeAppearPresentationData(cardData);

            // ------RecruitCharacterPresentation.cs
            var targetCardDesc = duel.FindCardDesc(recruit.CardId);
            var script = new RecruitCharacterScriptTriggerShot(duel, recruit.SlotEnum, targetCardDesc, appearData, false);
            // Merged at SummonTiming so that the recruit presentation lines up with the summon
            // effect below.
            Merge(script, time);

            // Only the first target gets the summon effect; an empty list throws
            // ArgumentOutOfRangeException.
            var targetSlot = targets[0];
            TriggerMessage.PlayPrefab(messages, time, targetSlot, Prefab["SummonEffect"], (obj) =>
            {
                // Moving the effect to first sibling makes it draw behind its UI siblings.
                obj.transform.SetAsFirstSibling();

                var genericImage = targetSlot.Character.Figure.Image;
                var helper = obj.GetComponent<PlayableDirectorHelper>();
                // Binds track 0 of the effect's director to the figure image, so the timeline
                // animates that image.
                helper.SetGenericBinding(0, genericImage.gameObject);
                helper.AddOnComplete(() =>
                {
                    // Clears the binding on completion, so the director no longer drives the
                    // image.
                    helper.SetGenericBinding(0, null);
                });
            });

            duration += Trigger.Duration;
        }

        private CharacterAppear MakeAppearPresentationData(CardPresentationData data)
        {
            // Cloned so the cached card data stays unchanged by the edits below.
            CharacterAppear appearData = data.Common.Appear.GetClone();
            
            // Material and Effect are emptied and Duration and Delay zeroed, so the appear step
            // adds no extra visual or time.
            SetValue(appearData, "Material", string.Empty);
            SetValue(appearData, "Duration", 0.0f);
            SetValue(appearData, "Delay", 0.0f);
            SetValue(appearData, "Effect", string.Empty);

            return appearData;
        }

        private void SetValue<T>(object obj, string propertyName, T value)
        {
            // The property is looked up by name; if it is missing, GetProperty returns null and
            // this line throws NullReferenceException.
            obj.GetType().GetProperty(propertyName).SetValue(obj, value);
        }
    }
}
