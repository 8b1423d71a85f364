/*
 * Shows one campaign chapter (page): Initialize fills the header texts, enables each arrow button
 * only when its neighbouring page is reachable, loads one scroll item per stage into the scroll
 * rect and sets the background sprite. An arrow click first dispatches an AddHistory entry named
 * "Scroll" whose Action is the same delegate it then runs. That delegate dispatches ChangeChapter
 * with the neighbouring page number. FindStageItem maps a stage ID to its position in Data.Stages
 * and then to the scroll item with that Index, so it needs Initialize to have run.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Worldmap
{
    using StageState = ClientMV.Data.StageState;

    public class StageMap : MonoBehaviour
    {
        [SceneObject("./ChapterNumberText")]
        private Text chapterText;

        [SceneObject("./AreaNameText")]
        private Text worldLocationText;

        [SceneObject("./ChapterTitleText")]
        private Text locationText;

        [SceneObject("./Background/Mask/Image")]
        private Image stageBackground;

        [SceneObject("./StageArrowButton_L")]
        private Button prevButton;

        [SceneObject("./StageArrowButton_R")]
        private Button nextButton;

        [SceneObject("./ScrollRect")]
        private ClientMV.UI.MVScrollRect scrollRect;

        /// <summary>
        /// Null until Initialize runs. FindStageItem, ToPrev and ToNext all read it, so they must
        /// not be called before Initialize.
        /// </summary>
        public ClientMV.Data.CampaignStageGroupData Data { get; private set; }

        private void Awake()
        {
            // Paired with UnregisterObject in OnDestroy, so the registration lasts exactly as long
            // as the component.
            GameSystem.RegisterObject(this);

            prevButton.onClick.AddListener(OnPrevButton);
            nextButton.onClick.AddListener(OnNextButton);
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        public void Initialize(ClientMV.Data.CampaignStageGroupData data)
        {
            Data = data;

            int chapterNum = data.ChapterNum;
            string worldLocationKey = data.WorldLocationKey;
            string locationKey = data.LocationKey;

            chapterText.SetTextData(ClientMV.Localization.Language.English, ClientMV.Localization.FontEnum.BMDOHYEON, false, FontStyle.Normal, null);
            chapterText.SetTextData(ClientMV.Localization.Language.Korean, ClientMV.Localization.FontEnum.BMDOHYEON, false, FontStyle.Normal, null);
            chapterText.SetTextTranslator("Text/StageMap/ChanpterFormat", chapterNum);

            worldLocationText.SetTextTranslator(worldLocationKey);
            locationText.SetTextTranslator(locationKey);

            // Reachability is checked once here, so the buttons keep this state until Initialize
            // runs again. For example, page 3 checks pages 2 and 4.
            prevButton.interactable = CampaignStageDataManager.IsReachableStageGroupData(data.Page - 1);
            nextButton.interactable = CampaignStageDataManager.IsReachableStageGroupData(data.Page + 1);

            var infos = new List<ClientMV.UI.IScrollItemData>();
            // The queue yields the stages in list order, so infoIdx matches each stage's position
            // in Data.Stages. FindStageItem relies on that when it compares against item Index.
            var infoQueue = new Queue<ClientMV.Data.CampaignStageData>(data.Stages);
            int infoIdx = 0;
            int lastClearedInfoIdx = -1;
            while (infoQueue.Count > 0)
            {
                var stageData = infoQueue.Dequeue();
                infos.Add(new StageInfoScrollData { StageData = stageData });

                if (stageData.ClearData.State == StageState.ToClear)
                {
                    // Keeps the index of the last stage whose state is ToClear, or -1 if there is
                    // none.
                    lastClearedInfoIdx = infoIdx;
                }
                infoIdx++;
            }
            scrollRect.SetData(infos);
            scrollRect.SetAlignCenter();

            // True when the final stage is in ToClear state. For example, with 5 stages infoIdx
            // ends at 5, so this needs index 4. It is also true for an empty stage list, because
            // both values are then -1.
            if (lastClearedInfoIdx == infoIdx - 1)
            {
                // Adds right padding equal to half the root canvas width plus 34, so a 1280-wide
                // canvas gives 674. It then jumps to the right end of the scroll. This runs after
                // SetData and SetAlignCenter.
                var rect = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect;
                scrollRect.content.GetComponent<HorizontalLayoutGroup>().padding.right = (int)(rect.width * 0.5f) + 34;
                scrollRect.horizontalNormalizedPosition = 1f;
            }

            var path = "Images/StageMap/" + data.BackgroundImage;
            Sprite sprite = IxmeZa.BundleResources.Load<Sprite>(path);
            stageBackground.sprite = sprite;
        }

        public GameObject FindStageItem(int stageNumber)
        {
            // FindIndex gives -1 when no stage has this ID. The result is null when no item in the
            // current scroll list carries the matching Index.
            var index = Data.Stages.FindIndex(data => data.ID == stageNumber);
            var item = scrollRect.GetItemList().Find(data => data is StageInfoScrollItem && (data as StageInfoScrollItem).Index == index);
            return item == null ? null : item.gameObject;
        }

        /// <summary>
        /// Handled by WorldmapMainModule.OnChangeChapter, which ignores it while a transition
        /// blocks input.
        /// </summary>
        public class ChangeChapter : MessageBase
        {
            public int PageNo;
        }

        private void OnPrevButton()
        {
            Action onHistoryPop = ToPrev;
            new MVStateModule.AddHistory
            {
                Name = "Scroll",
                Action = onHistoryPop,
            }.Dispatch();
            onHistoryPop();

            ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, prevButton.gameObject);
        }

        private void OnNextButton()
        {
            Action onHistoryPop = ToNext;
            new MVStateModule.AddHistory
            {
                Name = "Scroll",
                Action = onHistoryPop,
            }.Dispatch();
            onHistoryPop();

            ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, nextButton.gameObject);
        }

        private void ToPrev()
        {
            // Data.Page is read when the delegate runs, so a replayed history entry uses the page
            // shown at that time.
            new ChangeChapter { PageNo = Data.Page - 1 }.Dispatch();
        }

        private void ToNext()
        {
            new ChangeChapter { PageNo = Data.Page + 1 }.Dispatch();
        }
    }
}
