/*
 * Turns a gradient effect around a character on or off. Only the Exhausted type uses the trigger:
 * it starts the exhausted presentation at the current duration, adds the gradient change at the
 * trigger's GradientStartTime, and extends duration by the trigger's Duration. Any other type just
 * adds the gradient message at the current duration and adds no wait.
 */
using EvtaRel;
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// キャラクター周囲に表示する特殊エフェクト用のショット
	/// </summary>
	public class SetCharacterGradientShot : PresentationShotBase {
		public SetCharacterGradientShot(TriggerPresentationData trigger, int cardId, int gradientType, bool isTurnOn) {
			if((Character.GradientType)gradientType == Character.GradientType.Exhausted){
                var timing = trigger.TriggerTiming;
                messages.Add(duration, new PlayExhaustedPresentationMessage { 
                    CardID = cardId,
                    IsTurnOn = isTurnOn,
                    Trigger = trigger
                }); 
                messages.Add(timing.GetOrDefault("GradientStartTime"), new SetCharacterGradientMessage {
				                 CardID = cardId,
				                 GradientType = (Character.GradientType)gradientType,
				                 IsTurnOn = isTurnOn,
			                 });
                duration += trigger.Duration;
			} else {
				messages.Add(duration, new SetCharacterGradientMessage {
					CardID = cardId,
                    GradientType = (Character.GradientType)gradientType,
					IsTurnOn = isTurnOn,
				});
			}
		}
	}
}
