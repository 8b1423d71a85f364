/*
 * Shows one chapter page of the campaign stage map: chapter and location texts, a horizontal
 * scroll of stage items, a background image, and previous and next buttons. Initialize fills all
 * of it from a CampaignStageGroupData and must run before the buttons are clicked, since their
 * handlers read Data.Page. A page change is requested by dispatching ChangeChapter, and the same
 * action is also recorded with AddHistory under the name "Scroll".
 */
using System;
using System.Collections.Generic;
using Melvezo;
using ClientMV.Data;
using static ClientMV.Data.DB;
using IxmeZa;
using ClientMV.Localization;
using ClientMV.Sound;
using MVStateModule;
using UIEffectMGModule;
using ClientMV.UI;
using ClientMV.UI.Modal;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Worldmap
{
    public partial class StageMap : MonoBehaviour
    {
        public partial class ChangeChapter : MessageBase
        {
        }

        //
        // Properties
        //

        public CampaignStageGroupData Data { get; private set; }

        //
        // Lifecycle
        //

        private void Awake()
        {
            // Paired with the unregister in OnDestroy.
            GameSystem.RegisterObject(this);
            prevButton.onClick.AddListener(() =>
            {
                // Data.Page is read when the action runs, not when it is created, so a stored
                // action uses the page current at that time.
                System.Action action = () =>
                {
                    new ChangeChapter() { PageNo = Data.Page - 1 }.Dispatch();
                };
                new AddHistory() { Name = "Scroll", Action = action }.Dispatch();
                action();
                SoundModule.PlayUISound(UISound.Click, prevButton.gameObject);
            });
            nextButton.onClick.AddListener(() =>
            {
                System.Action action = () =>
                {
                    new ChangeChapter() { PageNo = Data.Page + 1 }.Dispatch();
                };
                new AddHistory() { Name = "Scroll", Action = action }.Dispatch();
                action();
                SoundModule.PlayUISound(UISound.Click, nextButton.gameObject);
            });
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        //
        // Methods
        //

        public void Initialize(CampaignStageGroupData data)
        {
            Data = data;

            int chapter = data.ChapterNum;
            string worldLocation = data.WorldLocationKey;
            string location = data.LocationKey;

            chapterText.SetTextData(Language.English, FontEnum.BMDOHYEON);
            chapterText.SetTextData(Language.Korean, FontEnum.BMDOHYEON);
            // The chapter number fills the format text fetched by this key.
            chapterText.SetTextTranslator("Text/StageMap/ChanpterFormat", chapter);
            worldLocationText.SetTextTranslator(worldLocation);
            locationText.SetTextTranslator(location);
            // Each button is enabled only when the neighbouring page is reachable, e.g. on page 1
            // previous is disabled if page 0 is not reachable.
            prevButton.interactable = CampaignStageDataManager.IsReachableStageGroupData(data.Page - 1);
            nextButton.interactable = CampaignStageDataManager.IsReachableStageGroupData(data.Page + 1);

            var dataList = new List<IScrollItemData>();
            var stages = new Queue<CampaignStageData>(data.Stages);
            int index = 0;
            // -1 means no stage is in ToClear state; if several are, the last index wins.
            int movePosition = -1;
            while (stages.Count > 0)
            {
                var stageData = stages.Dequeue();

                dataList.Add(new StageInfoScrollData() { StageData = stageData });
                if (stageData.ClearData.State == StageState.ToClear)
                {
                    movePosition = index;
                }

                ++index;
            }
            scrollRect.SetData(dataList);
            scrollRect.SetAlignCenter();
            // When the stage to clear is the last one, right padding of half the canvas width plus
            // 34 lets it reach the centre, and the scroll jumps to the right end; a 1280-wide
            // canvas gives 674.
            if (movePosition == index - 1)
            {
                float width = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect.width;
                scrollRect.content.GetComponent<HorizontalLayoutGroup>().padding.right = (int)(width * 0.5) + 34;
                scrollRect.horizontalNormalizedPosition = 1;
            }

            var sprite = BundleResources.Load<Sprite>("Images/StageMap/" + data.BackgroundImage);
            stageBackground.sprite = sprite;
        }

        public GameObject FindStageItem(int stageNumber)
        {
            // Finds the scroll item whose Index equals the stage's position in Data.Stages;
            // returns null when no item matches.
            int index = Data.Stages.FindIndex(data => data.ID == stageNumber);
            var stageItem = scrollRect.GetItemList().Find(item => item is StageInfoScrollItem &&
                                                ((StageInfoScrollItem)item).Index == index);
            return stageItem == null ? null : stageItem.gameObject;
        }
    }
}
