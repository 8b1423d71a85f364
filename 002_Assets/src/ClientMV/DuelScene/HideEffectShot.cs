/*
 * Hides a named battlefield effect by mapping the effect name to its hide message, posted at the
 * shot's start with no time added.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
class HideEffectShot : PresentationShotBase
{
  public HideEffectShot(string effectName)
  {
    PresentationMessageBase msg = null;

    switch (effectName)
    {
      case "SpikeBreakdown":
      {
        msg = new HideSpikeBreakdownMessage();

        break;
      }
      case "FlameBattlefield":
      {
        msg = new HideFlameBattlefieldMessage();
      
        break;
      }
      case "FrozenBattlefield":
      {
        msg = new HideFrozenBattlefieldMesage();
        
        break;
      }
      case "ShowLokiNoiseToCenter":
      {
        msg = new HideLokiNoiseToCenterMesage();

        break;
      }
      // Names other than the four above only log an error.
      default:
      {
        UnityEngine.Debug.LogError("HideEffectShot - 존재하지 않는 이펙트 이름입니다.");
        break;
      }
    }

    this.messages.Add(this.duration, msg);
  }
}
}
