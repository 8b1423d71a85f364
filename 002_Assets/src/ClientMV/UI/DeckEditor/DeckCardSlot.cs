/*
 * A deck slot that makes itself draggable whenever a card is set and clears its drag highlight on
 * both set and reset, flipping to empty on reset. While a drag is in progress, the highlight shows
 * whether the slot holds a card.
 */
using UnityEngine;
using DG.Tweening;
using ClientMV.DeckEditor;

namespace ClientMV.UI.DeckEditor
{
    public class DeckCardSlot : DeckEditorCardSlot
    {
        [Melvezo.SceneObject("./Effect")]
        private StatusSelector dragEffectSelector;

        public override SlotType Type { get { return SlotType.Deck; } }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void SetCard(CardElement element)
        {
            base.SetCard(element);

            // 카드정보를 셋팅하는 시점에 드래그 가능여부를 변경
            this.Dragable = true;
            ShowDragEffect(false);
        }

        protected override void ResetCard()
        {
            base.ResetCard();
            ShowDragEffect(false);
            GetFlipEmptySequence(true).Play();
        }

        public void ShowDragEffect(bool isDrag)
        {            
            if (isDrag)
            {
                // The choice depends on whether the slot holds card data at the moment the drag
                // message arrives.
                dragEffectSelector.Set(CardData != null ? "NotEmpty" : "Empty");
            }
            else
            {
                dragEffectSelector.Set("NoEffect");
            }
        }
    }
}
