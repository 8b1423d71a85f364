using EvtaRel.Data;
using Silvervine.Client.NET.Extensions;

namespace ClientMV.Presentation
{
  public interface IPresentationShot
  {
    float? OverrideDuration { get; set; }
    float AdditionalDelay { get; set; }
    float Build();
    TimelineList<PresentationMessageBase> GetMessages();
  }
}
