/*
 * Plays the Calamitous Portal trigger in two phases. First the targets disappear, and each removed
 * character is merged as a removal shot. Then each recruited character appears in turn, through a
 * recruit shot followed by an appear message for its slot. The recruit shots take the default
 * card's appear data with its material, effect, duration and delay set to empty or zero.
 */
using System.Collections.Generic;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class CalamitousPortalTriggerShot_Remake : TriggerShotBase
	{
		public CalamitousPortalTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets, List<RecruitCharacterScript> recruits, EnumDictionary<SlotEnum, Slot> recruitSlots, EvtaRel.Duel.Duel duel, List<RemoveCharacter> removeCharacters) : base(trigger)
		{
			var data = CardDataRepository.GetCardPresentationData("Default");
			var delay = MakeAppearPresentationData(data);
			Dictionary<string, float> timing = trigger.TriggerTiming;

			// disappear
			messages.Add(duration, new TriggerStartEffect() { HitBlinkList = targets, Trigger = trigger });
			messages.Add(duration, new CalamitousPortalDisappearTriggerMessage() { Targets = targets, Trigger = trigger });
			// Removals start 0.4 before DisappearEnd. With a DisappearEnd of 1.5, they are all
			// merged at 1.1, and the recruit phase starts at 1.5.
			var tempDur = timing["DisappearEnd"] - 0.4f;
			foreach (var remove in removeCharacters)
			{
				var shot = new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false);
				Merge(shot, tempDur);
			}
			duration += timing["DisappearEnd"];

			// recruit
			foreach (var recruit in recruits)
			{
				var cardDesc = duel.FindCardDesc(recruit.CardId);
				var shot = new RecruitCharacterScriptTriggerShot(duel, recruit.SlotEnum, cardDesc, delay, false, 0);
				// Each recruit starts where the previous recruit's EachRecruitDelay left off. Its
				// appear message is placed at the time Merge returns.
				duration = Merge(shot, duration);
				messages.Add(duration, new CalamitousPortalAppearEachTriggerMessage() { Trigger = trigger, Target = recruitSlots[recruit.SlotEnum] });
				duration += timing["EachRecruitDelay"];
			}
			duration += timing["EachDuration"];
		}

		private CharacterAppear MakeAppearPresentationData(CardPresentationData data)
		{
			var appear = data.Common.Appear.GetClone();
			SetValue<string>(appear, "Material", "");
			SetValue<float>(appear, "Duration", 0f);
			SetValue<float>(appear, "Delay", 0f);
			SetValue<string>(appear, "Effect", "");
			return appear;
		}

		/// <summary>
		/// Sets a property by name through reflection. A name with no matching public property
		/// makes GetProperty return null, and the SetValue call then throws.
		/// </summary>
		void SetValue<T>(object obj, string propertyName, T value)
		{
			obj.GetType().GetProperty(propertyName).SetValue(obj, value);
		}
	}
}
