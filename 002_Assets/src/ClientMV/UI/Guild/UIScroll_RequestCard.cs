/*
 * Fills one scroll row holding several card buttons, each of which shows a requested card's level
 * progress. Awake collects the buttons and, for each one, its state selector, card view and count
 * text into parallel lists. SetData fills the first N buttons from the row data's CardRowList and
 * hides the rest. A click sends a popup message carrying the card row at that button's sibling
 * index.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.Protocol;
using static ClientMV.Data.DB;
using EvtaRel.Data;
using ClientMV.Sound;

namespace ClientMV.UI.Guild
{
    public class RequestCardScrollItem : ScrollItem
    {
        private List<StateSelector_V3> selectorList = new List<StateSelector_V3>();
        private List<CardView> cardViewList = new List<CardView>();
        private List<Text> countTextList = new List<Text>();

        private List<Button> buttonList;
        private RequestCardScrollData data;

        protected override void Awake()
        {
            base.Awake();

            buttonList = new List<Button>(GetComponentsInChildren<Button>());
            foreach(Button button in buttonList)
            {
                // The sibling index is captured for each button, and OnClick reads
                // data.CardRowList[index] when clicked, so it uses the most recent SetData.
                int index = button.transform.GetSiblingIndex();
                button.onClick.AddListener(OnClick);
                selectorList.Add(button.GetComponent<StateSelector_V3>());
                cardViewList.Add(button.GetComponentInChildren<CardView>());
                countTextList.Add(button.transform.FindChildByName<Text>("Text_Status"));
                button.GetComponentInChildren<ShowDetailCardPointerHandler>().enabled = false;

                void OnClick()
                {
                    var msg = new CardRequestAndSupportPopup.Show_RequestCard();
                    msg.CardRow = data.CardRowList[index];
                    msg.Dispatch();

                    SoundModule.PlayUISound(UISound.Click, button.gameObject);
                }
            }
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // The as cast gives null for any other data type.
            data = scrollData as RequestCardScrollData;
            
            for (int i = 0; i < buttonList.Count; ++i)
            {
                if(i < data.CardRowList.Count)
                {
                    CardRow cardRow = data.CardRowList[i];
                    CardData cardData = CardDataRepository.GetCardData(cardRow.cardName.RawValue);
                    int max = CardLevelUpRepository.GetRequiredCount(cardData.rarity, cardRow.level);
                    // Level 1 adds one to both the count and the target. For example, level 1 with
                    // extra 2 and required 4 shows "3/5", while level 3 with extra 4 and required
                    // 4 is already upgradable.
                    int count = cardRow.level != 1 ? cardRow.extra : cardRow.extra + 1;
                    int maxCount = cardRow.level != 1 ? max : max + 1;
                    cardViewList[i].Set(cardData, cardRow.level);

                    // The count text is written only in the progress state.
                    if (count >= maxCount)
                    {
                        selectorList[i].Set("Status_Upgradable");
                    }
                    else
                    {
                        selectorList[i].Set("Status_Progress");
                        countTextList[i].text = string.Format("{0}/{1}", count, maxCount);
                    }
                    buttonList[i].SetActive(true);
                }
                else
                {
                    buttonList[i].SetActive(false);
                }
            }
        }
    }
}
