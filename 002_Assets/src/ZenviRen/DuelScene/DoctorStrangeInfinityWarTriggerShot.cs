/*
 * Shows a resource drop followed by a summon. A leader resource message plays at ResourceDownTime
 * and a start effect at StartTiming. At SummonTiming a recruit shot is merged in, and a summon
 * prefab is bound to the first target's character image. MakeAppearPresentationData clones the
 * default card's appear settings and blanks them through SetValue.
 */
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;
using UnityEngine.UI;

namespace ZenviRen.DuelScene
{
    public class DoctorStrangeInfinityWarTriggerShot : TriggerShotBase
    {
        public DoctorStrangeInfinityWarTriggerShot(TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets, RecruitCharacterScript recruit, SetPlayerResourceCount setPlayerResource, Duel duel) : base(trigger)
        {
            this.messages.Add(base.Timing["ResourceDownTime"], new SetLeaderResourceMessage
            {
                Player = setPlayerResource.PlayerNo,
                ResultResourceCount = setPlayerResource.ResultResourceCount,
                ChangeResourceCount = setPlayerResource.ChangeResourceCount,
                FromSlotEnum = setPlayerResource.FromSlotEnum,
                IsBattleLineAttack = setPlayerResource.IsMuteGetResourceVoice,
                PlayEffect = true
            });
            TriggerMessage.PlayPrefab(this.messages, base.Timing["StartTiming"], from, base.Prefab["StartEffect"], null, false);
            var timing = base.Timing["SummonTiming"];
            var cardPresentationData = ZenviRen.Data.DB.CardDataRepository.GetCardPresentationData("Default");
            // The appear data is cleared so the recruited character appears with no material,
            // duration, delay or effect of its own. The summon prefab below supplies the visual.
            var data = this.MakeAppearPresentationData(cardPresentationData);
            var cardDesc = duel.FindCardDesc(recruit.CardId);
            RecruitCharacterScriptTriggerShot shot = new RecruitCharacterScriptTriggerShot(duel, recruit.SlotEnum, cardDesc, data, false, 0f);
            // Merges the recruit shot into this one, starting at SummonTiming.
            base.Merge(shot, timing);
            // Only the first target is used, so an empty list throws here.
            var targetSlot = targets[0];
            TriggerMessage.PlayPrefab(this.messages, timing, targetSlot, base.Prefab["SummonEffect"], delegate(GameObject obj)
            {
                // Moves the effect to the first child position in its parent, so Unity UI draws it
                // behind its siblings.
                obj.transform.SetAsFirstSibling();
                var component = targetSlot.Character.Figure.Image as Image;
                PlayableDirectorHelper component2 = obj.GetComponent<PlayableDirectorHelper>();
                // Binds the character's Image to track 0 of the effect's timeline. The completion
                // callback clears that binding once playback ends.
                component2.SetGenericBinding(0, component.gameObject);
                component2.AddOnComplete(delegate
                {
                    component2.SetGenericBinding(0, null);
                });
            });
            this.duration += base.Trigger.Duration;
        }

        /// <summary>
        /// Sets Material and Effect to empty strings and Duration and Delay to zero on a clone of
        /// the card's appear data, and returns that clone.
        /// </summary>
        private CharacterAppear MakeAppearPresentationData(CardPresentationData data)
        {
            CharacterAppear clone = data.Common.Appear.GetClone();
            this.SetValue(clone, "Material", "");
            this.SetValue(clone, "Duration", 0f);
            this.SetValue(clone, "Delay", 0f);
            this.SetValue(clone, "Effect", "");
            return clone;
        }

        /// <summary>
        /// Sets a property by name through reflection. If the type has no such property,
        /// GetProperty returns null and the call throws a NullReferenceException.
        /// </summary>
        private void SetValue<TType>(object obj, string propertyName, TType value)
        {
            obj.GetType().GetProperty(propertyName).SetValue(obj, value);
        }
    }
}
