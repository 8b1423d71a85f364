/*
 * Contract for time-controlled effects: jump ahead, scale speed, and report completion.
 */
using ClientMV.Presentation;

namespace ClientMV.Presentation
{
  public interface IHolderable
  {
    void JumpTime(float seconds);
    void SetTimeScale(float scale);
    bool IsComplete();
  }
}
