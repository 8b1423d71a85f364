/*
 * Plays the exile card animation after a knock-out. The message carries the appear, hold, crack
 * and fade-out durations from presentation data so its receiver can time each stage. The shot
 * posts it after ExileAfterRemoveDelay.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene {
  public class ExlieAfterKnockOutMessage : PresentationMessageBase
  {
      public CardDesc CardDesc;
      public float CardAppearDuration;
      public float CardHoldDuration;
      public float CardCrackDuration;
      public float CardFadeOutDuration;
  }


  class ExileAfterKnockOutShot : PresentationShotBase
  {
    public ExileAfterKnockOutShot (CardDesc cardDesc)
    {
      var appearDuration = PresentationDataRepository.Data.Common.ExileCardAppearDuration;
      var holdDuration = PresentationDataRepository.Data.Common.ExileCardHoldDuration;
      var crackDuration = PresentationDataRepository.Data.Common.ExileCardCrackDuration;
      var fadeOutDuration = PresentationDataRepository.Data.Common.ExileCardFadeOutDuration;

      this.duration += PresentationDataRepository.Data.Common.ExileAfterRemoveDelay;

      this.messages.Add (
          duration,
          new ExlieAfterKnockOutMessage ()
          {
            CardDesc = cardDesc,
            CardAppearDuration = appearDuration,
            CardHoldDuration = holdDuration,
            CardCrackDuration = crackDuration,
            CardFadeOutDuration = fadeOutDuration,
          });

      // Fade-out is not counted, so the shot ends before the fade does. For example, delay 0.2,
      // appear 0.3, hold 0.5 and crack 0.2 post the message at 0.2 and end the shot at 1.2.
      this.duration += appearDuration + holdDuration + crackDuration;
    }
  }
}
