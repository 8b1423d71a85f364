/*
 * Two trigger modifications for a hand card, with Silence at zero.
 */
namespace EvtaRel.Duel.Execution
{
  public enum HandCardTriggerModifyType
  {
    Silence
    ,Disposable
  }
}
