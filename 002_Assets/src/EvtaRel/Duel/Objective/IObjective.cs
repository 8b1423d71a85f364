/*
 * Objective contract: SetBase supplies the owner, progress format, required value and turn, Update
 * takes a Duel and returns a bool, and the query methods report completion and progress.
 */
namespace EvtaRel.Duel.Objective
{
  public interface IObjective
  {
    bool Update(Duel duel);
    bool IsCompleted();
    bool IsEndWave();
    string GetProgress();
    int GetRequired();
    void SetSkip();
    void SetBase(PlayerNo playerNo_, string progressFormat_, int requiredValue_, int requiredTurn_, bool needUpdateRequired_);
    bool IsReverseSubQuest();
  }
}
