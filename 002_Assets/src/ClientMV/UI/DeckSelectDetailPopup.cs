/*
 * Lists every deck in a scrollable popup, with a count shown against a fixed limit of 10, and
 * closes on the background or the close button. Initialize builds scroll data from the deck list
 * and opens the popup. Later UpdateData messages rebuild the whole list, while ChangeDeckName
 * messages rename one entry in place and refresh the items. Each entry holds its list index, a
 * flag for the current deck and the popup's Close, so an item can dismiss the popup.
 */
using System.Collections.Generic;
using ClientMV.DeckEditor;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class DeckSelectDetailPopup : BasePopup
    {
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./Text_Quantity")]
        private Text deckCountText;
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;
        [SceneObject("./Button_Close")]
        private Button closeButton;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.bgTrigger.gameObject);
                this.Close(); 
            });
            this.closeButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.bgTrigger.gameObject);
                this.Close(); 
            });
        }

        public void Initialize(List<DeckInfo> deckInfoList, int currentDeckIndex)
        {
            // The popup stays invisible while the object is activated and the list is filled, and
            // becomes visible just before Open.
            this.canvasGroup.alpha = 0;
            this.gameObject.SetActive(true);
            this.deckCountText.text = $"{deckInfoList.Count}/{10}";
            this.SetData(deckInfoList, currentDeckIndex);
            this.canvasGroup.alpha = 1;
            this.Open();
        }

        [Melvezo.Handler]
        private void Handler(UpdateData msg)
        {
            this.SetData(msg.DeckInfoList, msg.CurrentDeckIndex);
        }

        [Melvezo.Handler]
        private void Handler(DeckEditorSceneModule.ChangeDeckName msg)
        {
            // Entries are matched on Index, which SetData sets to the position in the deck list,
            // so msg.Index must use that same order. If no entry matches, nothing changes.
            DeckSelectDetailData deckSelectDetailData = this.scrollRect.GetDataList().Find((scrollData) => (scrollData as DeckSelectDetailData).Index == msg.Index) as DeckSelectDetailData;
            if (deckSelectDetailData == null)
            {
                return;
            }

            // A new DeckInfo is built that keeps the old leader card and cards and changes only
            // the name. UpdateItemList then redraws the items from the changed data.
            deckSelectDetailData.DeckInfo = new(msg.DeckName, deckSelectDetailData.DeckInfo.LeaderCard, deckSelectDetailData.DeckInfo.Cards);
            this.scrollRect.UpdateItemList();
        }

        private void SetData(List<DeckInfo> deckInfoList, int currentDeckIndex)
        {
            List<IScrollItemData> datas = new();
            for (int i = 0; i < deckInfoList.Count; i++)
            {
                datas.Add(new DeckSelectDetailData()
                {
                    Index = i,
                    DeckInfo = deckInfoList[i],
                    IsCurrent = currentDeckIndex == i,
                    OnClose = this.Close,
                });
            }

            this.deckCountText.text = $"{deckInfoList.Count}/{10}";
            this.scrollRect.SetData(datas, currentDeckIndex);
        }

        /// <summary>
        /// Carries a full replacement deck list and current index. Handling it rebuilds every
        /// entry.
        /// </summary>
        public class UpdateData : MessageBase
        {
            public List<DeckInfo> DeckInfoList;
            public int CurrentDeckIndex;
        }
    }
}
