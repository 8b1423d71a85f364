/*
 * Shows the SpecialMission difficulty and one clear mark per sub-quest on the result screen. Awake
 * collects a StatusSelector from every direct child and hides the panel, and Initialize shows it
 * and sets each mark.
 */
using System.Collections.Generic;
using Melvezo;
using ClientMV.Data;

namespace ClientMV.UI.DeulResult
{
  using static ClientMV.Data.DB;
  public class SubQuestUI : MVUIPartBehaviour
  {
    [Injection]
    private StoryModule storyModule;

    [SceneObject("./")]
    private StatusSelector difficultySelector;

    private List<StatusSelector> clearList;

    protected override void Awake()
    {
      base.Awake();
      this.clearList = new List<StatusSelector>();

      for (var i = 0; i < transform.childCount; i++)
        this.clearList.Add(transform.GetChild(i).GetComponent<StatusSelector>());

      gameObject.SetActive(false);
    }

    public void Initialize(int stageID, bool isWin)
    {
      gameObject.SetActive(true);

      StageDifficulty difficulty = SpecialMissionDataManager.GetStageDifficultyByID(stageID);
      switch (difficulty)
      {
        case StageDifficulty.Normal:
          difficultySelector.Set("Difficulty_Normal");
          break;
        case StageDifficulty.Hard:
          difficultySelector.Set("Difficulty_Hard");
          break;
      }

      var list = storyModule.PopSubQuest(stageID);
      // The first cnt markers, cnt being the number of true entries, show Normal on a win; the
      // rest, and all of them on a loss, show Disable. For example, [true, false, true] with three
      // markers and a win gives Normal, Normal, Disable.
      var cnt = list.FindAll(x => x).Count;

      for (int i = 0; i < this.clearList.Count; ++i)
        this.clearList[i].Set(i < cnt && isWin ? "Normal" : "Disable");
    }
  }
}
