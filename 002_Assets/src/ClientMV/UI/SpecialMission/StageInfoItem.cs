/*
 * Shows one special-mission stage as a card. SetData stores the stage data, passes its clear state
 * to the sibling StageInfoItemPresentation, fills the opponent leader card and order label, and
 * marks the sub-quest slots. The button reads the stored data when clicked and dispatches a
 * ShowSpecialMissionPopUp message carrying the stage ID, so SetData has to run before the card is
 * clicked.
 */
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
    using Data;
    using static ClientMV.Data.DB;
    using Localization;
    using ReddotIndicator;
    using Sound;

    /// <summary>
    /// 도전과제 스냅셔트 UI
    /// </summary>
    public class StageInfoItem : MVUIPartBehaviour
    {
        [Injection]
        StoryHistoryModule storyModule;

        [SceneObject("./")]
        StageInfoItemPresentation presentation;

        [SceneObject("./Button")]
        Button button;

        [SceneObject("./CARD_Leader")]
        CardView opponentLeader;

        [SceneObject("./StageNumberText")]
        Text stageNumberText;

        [SceneObject("./SubQuest")]
        Transform subQuestRoot;
        List<StatusSelector> subQuestClearList;

        StageDataBase data;
        /// <summary>
        /// Returns 0 until SetData has stored stage data.
        /// </summary>
        public int StageNumber
        {
            get
            {
                if (this.data == null)
                {
                    return 0;
                }

                return this.data.Number;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            this.subQuestClearList = new List<StatusSelector>();
            // Caches one StatusSelector per direct child of SubQuest, in child order, so list
            // index i is sub-quest slot i.
            for (int i = 0; i < this.subQuestRoot.childCount; i++)
            {
                this.subQuestClearList.Add(this.subQuestRoot.GetChild(i).GetComponent<StatusSelector>());
            }

            button.onClick.AddListener(() => 
            {
                Sound.SoundModule.PlayUISound(UISound.Click, null);
                
                var message = new SpecialMissionMessage.ShowSpecialMissionPopUp();
                // this.data is read when the button is clicked, not when the listener is added.
                message.StageID = this.data.ID;
                message.Dispatch();
            });
        }

        public void SetData(StageDataBase data, StageDifficulty difficulty)
        {
            this.data = data;

            StageState state = data.ClearData.State;

            // A state outside these three cases leaves the presentation as it was.
            switch (state)
            {
                case StageState.Cleared:
                    presentation.Init_Cleared(difficulty);
                    break;
                case StageState.NotCleared:
                    presentation.Init_NotCleared();
                    break;
                case StageState.ToClear:
                    presentation.Init_ToClear(difficulty);
                    break;
            }

            this.opponentLeader.Set(DB.CardDataRepository.GetCardData(data.OpponentLeader), 1);

            // The label shows the stage's order looked up by ID, not data.Number.
            this.stageNumberText.CheckDefaultFont().text = DB.SpecialMissionDataManager.GetStageOrderByID(data.ID).ToString();
            {
                int subQuestClearCount = this.storyModule.GetSubQuestClearCount(data.ID);
                for (int i = 0; i < this.subQuestClearList.Count; i++)
                {
                    // The first subQuestClearCount slots show Active and the rest Deactive. With 2
                    // clears and 3 slots that gives Active, Active, Deactive, and a count at or
                    // above the slot count lights every slot.
                    this.subQuestClearList[i].Set(i >= subQuestClearCount
                        ? "Deactive"
                        : "Active");
                }
            }
        }
    }
}
