/*
 * Contract for queueing shots, bracketing interrupts, advancing by elapsed seconds, and clearing.
 */
namespace ClientMV.Presentation
{
  public interface IScheduler
  {
    void AddShot(IPresentationShot shot);
    void BeginInterrupt();
    void EndInterrupt();
    bool IsInterrupted();
    void Update(float deltaSeconds);
    void Clear();
  }
}
