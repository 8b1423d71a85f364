/*
 * Wave position: None at zero as the default, otherwise First or Last.
 */
namespace EvtaRel.Duel
{
  public enum WaveOrder
  {
    None
    ,First
    ,Last
  }
}
