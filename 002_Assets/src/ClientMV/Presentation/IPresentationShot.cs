/*
 * A shot with an optional duration override, an extra delay, a Build method that returns a float,
 * and timed messages.
 */
using EvtaRel.Data;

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
