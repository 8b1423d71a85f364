/*
 * Shows a random-box shop tile with icon and name, plus a free-purchase label for TimeBonus items.
 * SetData picks the label state on the root StateSelector_V3 and may store a next free time in
 * freeTimeNext. Update turns that time into a countdown each frame until it is reached.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Protocol;
using IxmeZa;

namespace ClientMV.UI.Shop
{
	using static ClientMV.Data.DB;
	using ShopItemData = ClientMV.Data.ShopItemData;
	/// <summary>
	/// 앞면 : 아이템이름(아이콘) - 상품 갯수
	/// 뒷면 : 선택됨(구매중))
	/// </summary>
	public class ShopItem_RandomBox : BaseShopItem
	{
		[SceneObject("./")] private StateSelector_V3 selector;
		[SceneObject("./ItemIcon")] private Image icon;
		[SceneObject("./Text_ProductName")] private Text nameText;
		[SceneObject("./Text_FreePurchaseCount")] private Text freePurchaseText;
		/// <summary>
		/// Next UTC time a free purchase becomes available. While it is null, Update does nothing.
		/// </summary>
		private DrasaBex.Timestamp? freeTimeNext = null;
		private readonly string FreePurchaseTime = "Text/Shop/Free";
		private readonly string FreePurchaseCount = "Text/Shop/FreeCount";
		private void Update()
		{
			if (freeTimeNext.HasValue)
			{
				DrasaBex.Timestamp endTime = freeTimeNext.Value;
				DrasaBex.Timestamp utcNow = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
				// Text is written only while the stored time is still ahead.
				if (endTime >= utcNow)
				{
					TimeSpan remain = endTime - utcNow;

					string timeString;
					// 2h 0m 30s left shows 02:00:30, while 45s left shows 00:45.
					if (remain.Hours > 0)
					{
                        timeString = string.Format("{0:d2}:{1:d2}:{2:d2}", remain.Hours, remain.Minutes, remain.Seconds);
					}
					else
					{
                        timeString = string.Format("{0:d2}:{1:d2}", remain.Minutes, remain.Seconds);
					}
					var textTrans = LocalizationDataRepository.TranslateText(FreePurchaseTime);
					FontManager.CheckDefaultFont(freePurchaseText).text = string.Format(textTrans, timeString);
				}
			}
		}

		public override void SetData(ShopItemUIData data)
		{
			base.SetData(data);

			ProductData product = data.ShopItemData.GetFirst();
			ShopItemData shopItemData = data.ShopItemData;

			icon.sprite = BundleResources.Load<Sprite>(product.Image);
			TextTranslatorEx.SetTextTranslator(nameText, data.ShopItemData.DisplayNameKey);
            
			// 무료 구매
			if (shopItemData.SellingType == SellingType.TimeBonus && shopItemData.Count > 0)
			{
				// In the free-purchase case the product name label is hidden.
				nameText.SetActive(false);
				selector.Set("FreePurchaseCountOn");
				int limitCount = shopItemData.Count;
				int availableCount = data.ShopItem.availableCount;
				if (availableCount > 0)
				{
					// With purchases left and TimeBonus set, the remaining/limit count is shown.
					// With purchases left but no TimeBonus, the countdown starts.
					if (data.TimeBonus)
					{
						TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
					}
					else
					{
						freeTimeNext = data.ShopItem.nextAvailableTime;
					}
				}
				else
				{
					// With none left, the count is written and the countdown also starts. While
					// the time is ahead, Update replaces the text on the next frame.
					TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
					freeTimeNext = data.ShopItem.nextAvailableTime;
				}
			}
			else
			{
				selector.Set("FreePurchaseCountOff");
			}
		}
	}
}
