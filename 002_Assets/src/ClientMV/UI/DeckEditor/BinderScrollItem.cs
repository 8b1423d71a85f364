/*
 * Scroll row that shows up to slotCount binder cards, filling its slots from BinderScrollData.
 * Unless graphics are set to low quality, it flips the cards in with staggered DOTween animations.
 */
using System.Collections.Generic;
using DG.Tweening;

namespace ClientMV.UI.DeckEditor
{
	public class BinderScrollItem : ScrollItem
	{
		/// <summary>
		/// Only the first slotCount slots are used, and OnDisable and SetData both assume at least
		/// that many slot children exist.
		/// </summary>
		public static int slotCount = 3;

		public List<BinderCardSlot> slotList;

		private BinderScrollData data;

		protected override void Awake()
		{
			base.Awake();
			slotList = new List<BinderCardSlot>(GetComponentsInChildren<BinderCardSlot>());
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Slots are emptied whenever the row is disabled, so no card stays shown while it is
			// off.
			for (int i = 0; i < slotCount; i++)
			{
				slotList[i].SetCard(null);
			}
		}

		public override void SetData(IScrollItemData scrollData)
		{
			data = scrollData as BinderScrollData;
			bool isTween = !GraphicsConfig.IsLowQuality;
			Sequence sequence = DOTween.Sequence();
			for (int i = 0; i < slotList.Count; i++)
			{
				slotList[i].SetActive(i < slotCount);
				if (i < data.CardElementList.Count)
				{
					if (isTween)
					{
						// Each slot's flip starts 0.05 s after the previous one. The flag tells
						// the slot whether it already shows this same card.
						sequence.Insert((float)i * 0.05f, slotList[i].GetFlipFrontsideSequence(slotList[i].CardData == data.CardElementList[i].CardData));
					}
					slotList[i].SetCard(data.CardElementList[i], isTween);
				}
				else if (isTween)
				{
					// Slots with no card flip to their empty side, or are cleared at once when
					// tweening is off.
					slotList[i].GetFlipEmptySequence(true).Play();
				}
				else
				{
					slotList[i].SetCard(null);
				}
			}
			if (isTween)
			{
				sequence.Play();
			}
		}
	}
}
