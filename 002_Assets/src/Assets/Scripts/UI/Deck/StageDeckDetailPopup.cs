/*
 * Sets the mode toggle's label from the duel type, then passes the deck list and selected index to
 * the base popup's initialization. Campaign stages and special missions each get their own label
 * key; any other duel type leaves the label as it was.
 */
using System.Collections.Generic;
using ClientMV;
using ClientMV.UI.DeckEditor;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Deck
{
    class StageDeckDetailPopup : DeckDetailViewPopup
    {
        [SceneObject("./Toggle_Mode/Text")]private Text modeToggleText;
        
        public void Initialize(DuelParameter.DuelType duelType, List<DeckData> deckDataList, int currentIndex)
        {
            switch (duelType)
            {
                case DuelParameter.DuelType.CampaignStage:
                    modeToggleText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/WorldMap");
                    break;
                case DuelParameter.DuelType.SpecialMission:
                    modeToggleText.SetTextTranslator("ShopUI/Tab/SpecialMission");
                    break;
            }
            
            // Runs after the label is set, and passes the false flag on to the base Initialize.
            Initialize(deckDataList, currentIndex, false);
        }
    }
}
