/*
 * Builds the presentation timelines for an end-game trigger. The first shot queues one message
 * with the leader HP change, the leader and a count at the start timing. The second shot stages a
 * recruit summon. It takes the default card's appearance, blanks its material, effect, duration
 * and delay, merges the recruit shot at the summon timing, and plays a summon effect on the
 * recruited slot at that same timing. Both shots extend their duration by the trigger's full
 * duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class AvengersAssembleEndGameMessage : TriggerPresentationMessageBase
	{
		public SetLeaderHp SetLeaderHp;
		public Leader Leader;
		public int Count;
	}

	public class AvengersAssembleEndGameTriggerShot : TriggerShotBase
	{
		public AvengersAssembleEndGameTriggerShot(TriggerPresentationData trigger, SetLeaderHp setLeaderHp, Leader leader, int count) : base(trigger)
		{
			// The message starts at StartTiming, but the duration below grows by the whole trigger
			// duration, not by StartTiming.
			messages.Add(Timing["StartTiming"], new AvengersAssembleEndGameMessage { Trigger = trigger, SetLeaderHp = setLeaderHp, Leader = leader, Count = count});
			duration += Trigger.Duration;
		}
	}

	public class AvengersAssembleEndGameTriggerCardTriggerShot : TriggerShotBase
	{
		public AvengersAssembleEndGameTriggerCardTriggerShot(TriggerPresentationData trigger, RecruitCharacterScript recruit, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			// The merged recruit shot and the summon effect both start at this value, so they
			// begin together.
			float summonTiming = Timing["SummonTiming"];
			BattlefieldModule battlefieldModule = GameSystem.FindModule<BattlefieldModule>();

			//1.데이터 조작
			CardPresentationData cardData = CardDataRepository.GetCardPresentationData("Default");

			//2.캐릭터 등장 연출 과 관련된 데이터 조작
			CharacterAppear defaultAppear = MakeAppearPresentationData(cardData);

			//3.소환 연출
			EvtaRel.CardDesc cardDesc = duel.FindCardDesc(recruit.CardId);
			// The recruit shot gets the blanked appearance instead of the card's own appearance
			// data.
			RecruitCharacterScriptTriggerShot recruitCharacterScriptTriggerShot = new RecruitCharacterScriptTriggerShot(duel, recruit.SlotEnum, cardDesc, defaultAppear);
			Merge(recruitCharacterScriptTriggerShot, summonTiming);

			//4.소환 후 이펙트 연출
			Slot targetSlot = battlefieldModule.GetSlot(recruit.SlotEnum);
			TriggerMessage.PlayPrefab(messages, summonTiming, targetSlot, Prefab["SummonEffect"], (obj) => {
				// Moving the effect to the first sibling makes Unity UI draw it behind the slot's
				// later children.
				obj.transform.SetAsFirstSibling();
				Image characterImage = targetSlot.Character.Figure.Image;

				var timeline = obj.GetComponent<PlayableDirectorHelper>();
				// Binding track 0 to the character image lets the effect's timeline animate that
				// image.
				timeline.SetGenericBinding(0, characterImage.gameObject);
				timeline.AddOnComplete(() => {
					// The binding is cleared when the timeline completes, so the timeline no
					// longer points at the character's image.
					timeline.SetGenericBinding(0, null);
				});
			});

			duration += trigger.Duration;
		}

		private CharacterAppear MakeAppearPresentationData(CardPresentationData data)
		{
			// The appearance is cloned and then edited, so the stored default card data is not
			// changed.
			var appear = data.Common.Appear.GetClone();
			SetValue(appear, "Material", "");
			SetValue(appear, "Duration", 0f);
			SetValue(appear, "Delay", 0f);
			SetValue(appear, "Effect", "");

			return appear;
		}

		private void SetValue<T>(object obj, string propertyName, T value)
		{
			// This sets a public property by name through reflection. If the name matches no
			// property, GetProperty returns null and the call throws. A value of the wrong type
			// makes SetValue throw ArgumentException.
			obj.GetType().GetProperty(propertyName).SetValue(obj, value);
		}
	}
}
