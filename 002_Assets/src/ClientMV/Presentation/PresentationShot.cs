/*
 * Shot grouping modes. None is 0, so it is the default grouping.
 */
using EvtaRel.Data;
using Silvervine.Client.NET;

namespace ClientMV.Presentation
{
  public enum ShotGroupType {
    None,
    PlayParallel
  }
}
