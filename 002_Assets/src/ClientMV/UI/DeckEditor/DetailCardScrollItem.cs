/*
 * Shows one card, at a given level, as an item in a deck-editor scroll list, and opens a character
 * detail modal when it is tapped. DetailCardScrollData carries the card and level that SetData
 * passes to the detail layout. The item keeps that data so the button callback can read the card's
 * name later, and it hides the warning band each time the item is disabled.
 */
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel.Data;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class DetailCardScrollData : IScrollItemData
    {
        public CardData CardData;
        public int Level;

        public DetailCardScrollData(CardData cardData, int level)
        {
            this.CardData = cardData;
            this.Level = level;
        }
    }

    public class DetailCardScrollItem : ScrollItem
    {
        [SceneObject("./")]
        private Button button;
        [SceneObject("./CARD_Detail")]
        private CardViewDetailLayout cardView;
        private DetailCardScrollData data;

        protected override void Awake()
        {
            base.Awake();
            this.button.onClick.AddListener(this.ButtonCallback);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.HideWarningBand();
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // The 'as' cast gives null for any other IScrollItemData type, so the next line needs
            // a DetailCardScrollData here.
            this.data = scrollData as DetailCardScrollData;
            this.cardView.Set(this.data.CardData, this.data.Level);
        }

        public void HideWarningBand()
        {
            this.cardView.HideWarningBand();
        }

        private void ButtonCallback()
        {
            // Cards flagged CardTestArenaUnderConstruction ignore taps, so no detail modal opens
            // for them.
            if (this.data.CardData.CardTestArenaUnderConstruction) return;

            new ModalModule.OpenAboutCharacter()
            {
                CardName = this.data.CardData.name,
                IsRelativeCardPopup = this.cardView.IsRelativeCardPopup,
            }.Dispatch();
        }
    }
}
