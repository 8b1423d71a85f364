/*
 * Shows a stage's difficulty badge and a row of sub-quest clear marks on the duel-result screen.
 * Awake gathers one StatusSelector per direct child and hides the panel. Initialize looks up the
 * stage difficulty and asks the injected StoryModule for the stage's sub-quest flags. It then
 * lights as many marks as there are true entries.
 */
using ClientMV.Data;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ClientMV.UI.DuelResult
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
            // Only direct children are taken, in sibling order. A child without a StatusSelector
            // adds a null entry.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                this.clearList.Add(this.transform.GetChild(i).GetComponent<StatusSelector>());
            }

            this.gameObject.SetActive(false);
        }
        public void Initialize(int stageID, bool isWin)
        {
            this.gameObject.SetActive(true);
            var difficulty = SpecialMissionDataManager.GetStageDifficultyByID(stageID);
            // Difficulties other than Normal and Hard leave the badge in its previous state.
            switch (difficulty)
            {
                case StageDifficulty.Normal:
                    this.difficultySelector.Set("Difficulty_Normal");
                    break;
                
                case StageDifficulty.Hard:
                    this.difficultySelector.Set("Difficulty_Hard");
                    break;
            }

            var subquestList = this.storyModule.PopSubQuest(stageID);
            // Only the number of true flags matters, not their positions: [true, false, true]
            // lights the first two marks. A lost duel disables every mark whatever the count.
            var clearCount = subquestList.FindAll(x => x == true).Count;

            for (int i = 0; i < this.clearList.Count; i++)
            {
                if(i >= clearCount || isWin == false)
                {
                    this.clearList[i].Set("Disable");
                }
                else
                {
                    this.clearList[i].Set("Normal");
                }
            }
        }
    }
}
