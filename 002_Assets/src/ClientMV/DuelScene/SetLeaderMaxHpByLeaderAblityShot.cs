/*
 * Raises a leader's max HP with a presentation. When the CommonLeaderMaxHpUp trigger data exists,
 * it starts the leader skill effect at LeaderCommonEffectStartTime, adds the max HP message at
 * HpBarChangeStartTime, and extends duration by the trigger's Duration. Without that data, the
 * message is added at the current duration and no wait is added.
 */
using EvtaRel;
using ClientMV.Presentation;
using DG.Tweening;
using ClientMV.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// HPバーをHPにあわせる
	/// </summary>
    public class SetLeaderMaxHpByLeaderAblityShot : PresentationShotBase {
        public SetLeaderMaxHpByLeaderAblityShot(PlayerNo playerNo, int hp, int additionalHp, Leader leader) {
            var msg = new SetLeaderMaxHpMessage {
                    Player = playerNo,
                    MaxHp = hp,
                    AdditionalHp = additionalHp,
                    PlayPresentation = true
            };

            var triggerData = CardDataRepository.GetTriggerPresentationData("CommonLeaderMaxHpUp");

            if (triggerData != null) {
                var timing = triggerData.TriggerTiming;
                TriggerMessage.PlayLeaderSkillStart(messages, timing["LeaderCommonEffectStartTime"], leader, triggerData);
                messages.Add(timing.GetOrDefault("HpBarChangeStartTime"), msg);
                duration += triggerData.Duration;
            } else {
                messages.Add(duration, msg);
            }
        }
    }
}
