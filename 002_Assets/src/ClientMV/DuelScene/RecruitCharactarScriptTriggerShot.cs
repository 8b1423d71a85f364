/*
 * Builds a scripted recruit from appear data the caller supplies. The recruit message goes in at
 * the current duration, and the attack and HP messages go in after the given recruit wait. The
 * shorter constructors chain down to the full one, turning sound on and using the appear data's
 * own Duration as the wait.
 */
using EvtaRel.Data;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class RecruitCharacterScriptTriggerShot: RecruitCharacterScriptShotBase {

		public RecruitCharacterScriptTriggerShot(
            Duel duel,
            SlotEnum slotEnum,
            CardDesc card,
            CharacterAppear appearData,
            bool playSound,
            float recruitDuration) : base(duel, slotEnum, card) {
			
			//キャラクタースロットにカードを配置
			messages.Add(duration, CreateRecruitCharacterMessage(appearData, playSound));
			// Attack and HP are added after this step, so they come later. For example, a wait of
			// 1.5 puts them 1.5 after the recruit message.
			duration += recruitDuration;
			messages.Add(duration, CreateSetCharacterAttackMessage());
			messages.Add(duration, CreateSetCharacterHpMessage());
		}

		/// <summary>
		/// 등장 연출의 길이만큼 기다린다
		/// </summary>
		public RecruitCharacterScriptTriggerShot(Duel duel, SlotEnum slotEnum, CardDesc card, CharacterAppear appearData, bool playSound)
			: this(duel, slotEnum, card, appearData, playSound, appearData.Duration) {
		}

		public RecruitCharacterScriptTriggerShot(Duel duel, SlotEnum slotEnum, CardDesc card, CharacterAppear appearData)
			: this(duel, slotEnum, card, appearData, true) {
		}
	}
}
