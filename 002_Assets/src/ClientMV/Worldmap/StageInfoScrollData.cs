/*
 * Scroll list item for one stage on the world map. SetData takes a StageInfoScrollData, keeps its
 * stage, sets the presentation by clear state, fills or hides the opponent leader card and writes
 * the stage number. A button click plays a sound and dispatches StartCampain with the kept stage
 * id, so SetData must run before the first click.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using Melvezo;
using UnityEngine.UI;
using ClientMV.UI;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.SpecialMission;
using ClientMV.Data;
using ClientMV.UI.Modal;

using Language = ClientMV.Localization.Language;

namespace ClientMV.Worldmap
{
    using static ClientMV.Data.DB;
    using StageState = ClientMV.Data.StageState;
    public class StageInfoScrollData : IScrollItemData
    {
        public StageDataBase StageData;
    }

    public class StageInfoScrollItem : ScrollItem
    {
        /// <summary>
        /// Dispatched on click, carrying the id of the stage the item was last given.
        /// </summary>
        public class StartCampain : MessageBase
        {
            public int StageID;
        }

        [SceneObject("./")]
        private StageInfoItemPresentation presentation;

        [SceneObject("./Button")]
        private Button button;

        [SceneObject("./CARD_Leader")]
        private CardView opponentLeader;

        [SceneObject("./StageNumberText")]
        private Text stageNumberText;

        /** Normal **/
        [SceneObject("./Info")]
        private GameObject info;
        [SceneObject ("./Info/StageTitleText")]
        private Text infoStageTitleText;
        [SceneObject ("./Info/StageDescriptionText")]
        private Text infoStageDescriptionText;

        private StageDataBase data;

        /// <summary>
        /// Returns 0 until SetData has assigned a stage.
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

            // Registered once in Awake; the listener reads the data field at click time, so it
            // always uses the stage from the latest SetData.
            this.button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click);

                StartCampain evt = new StartCampain();
                evt.StageID = data.ID;
                evt.Dispatch();
            });
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // The as-cast yields null for any other data type, and the next line then throws
            // NullReferenceException.
            var worldMapData = scrollData as StageInfoScrollData;
            this.data = worldMapData.StageData;

            switch (this.data.ClearData.State)
            {
                case StageState.Cleared:
                    this.presentation.Init_Cleared(StageDifficulty.Normal);
                    break;
                case StageState.NotCleared:
                    this.presentation.Init_NotCleared();
                    break;
                // Only the stage that is next to clear fills in the title and description, and
                // only when an Info object exists; other states leave Info as it was.
                case StageState.ToClear:
                    this.presentation.Init_ToClear(StageDifficulty.Normal);

                    if (this.info != null)
                    {
                        this.info.SetActive(true);
                        this.infoStageTitleText.SetTextTranslator(data.TitleKey);
                        this.infoStageDescriptionText.SetTextTranslator(data.CommentKey);
                    }

                    break;
            }

            // The leader card is hidden when the stage names no opponent leader.
            if (this.data.OpponentLeader.IsNullOrEmpty() == false)
            {
                this.opponentLeader.Set(CardDataRepository.GetCardData(this.data.OpponentLeader), 1, 0);
                this.opponentLeader.SetActive(true);
            }
            else
            {
                this.opponentLeader.SetActive(false);
            }

            this.stageNumberText.CheckDefaultFont().text = this.data.Number.ToString();
        }
    }
}
