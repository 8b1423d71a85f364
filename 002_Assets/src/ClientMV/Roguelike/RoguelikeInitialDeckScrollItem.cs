/*
 * Renders one starting-deck choice in the roguelike scroll list. SetData fills in the deck name
 * and the card preview. It then either locks the entry or wires its start button to select that
 * deck and begin a duel.
 */
using System.Collections.Generic;
using UnityEngine;
using Melvezo;
using UnityEngine.UI;
using EvtaRel.Data;
using EvtaRel;
using ClientMV.UI;
using UnityEngine.EventSystems;
using ClientMV.UI.ArenaPreparation;
using ClientMV.Sound;
using DeckInfo = EvtaRel.DeckInfo;

namespace ClientMV.Roguelike
{
    /// <summary>
    /// Row data: the label to show, the sample deck it stands for, and whether it can be started.
    /// </summary>
    public class RoguelikeInitialDeckScrollData : IScrollItemData
    {
        public string DeckName = default;
        public SampleDeckData SampleDeckData = default;
        public bool Enable = default;
    }

    public class RoguelikeInitialDeckScrollItem : ScrollItem
    {
        [SceneObject("./Text_DeckName")] Text deckNameText;
        [SceneObject("./StartButton")] Button startButton;
        [SceneObject("./DeckCardList")] DeckCardList deckCardList;
        [SceneObject("./LockObject")] GameObject lockObject;
        RoguelikeInitialDeckScrollData data;

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as RoguelikeInitialDeckScrollData;

            if(!data.Enable)
            {
                lockObject.SetActive(true);
                startButton.enabled = false;
                // Clearing the listeners matters if SetData runs again on this item; without it,
                // an earlier start handler would stay attached and fire as well.
                startButton.onClick.RemoveAllListeners();
                startButton.GetComponent<StatusSelector>().Set("Disable");
            }
            else
            {
                lockObject.SetActive(false);
                startButton.GetComponent<StatusSelector>().Set("Normal");
                startButton.enabled = true;
                startButton.onClick.RemoveAllListeners();
                // The handler reads the data field at click time, so it uses whichever row was set
                // last.
                startButton.onClick.AddListener(() => {
                    var cardInfoList = new List<CardInfo>();
                    var deckData = data.SampleDeckData;
                    foreach (var cardId in deckData.Cards)
                    {
                        cardInfoList.Add(new CardInfo(cardId));
                    }

                    SoundModule.PlayUISound(UISound.Click);
                    // The deck is selected first, and StartDuel is dispatched only after that.
                    new RoguelikeModule.SelectDeck
                    {
                        DeckInfo = new DeckInfo(deckData.DisplayName, deckData.LeaderCard, cardInfoList),
                    }.Dispatch();

                    new RoguelikeSceneMain.StartDuel().Dispatch();
                });
            }

            deckNameText.text = data.DeckName;
            // The card preview is built for locked and enabled rows alike.
            var cardlist = new List<CardInfo>();
            foreach (var card in data.SampleDeckData.Cards)
            {
                cardlist.Add(new CardInfo(card));
            }
            deckCardList.Initial(cardlist);
        }
    }
}
