/*
 * Popup that shows one card in a detail view and lets the player pick a deck slot for it.
 * Initialize stores the card element and opens the popup, so it must run before any slot is
 * clicked. Clicking a slot dispatches AddToDeck with the slot and card indices and then closes the
 * popup. StopGlowCall leaves the NotEmptyBg highlight on only for the given slot.
 */
using Melvezo;
using UnityEngine;
using ClientMV.Sound;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ClientMV.UI.DeckEditor
{
    public class CardAddToDeckPopup : BasePopup
    {
        public class StopGlowCall : MessageBase
        {
            public int Index { get; set; }
        }

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./CARD_Detail")] 
        private CardViewLayout cardView;
        [SceneObject("./DeckSlotList")]
        private RectTransform slotListRoot;

        private List<Button> slotList;

        private ClientMV.DeckEditor.CardElement cardElement;

        [SerializeField] private float defaultPos = 193f;
        [SerializeField] private float contentPos = 215f;
        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);

            slotList = new List<Button>(slotListRoot.GetComponentsInChildren<Button>());
            foreach (Button slot in slotList)
            {
                // A slot's index is its sibling position under the slot list root, captured per
                // button, so reordering the children changes the index each button sends.
                int index = slot.transform.GetSiblingIndex();
                slot.onClick.AddListener(() =>
                {
                    AddToDeck(index);
                    SoundModule.PlaySoundGroup("UI_Deck_Cardslot_Release");
                });
            }
        }

        [Handler]
        private void Handler(StopGlowCall msg)
        {
            // Each background is turned on and then turned off again unless it matches the
            // requested index. An index that matches no slot turns all of them off.
            for (int i = 0; i < slotList.Count; i++)
            {
                GameObject notEmptyBg = slotList[i].gameObject.FindChildByName("NotEmptyBg");
                notEmptyBg.SetActive(true);
                if (i != msg.Index)
                    notEmptyBg.SetActive(false);
            }
        }

        public void Initialize(ClientMV.DeckEditor.CardElement cardElement, bool isDefault)
        {
            this.cardElement = cardElement;
            cardView.Set(cardElement.CardData, cardElement.Level, 0);
            // The slot list sits at Y 193 in the default layout and at 215 otherwise. Both values
            // are serialized fields.
            slotListRoot.anchoredPosition = slotListRoot.anchoredPosition.OverrideY(isDefault ? defaultPos : contentPos);
            Open();
        }

        private void AddToDeck(int slotIndex)
        {
            DeckEditorMessage.AddToDeck msg = new DeckEditorMessage.AddToDeck();
            msg.SlotIndex = slotIndex;
            msg.CardIndex = cardElement.Index;
            msg.Dispatch();

            Close();
        }
    }
}
