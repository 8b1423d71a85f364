using EvtaRel.Data;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Extensions;
using Silvervine.Core.NET.Debug;

namespace ClientMV.Presentation
{
  public enum ShotGroupType {
    None,
    PlayParallel
  }
}
