/*
 * Shows a currency recharge tile: icon, name, amount with bonus, and a remaining-time state for
 * TimeBonus items. How the bonus appears depends on ShopHelper.IsJapan: elsewhere base and bonus
 * are added into one number, while in Japan they are shown apart. Update counts down to
 * freeTimeNext and clears it once the time passes, which stops further text updates.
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
	/// 앞면 : 아이템이름(아이콘) - 상품 갯수(보너스로 인한 갯수 변경)
	/// 뒷면 : 선택됨(구매중))
	/// </summary>
	public class ShopItem_Recharge : BaseShopItem
	{
		[SceneObject("./")] private StateSelector_V3 selector;
        [SceneObject("./ItemIcon")] private Image icon;
		[SceneObject("./Text_ProductName")] private Text nameText;
		[SceneObject("./Text_Amount")] private Text amountText;
		[SceneObject("./Text_AmountBonusItem")] private Text amountBonusText;

		[SceneObject("./Text_FreePurchaseCount")] private Text freePurchaseText;
		private DrasaBex.Timestamp? freeTimeNext = null;
		private readonly string FreePurchaseTime = "Text/Shop/Free";
		private void Update()
		{
			if (freeTimeNext.HasValue)
			{
				DrasaBex.Timestamp endTime = freeTimeNext.Value;
				DrasaBex.Timestamp utcNow = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
				// While the stored time is still ahead, the countdown text is rewritten.
				if (utcNow <= endTime)
				{
					TimeSpan remain = endTime - utcNow;

					string timeString;
					// 1h 5m 3s left shows 01:05:03, while 4m 9s left shows 04:09.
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
				else
				{
					// Once the time is past, the field is cleared so later frames skip all work
					// and the last text stays.
					freeTimeNext = null;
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

			if ( ShopHelper.IsJapan() == false )
			{
				int amountNumber = product.Count;
				// A bonus product exists only when there are exactly two products, and the second
				// is the bonus. For example, a base of 100 with a bonus of 20 shows 120, and the
				// separate bonus label is hidden.
				var amountBonusProduct = data.ShopItemData.ProductDatas.Count != 2 ? null : data.ShopItemData.ProductDatas[1];
				if (amountBonusProduct != null)
				{
					amountNumber += amountBonusProduct.Count;
				}
				FontManager.CheckDefaultFont(amountText).text = amountNumber.ToString();
				amountBonusText.gameObject.SetActive(false);
			}
			else
			{
				FontManager.CheckDefaultFont(amountText).text = product.Count.ToString();
				// In Japan the base count stands alone. A positive bonus of 20 adds a label of
				// "+", the translated Bonus text, a space and 20.
				var amountBonusProduct = data.ShopItemData.ProductDatas.Count != 2 ? null : data.ShopItemData.ProductDatas[1];
				if (amountBonusProduct != null && amountBonusProduct.Count > 0)
				{
					amountBonusText.gameObject.SetActive(true);
					FontManager.CheckDefaultFont(amountBonusText).text = "+" + LocalizationDataRepository.TranslateText("Text/ShopScene/Bonus") + " " + amountBonusProduct.Count.ToString();
				}
				else
				{
					amountBonusText.gameObject.SetActive(false);
				}
			}

			if ( data.ShopItemData.SellingType == SellingType.TimeBonus && shopItemData.Count > 0)
			{
				// 구매한 상품에 대한 residualTime Count
				int availableCount = data.ShopItem.availableCount;
				// With purchases left and TimeBonus set, no timer is shown. Any other case turns
				// on RemainTimeOn and starts the countdown in Update.
				if (availableCount > 0 && data.TimeBonus)
				{
					selector.Set("RemainTimeOff");
				}
				else
				{
					selector.Set("RemainTimeOn");
					freeTimeNext = data.ShopItem.nextAvailableTime;
				}
			}
			else
			{
				// Non-TimeBonus items, or a zero limit, keep the remaining-time state off.
				selector.Set("RemainTimeOff");
			}
		}
	}
}
